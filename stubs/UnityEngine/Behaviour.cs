// Stand-in for UnityEngine.Behaviour (Unity 4 engine): a component that can be enabled or disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if(_enabled == value) return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if(mb != null) Engine.RefreshEnabled(mb);
			}
		}
	}
}
