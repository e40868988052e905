// Stand-in for NativeX's NativeXBalance: one currency amount of a transfer.
public class NativeXBalance
{
	public float Amount;
	public string DisplayName;

	internal NativeXBalance(float pAmount, string pDisplayName)
	{
		Amount = pAmount;
		DisplayName = pDisplayName;
	}
}
