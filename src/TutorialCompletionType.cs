/// <summary>
/// Actions that can complete a tutorial step: entering a word, using a hint, another clue, closing
/// a popup.
/// </summary>
public enum TutorialCompletionType
{
	EnterWord = 0,
	UseHint = 1,
	OtherClue = 2,
	ClosePopup = 3
}
