// Stand-in for UnityEngine.Renderer (Unity 4 engine): holds enabled and its materials, draws nothing.
// `material`/`materials` give this renderer its own copies on first read, as in Unity (a blank material when none is set).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] _materials = new Material[0];
		int _ownedBy;

		public Renderer()
		{
			enabled = true;
		}

		public bool enabled { get; set; }

		public Material material
		{
			get
			{
				Own();
				return _materials[0];
			}
			set
			{
				_materials = new Material[] { value };
				_ownedBy = GetInstanceID();
			}
		}

		public Material[] materials
		{
			get
			{
				Own();
				return (Material[])_materials.Clone();
			}
			set
			{
				_materials = value != null ? (Material[])value.Clone() : new Material[0];
				_ownedBy = GetInstanceID();
			}
		}

		void Own()
		{
			if(_materials.Length == 0) _materials = new Material[] { new Material() };
			if(_ownedBy == GetInstanceID()) return;
			for(int i = 0; i < _materials.Length; i++)
			{
				if(_materials[i] != null) _materials[i] = new Material(_materials[i]);
			}
			_ownedBy = GetInstanceID();
		}
	}
}
