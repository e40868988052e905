// Stand-in for NativeX's NativeXiOS: the iOS app settings passed to NativeXCore.initialization.
public class NativeXiOS
{
	public NativeXiOS(string pAppId, string pPublisherId)
	{
	}
}
