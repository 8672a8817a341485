// Stand-in for DOTween (DG.Tweening): its one-time setup; the game makes no DOTween tweens.
namespace DG.Tweening
{
	public enum LogBehaviour
	{
		Default,
	}

	public static class DOTween
	{
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
		{
		}
	}
}
