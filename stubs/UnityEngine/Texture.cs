// Stand-in for UnityEngine.Texture (Unity 4 engine): a blank image of a given size (64x64 for a placeholder); no pixels.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal Texture()
		{
			width = 64;
			height = 64;
		}

		/// <summary>Settable here so a view can size a placeholder (field.width=256).</summary>
		public virtual int width { get; set; }

		public virtual int height { get; set; }
	}
}
