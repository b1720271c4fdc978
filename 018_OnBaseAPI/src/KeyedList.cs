/*
 * A generic collection keyed by each item's ID. It adds insertion that tolerates null and
 * duplicate items, lookup by ID or by name, and in-place sorting by a named property through
 * ObjectComparer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OnBaseAPI
{
    public class KeyedList<T> : KeyedCollection<long, T> where T : class, IIdentifierKey
    {
        public KeyedList() : base() { }

        /// <summary>
        /// Returns false instead of throwing when the item is null or its ID already exists.
        /// </summary>
        public bool TryAddItem(T t)
        {
            if (t != null && !this.Contains(t.ID))
            {
                this.Add(t);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies only items whose IDs are not yet present. It returns true for any non-null
        /// source, even when nothing was added.
        /// </summary>
        public bool AddRange(KeyedList<T> t)
        {
            if (t != null)
            {
                foreach (T temp in t)
                {
                    if (!this.Contains(temp.ID))
                    {
                        this.TryAddItem(temp);
                    }
                }
                return true;
            }
            return false;
        }

        public T Find(long id)
        {
            T Ret = null;
            if (Contains(id))
            {
                Ret = this[id];
            }
            return Ret;
        }

        /// <summary>
        /// Scans the whole list, so with duplicate names the last match wins. It returns null if
        /// nothing matches.
        /// </summary>
        public T Find(string name)
        {
            T Ret = null;
            foreach (T t in this)
            {
                if (t.Name.Equals(name))
                {
                    Ret = t;
                }
            }
            return Ret;
        }

        protected override long GetKeyForItem(T item)
        {
            return item.ID;
        }

        /// <summary>
        /// An empty property name throws ArgumentException, but only when Items is a List&lt;T&gt;.
        /// Otherwise the call does nothing.
        /// </summary>
        public void Sort(string property)
        {
            List<T> list = Items as List<T>;
            if (list != null)
            {
                if (string.IsNullOrEmpty(property))
                {
                    throw new ArgumentException("Sorting property not defined.");
                }
                ObjectComparer<T> oc = new ObjectComparer<T>(property);
                list.Sort(oc);
            }; 
        }
    }
}
