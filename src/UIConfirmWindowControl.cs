/*
 * Backs a confirm dialog: setters fill the title, message, button text and cost, and
 * SetCallbackFunctions stores the accept and cancel handlers with their arguments. The button
 * actions then run one of those handlers.
 */
using UnityEngine;

public class UIConfirmWindowControl : MonoBehaviour 
{
	public delegate void ConfirmWindowCallback(object pUserData);
	
	public UILabel lblTitle;
	
	public UILabel lblMessage;
	public UILabel lblButtonText;
	
	public UISprite icoCashType;
	public UILabel lblCashCost;
	
	public NarrativeModelControl narAnimControl;
	
	private ConfirmWindowCallback _acceptCallback;
	private ConfirmWindowCallback _cancelCallback;
	private object _acceptParam;
	private object _cancelParam;
	private bool _isComplete;
		
	public bool IsComplete
	{
		get
		{
			return _isComplete;
		}
		set
		{
			this._isComplete = value;
		}
	}
	
	private void BtnAction_Accept()
	{
		// The first accept or cancel sets _isComplete, so later clicks on either button are
		// ignored until IsComplete is set back to false.
		if(_isComplete)
		{
			return;
		}
		
		// A null callback is allowed; the window still completes.
		if(_acceptCallback != null)
		{
			_acceptCallback(_acceptParam);
		}
		_isComplete = true;
	}
	
	private void BtnAction_Cancel()
	{
		if(_isComplete)
		{
			return;
		}
		
		if(_cancelCallback != null)
		{
			_cancelCallback(_cancelParam);
		}
		_isComplete = true;
	}
	
	public void Start()
	{
		narAnimControl.narAnimControl.myAnimation["Gesture"].wrapMode = WrapMode.Loop;
		narAnimControl.narAnimControl.myAnimation.Play("Gesture");
	}
	
	public void SetTitleText(string pTitle)
	{
		lblTitle.text = pTitle;
	}
	
	public void SetMessageText(string pMessage)
	{
		lblMessage.text = pMessage;
	}
	
	public void SetButtonText(string pBtnText)
	{
		// An empty string keeps the label's existing text.
		if(pBtnText != string.Empty)
		{
			this.lblButtonText.text = pBtnText;
		}
	}
	
	public void SetCashType(string pCashTypeName)
	{
		// Currency names map to sprite names: Cash becomes SoftCash, giving the icon
		// Icon_SoftCash, and other names are used unchanged.
		if(pCashTypeName == "Diamonds")
		{
			pCashTypeName = "HardCash";
		}
		
		if(pCashTypeName == "Cash")
		{
			pCashTypeName = "SoftCash";
		}
		
		if(pCashTypeName != string.Empty)
		{
			icoCashType.spriteName = "Icon_" + pCashTypeName;
		}
		else
		{
			icoCashType.gameObject.SetActive(false);
		}
		

	}
	
	public void SetCashCost(int pCashAmount)
	{
		// For 5 the label reads x5; zero or a negative amount hides the label.
		if(pCashAmount > 0)
		{
			lblCashCost.text = "x" + pCashAmount.ToString();
		}
		else
		{
			lblCashCost.gameObject.SetActive(false);
		}
		
	}
	
	public void SetCallbackFunctions(ConfirmWindowCallback pAcceptCallback, object pAcceptParam, ConfirmWindowCallback pCancelCallback, object pCancelParam)
	{
		this._acceptCallback = pAcceptCallback;
		this._cancelCallback = pCancelCallback;
		this._acceptParam = pAcceptParam;
		this._cancelParam = pCancelParam;
	}
}
