// Stand-in for NGUI's UIAnchor (NGUI 2.x): no screen to stick to, so it leaves its object where it is.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
