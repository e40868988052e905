// Stand-in for UnityEngine.AssetBundleRequest (Unity 4 engine): the result of AssetBundle.LoadAsync, done at once.
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset)
		{
			this.asset = asset;
		}

		public Object asset { get; private set; }
	}
}
