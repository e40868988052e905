// Stand-in for NativeX's NativeXAndroid: the Android app settings passed to NativeXCore.initialization.
public class NativeXAndroid
{
	internal string appId;

	public NativeXAndroid(string pAppId, string pPublisherId)
	{
		appId = pAppId;
	}
}
