/*
 * Loads and writes save blocks as indented JSON, one file per class, in the persistent data
 * folder. Get returns the same cached instance for a type on every call, and that instance's own
 * Save writes it back here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace SaveData
{
    public class SaveDataProxy
    {
        private readonly Dictionary<Type, object> m_blocks = new Dictionary<Type, object>();

        public T Get<T>() where T : class, new()
        {
            object block;
            if (!m_blocks.TryGetValue(typeof(T), out block))
            {
                string path = GetPath(typeof(T));
                // A missing file, or JSON that deserializes to null, yields a new T with its field
                // defaults.
                block = File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : null;
                block = block ?? new T();
                m_blocks[typeof(T)] = block;
            }
            return (T)block;
        }

        public void Save(object block)
        {
            // The folder is created first, because WriteAllText does not create missing
            // directories.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(GetPath(block.GetType()), JsonConvert.SerializeObject(block, Formatting.Indented));
        }

        private static string GetPath(Type type)
        {
            // The file name takes only the class name, without its namespace, so each save type
            // needs a distinct class name.
            return Path.Combine(Application.persistentDataPath, type.Name + ".json");
        }
    }
}
