/// <summary>
/// Difficulty levels; TutorialManager maps only Easy and Normal, so Hard gets no tutorials.
/// </summary>
public enum DifficultyEnum
{
	Easy = 0,
	Normal = 1,
	Hard = 2
}
