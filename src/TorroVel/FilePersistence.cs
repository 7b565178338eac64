/*
 * Stores each named value in its own JSON file under the app's persistent data path. Get
 * deserialises the file or falls back to a default when it is missing. The two Put methods
 * overwrite the file, and Remove, Contains and Keys act on the same files, located through
 * GetPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace TorroVel
{

    /// <summary>
    /// Keeps each value as JSON in its own file, "name.json", in a folder under
    /// Application.persistentDataPath, so values survive a restart.
    /// </summary>
    public class FilePersistence : IPersistence
    {
        private const string FolderName = "persistence";
        private const string FileExtension = ".json";

        private string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, FolderName); }
        }

        private string GetPath(string name)
        {
            return Path.Combine(Folder, name + FileExtension);
        }

        public T Get<T>(string name, T def)
        {
            string path = GetPath(name);
            // A missing file gives def, but a file holding invalid JSON throws from
            // DeserializeObject instead of falling back.
            if (!File.Exists(path))
            {
                return def;
            }
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }

        public T Get<T>(string name)
        {
            // For a missing name, reference types give null and value types give zero or false.
            return Get(name, default(T));
        }

        /// <summary>
        /// Returns false, and logs the reason, when the value could not be written.
        /// </summary>
        public bool Put(string name, object value)
        {
            try
            {
                PutWithException(name, value);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError("[Persistence] Could not store " + name + ": " + exception.Message);
                return false;
            }
        }

        public void PutWithException(string name, object value)
        {
            // This creates the folder only when it is absent, so the first write succeeds. Any IO
            // or serialisation failure reaches the caller.
            Directory.CreateDirectory(Folder);
            File.WriteAllText(GetPath(name), JsonConvert.SerializeObject(value));
        }

        public bool Remove(string name)
        {
            string path = GetPath(name);
            if (!File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }

        public bool Contains(string name)
        {
            return File.Exists(GetPath(name));
        }

        public IList<string> Keys()
        {
            // The folder does not exist until the first write, and GetFiles would throw on it, so
            // an empty list is returned instead.
            if (!Directory.Exists(Folder))
            {
                return new List<string>();
            }
            // For example, score.json and user.json give the keys score and user.
            return Directory.GetFiles(Folder, "*" + FileExtension).Select(Path.GetFileNameWithoutExtension).ToList();
        }
    }

}
