/*
 * Keeps one cached list per data type. The list is loaded from an XML text asset in Resources on
 * the first QueryAll and reused after that, and Get returns the first matching record. Types whose
 * names end in the Mivatro suffix get an empty list here and are never loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace DB
{
    // Holds every data type but those of MivatroDictionariesManager (names ending in "Mivatro").
    public class XMLDictionariesManager : MonoBehaviour
    {
        public const string MIVATRO_SUFFIX = "Mivatro";

        private readonly Dictionary<Type, object> m_tables = new Dictionary<Type, object>();

        public T Get<T>(Func<T, bool> predicate)
        {
            // Gives default(T), null for these records, when nothing matches.
            return QueryAll<T>().FirstOrDefault(predicate);
        }

        public List<T> QueryAll<T>()
        {
            object table;
            if (!m_tables.TryGetValue(typeof(T), out table))
            {
                // Even an empty list is cached, so a missing asset is looked up only once per
                // type.
                table = typeof(T).Name.EndsWith(MIVATRO_SUFFIX) ? new List<T>() : LoadTable<T>();
                m_tables[typeof(T)] = table;
            }
            return (List<T>)table;
        }

        // Reads Resources "DB/<T name>" (an ArrayOf<T name> document); no file gives an empty list.
        public static List<T> LoadTable<T>()
        {
            List<T> table = Deserialize<List<T>>("DB/" + typeof(T).Name) ?? new List<T>();
            Debug.Log($"[DB] loaded {table.Count} {typeof(T).Name}");
            return table;
        }

        public static T Deserialize<T>(string path) where T : class
        {
            var asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                return null;
            }
            using (var reader = new StringReader(asset.text))
            {
                // A new XmlSerializer is built per call; a malformed document makes Deserialize
                // throw.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
