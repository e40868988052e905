/*
 * Declares serializable expansion, sabotage bundle and sabotage types; sabotage types default to
 * None.
 */
using UnityEngine;

[System.Serializable]
public enum ExpansionType{
	Character,
	Zone,
}

[System.Serializable]
public enum SabotageBundleType{
	None,
	The499Special
}

[System.Serializable]
public enum SabotageType{
	None,
	Heal,
	AutoFire,
	Shield,
	Rage,
	RainOfFire
}
