// Stand-in for NativeX's NativeXAdPlacement: a named ad placement; its name is what the ad events carry.
public class NativeXAdPlacement
{
	public static readonly NativeXAdPlacement WATCH_VID_FOR_ENERGY = new NativeXAdPlacement("Watch Video For Energy");
	public static readonly NativeXAdPlacement WATCH_VID_FOR_CASH = new NativeXAdPlacement("Watch Video For Cash");
	public static readonly NativeXAdPlacement WATCH_VID_FOR_DIAMONDS = new NativeXAdPlacement("Watch Video For Diamonds");

	string _name;

	NativeXAdPlacement(string pName)
	{
		_name = pName;
	}

	public override string ToString()
	{
		return _name;
	}
}
