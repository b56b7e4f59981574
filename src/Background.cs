/// <summary>
/// Background choices, numbered from OldScene at 0 to None at 9.
/// </summary>
public enum Background
{
	OldScene,
	WhiteOneStripeBlue,
	Office,
	WhiteOnly,
	Audition,
	Lesson,
	Stage,
	SeventhStreet,
	PrivateLessonGame,
    None,
}
