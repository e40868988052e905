// Stand-in for UnityEngine.QualitySettings (Unity 4 engine): holds the values set; nothing is rendered.
namespace UnityEngine
{
	public sealed class QualitySettings
	{
		static QualitySettings()
		{
			Engine.Resetting += delegate { masterTextureLimit = 0; };
		}

		public static int masterTextureLimit { get; set; }
	}
}
