/*
 * Selection popup that registers an OnShow step before base.Show; the step calls setUnderAdvOrder
 * and the first-view check for the lesson title.
 */
using Donuts;


public class PrivateLessonSelectPopup : FlatPopup<PrivateLessonSelectPopup>
{
	public override void Show()
	{
		this.OnShow += () =>
		{
			this.setUnderAdvOrder();
			AdvPlayer.CheckFirstView((int)Title.IngLesson);
		};
		base.Show();
	}
}
