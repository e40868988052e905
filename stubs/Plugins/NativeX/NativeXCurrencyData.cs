// Stand-in for NativeX's NativeXCurrencyData: the balances a watched video transfers.
using System.Collections.Generic;

public class NativeXCurrencyData
{
	public List<NativeXBalance> balances = new List<NativeXBalance>();

	internal NativeXCurrencyData(NativeXBalance pBalance)
	{
		balances.Add(pBalance);
	}
}
