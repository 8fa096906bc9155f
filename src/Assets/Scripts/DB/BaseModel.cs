/*
 * Looks up database items by asking the Mivatro dictionaries manager first and falling back to the
 * XML dictionaries manager when that returns null. Both managers are found in the scene on first
 * use and cached in fields. QueryAll feeds the two aggregate helpers, which fold the whole list or
 * a filtered part of it into a single item.
 */
using System;
using System.Collections.Generic;
using MivatroDatabase;
using DB.Meta;
using UnityEngine;

namespace DB
{
    public class BaseModel : MonoBehaviour
    {
        private XMLDictionariesManager m_xmlDBManager;
        private MivatroDictionariesManager m_mivatroDBManager;

        private XMLDictionariesManager xmlDBManager
        {
            get
            {
                // The scene is searched again on each access until a manager is found, and a
                // destroyed Unity object also compares equal to null here, which causes a new
                // search.
                if (m_xmlDBManager == null)
                {
                    m_xmlDBManager = FindObjectOfType<XMLDictionariesManager>();
                }
                return m_xmlDBManager;
            }
        }

        private MivatroDictionariesManager mivatroDBManager
        {
            get
            {
                if (m_mivatroDBManager == null)
                {
                    m_mivatroDBManager = FindObjectOfType<MivatroDictionariesManager>();
                }
                return m_mivatroDBManager;
            }
        }

        public UpgradeDataMivatro carUpgrades
        {
            get { return mivatroDBManager.upgrades; }
        }

        /// <summary>
        /// Gives the same result as FindById, which is null when neither source has the id.
        /// </summary>
        public T GetById<T>(int id) where T : class, IDbItem
        {
            T result = FindById<T>(id);

            return result;
        }

        public T FindById<T>(int id) where T : class, IDbItem
        {
            T result = mivatroDBManager.Get<T>(id);
            if (result == null)
            {
                // The XML manager is searched with a predicate on id rather than a direct id
                // lookup.
                result = xmlDBManager.Get<T>(x => x.id == id); 
            }
            return result;
        }

        public T Get<T>(Func<T, bool> predicate) where T : class, IDbItem
        {
            T result = mivatroDBManager.Get(predicate);
            if (result == null)
            {
                result = xmlDBManager.Get(predicate);
            }

            return result;
        }

        public List<T> QueryAll<T>() where T : class, IDbItem
        {
            List<T> result = mivatroDBManager.QueryAll<T>();
            // Only a null list falls through to XML; an empty Mivatro list is returned as it is,
            // and the two sources are never merged.
            if (result == null)
            {
                result = xmlDBManager.QueryAll<T>();
            }

            return result;
        }

        public T Aggregate<T>(Func<T, T, T> aggregateFunc) where T : class, IDbItem
        {
            var col = QueryAll<T>();
            // An empty list gives null, and a single item is returned without calling
            // aggregateFunc.
            if (col.Count == 0)
            {
                return null;
            }

            // The fold is seeded with the first item, so items A, B, C give f(f(A, B), C).
            T result = col[0];
            for (int i = 1; i < col.Count; i++)
            {
                T item = col[i];
                result = aggregateFunc(result, item);
            }

            return result;
        }

        public T FilteredAggregate<T>(Predicate<T> filterFunc, Func<T, T, T> aggregateFunc) where T : class, IDbItem
        {
            var col = QueryAll<T>();
            if (col.Count == 0)
            {
                return null;
            }

            T result = null;
            for (int i = 0; i < col.Count; i++)
            {
                T item = col[i];
                if (!filterFunc(item))
                {
                    continue;
                }

                // The first item that passes the filter seeds the fold; if no item passes, the
                // result stays null.
                if (result == null)
                {
                    result = item;
                }
                else
                {
                    result = aggregateFunc(result, item);
                }
            }

            return result;
        }
    }
}
