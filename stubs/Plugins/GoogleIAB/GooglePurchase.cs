// Stand-in for Prime31's GooglePurchase: a completed Google Play purchase.
public class GooglePurchase
{
	public string productId { get; private set; }

	internal GooglePurchase(string pProductId)
	{
		productId = pProductId;
	}
}
