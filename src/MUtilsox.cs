using DG.Tweening;

// 小工具
public class MUtilsox : Singleton_Normal<MUtilsox> {
	public const int DefTag = 0;

	public delegate void CustomFunction_DBT(int a, int b);

	// Calls fn once, time seconds of game time from now, with the tag as its first argument.
	public void DoBeforeTime(int tag, float time, CustomFunction_DBT fn){
		Sequence s = DOTween.Sequence ();
		s.Pause ();
		s.InsertCallback (time, () => {
			if (fn != null) {
				fn (tag, 0);
			}
		});
		s.Play ();
	}
}
