/// <summary>
/// Plain data class with one public string field, SpriteName, and no behaviour.
/// </summary>
public class CoinPackConfig
{
    public string SpriteName;
}
