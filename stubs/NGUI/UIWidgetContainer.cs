// Stand-in for NGUI's UIWidgetContainer: the base of buttons and toggles.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
