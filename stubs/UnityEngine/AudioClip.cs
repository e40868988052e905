// Stand-in for UnityEngine.AudioClip (Unity 4 engine): a named clip with a length (1 s for a placeholder); holds no samples.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		AudioClip()
		{
			length = 1f;
		}

		public float length { get; internal set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return c;
		}
	}
}
