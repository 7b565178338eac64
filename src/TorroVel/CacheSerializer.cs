using System.Collections.Generic;

namespace TorroVel
{

    /// <summary>
    /// Turns a CachedResponse into a string-keyed dictionary and back. Both directions receive the
    /// VelronoCache.
    /// </summary>
    public interface CacheSerializer
    {
        Dictionary<string, object> Serialize(CachedResponse o, VelronoCache velronoCache);
        CachedResponse DeSerialize(Dictionary<string, object> o, VelronoCache velronoCache);
    }

}
