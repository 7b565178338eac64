namespace TorroVel
{

    /// <summary>
    /// A response cache; only CacheSerializer names it.
    /// </summary>
    public class VelronoCache
    {
    }

    /// <summary>
    /// A cached response; only CacheSerializer names it.
    /// </summary>
    public class CachedResponse
    {
    }

}
