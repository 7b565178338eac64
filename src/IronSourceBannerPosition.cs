/// <summary>
/// Banner positions numbered from 1, so the default value 0 is no member.
/// </summary>
public enum IronSourceBannerPosition
{
	TOP = 1,
	BOTTOM = 2
}
