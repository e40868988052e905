// Stand-in for UnityEngine.GUI (Unity 4 immediate-mode GUI): holds depth and colour; drawing does nothing.
namespace UnityEngine
{
	public class GUI
	{
		static Color _color = Color.white;

		static GUI()
		{
			Engine.Resetting += delegate
			{
				_color = Color.white;
				depth = 0;
			};
		}

		public static int depth { get; set; }

		public static Color color
		{
			get { return _color; }
			set { _color = value; }
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}
}
