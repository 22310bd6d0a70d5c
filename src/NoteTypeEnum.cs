/// <summary>
/// Note kinds: single, three hold parts, two flick directions, slide, or None.
/// </summary>
public enum NoteTypeEnum
{
	Single,
	HoldStart,
	HoldCenter,
	HoldEnd,
	FlickRight,
	FlickLeft,
	Slide,
	None
}
