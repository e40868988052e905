/// <summary>
/// Plain record of a product ID and its cash type, amount and real-money cost; the constructor
/// starts cashType at -1 and the others empty or zero.
/// </summary>
public class IAPPurchaseData
{
	public string productID;
	public int cashType;
	public int cashAmount;
	public int cashRealMoneyCost; 
	
	public IAPPurchaseData()
	{
		productID = string.Empty;
		cashType = -1;
		cashAmount = 0;
		cashRealMoneyCost = 0;
	}
}
