// Stand-in for UnityEngine.LayerMask (Unity 4 engine): a fixed layer table (Unity's built-in layers plus the game's user layers).
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] _names = new string[32];

		static LayerMask()
		{
			_names[0] = "Default";
			_names[1] = "TransparentFX";
			_names[2] = "Ignore Raycast";
			_names[4] = "Water";
			string[] user = { "NGUI_Layer", "GameSprites", "Player", "Enemy", "PlayerProjectile", "EnemyProjectile", "ItemDrop",
				"Walkable", "WorldBounds", "PlayerHandle", "PlayerMenu", "MetaMap", "MetaMapCity", "ImageEffect", "Particle" };
			for(int i = 0; i < user.Length; i++) _names[8 + i] = user[i];
		}

		int _mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask._mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m;
			m._mask = intVal;
			return m;
		}

		/// <summary>The layer's index, or -1 for an unknown name.</summary>
		public static int NameToLayer(string layerName)
		{
			for(int i = 0; i < _names.Length; i++)
			{
				if(_names[i] != null && _names[i] == layerName) return i;
			}
			return -1;
		}
	}
}
