/*
 * Pools clones of a template Component: the template itself is deactivated and unparented so it is
 * never shown, Get reuses the first inactive pooled clone or instantiates a new one and activates
 * it, and releasing only deactivates, so clones stay in the list for reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Utils.UI
{
    public class TemplatePool<T> where T:Component
    {
        List<T> m_templatesPool;
        T m_template;

        public TemplatePool(T template)
        {
            m_template = template;
			m_template.gameObject.SetActive(false);
            m_template.transform.SetParent(null, false);
            m_templatesPool = new List<T>();
        }

        /// <summary>
        /// Calls Get count times, reusing inactive clones first, then runs
        /// DisableAllAndMarkAsReusable over the whole pool, which also affects items still handed
        /// out.
        /// </summary>
        public void Reserve(int count)
        {
            for(int i=0;i<count;i++)
            {
                Get();
            }

            DisableAllAndMarkAsReusable();
        }

        public void DisableAllAndMarkAsReusable()
        {
            m_templatesPool.SetAllObjectsActive(false);
            m_templatesPool.SetAllParentsTo(null);
        }

        public void Release(T template)
        {
            int index = m_templatesPool.IndexOf(template);
            // Items not created by this pool are left untouched.
            if (index != -1)
            {
                template.gameObject.SetActive(false);
            }
        }

        public void ReleaseAll()
        {
            foreach (var item in m_templatesPool)
            {
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        public T Get()
        {
            var result = m_templatesPool.GetFirstInactiveOrNull();
            if (result == null)
            {
                result = UnityEngine.Object.Instantiate(m_template);
                m_templatesPool.Add(result);
            }
            result.gameObject.SetActive(true);
            return result;
        }

        public T Find(Predicate<T> match)
        {
            return m_templatesPool.Find(match);
        }
    }
}
