using System.Collections.Generic;

namespace TorroVel
{

    /// <summary>
    /// The named values sent with a custom event. Adding a key twice keeps the last value.
    /// </summary>
    public class TrackVars
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static TrackVars Create()
        {
            return new TrackVars();
        }

        public void Add(string key, object value)
        {
            Values[key] = value;
        }
    }

}
