// Stand-in for Prime31's GoogleSkuInfo: one product of the Google Play inventory.
public class GoogleSkuInfo
{
	public string productId { get; private set; }

	internal GoogleSkuInfo(string pProductId)
	{
		productId = pProductId;
	}
}
