/*
 * Named key-value storage: typed reads with or without a default, writes that report success or
 * throw, removal, lookup and key listing.
 */
using System.Collections.Generic;

namespace TorroVel
{

    public interface IPersistence
    {
        T Get<T>(string name, T def);
        T Get<T>(string name);

        bool Put(string name, object value);

        void PutWithException(string name, object value);

        bool Remove(string name);

        bool Contains(string name);

        IList<string> Keys();

    }

}
