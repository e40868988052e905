/*
 * Window whose close button destroys its GameObject, then asks Resources to release unreferenced
 * assets.
 */
using UnityEngine;

public class PopupWindowInterface : MonoBehaviour 
{
	public PopupWindowInterface(){}
	
#region UI Interfaces
	
	public void BtnAction_CloseWindow()
	{
		Destroy (this.gameObject);
		Resources.UnloadUnusedAssets ();
	}
	
#endregion
	
	#region MonoBehaviour
	
	void Start()
	{
		
	}

	void Update()
	{

	}
	
	#endregion
}
