// Stand-in for the PicnicFonts package: the languages its pages can be shown in.
namespace PicnicFonts
{
    public enum Language
    {
        EN_US
    }
}
