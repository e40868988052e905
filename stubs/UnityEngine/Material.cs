// Stand-in for UnityEngine.Material (Unity 4 engine): holds its colour, main texture, texture offsets and shader; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

		internal Material()
		{
			color = Color.white;
		}

		public Material(Material source)
		{
			name = source.name + " (Instance)";
			color = source.color;
			mainTexture = source.mainTexture;
			shader = source.shader;
			_offsets = new Dictionary<string, Vector2>(source._offsets);
		}

		/// <summary>
		/// A plain stored value here, separate from the shader; Unity's color reads and writes the
		/// shader's _Color property.
		/// </summary>
		public Color color { get; set; }

		public Texture mainTexture { get; set; }

		/// <summary>A blank shader unless one is set.</summary>
		public Shader shader
		{
			get
			{
				if(_shader == null) _shader = Shader.Find("Diffuse");
				return _shader;
			}
			set { _shader = value; }
		}
		Shader _shader;

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return _offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			_offsets[propertyName] = offset;
		}
	}
}
