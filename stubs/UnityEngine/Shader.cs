// Stand-in for UnityEngine.Shader (Unity 4 engine): a named blank shader; Find always gives one, and it counts as supported.
namespace UnityEngine
{
	public class Shader : Object
	{
		Shader()
		{
		}

		public bool isSupported { get { return true; } }

		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}
}
