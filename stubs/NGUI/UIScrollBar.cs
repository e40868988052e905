// Stand-in for NGUI's UIScrollBar (NGUI 2.x): only its drag-finished callback; nothing drags it here.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;
}
