// Stand-in for NGUI's UILabel (NGUI 2.x): a widget holding its text (null becomes empty), drawn nowhere.
public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
