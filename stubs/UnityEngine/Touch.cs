// Stand-in for UnityEngine.Touch (Unity 4 engine): one finger on the screen, set by the host through Input.SetTouches.
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}
}
