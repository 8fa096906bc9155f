/*
 * A component that caches the Mivatro tables, one list per row type, each loaded at most once on
 * its first query. The upgrades block is deserialized on first access and kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DB;
using UnityEngine;

namespace MivatroDatabase
{
    // Answers null for a type it does not hold, so that BaseModel asks XMLDictionariesManager.
    public class MivatroDictionariesManager : MonoBehaviour
    {
        private readonly Dictionary<Type, object> m_tables = new Dictionary<Type, object>();
        private UpgradeDataMivatro m_upgrades;

        public UpgradeDataMivatro upgrades
        {
            get
            {
                if (m_upgrades == null)
                {
                    m_upgrades = XMLDictionariesManager.Deserialize<UpgradeDataMivatro>("DB/" + nameof(UpgradeDataMivatro));
                }
                return m_upgrades;
            }
        }

        public T Get<T>(int id) where T : class, IDbItem
        {
            var table = QueryAll<T>();
            // The search is linear and returns the first row with that id. It gives null when the
            // table is null or no row matches.
            return table != null ? table.Find(item => item.id == id) : null;
        }

        public T Get<T>(Func<T, bool> predicate) where T : class
        {
            var table = QueryAll<T>();
            return table != null ? table.FirstOrDefault(predicate) : null;
        }

        public List<T> QueryAll<T>()
        {
            // A type whose name lacks the suffix gets null without anything being loaded.
            if (!typeof(T).Name.EndsWith(XMLDictionariesManager.MIVATRO_SUFFIX))
            {
                return null;
            }
            object table;
            // Whatever LoadTable returned is stored, so each type is loaded at most once.
            if (!m_tables.TryGetValue(typeof(T), out table))
            {
                table = XMLDictionariesManager.LoadTable<T>();
                m_tables[typeof(T)] = table;
            }
            // The stored object must be a List<T>.
            return (List<T>)table;
        }
    }
}
