// Stand-in for NGUI's UIButtonColor: the base of UIButton (its hover/press colors are not drawn).
public class UIButtonColor : UIWidgetContainer
{
}
