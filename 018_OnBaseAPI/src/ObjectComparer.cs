/*
 * Compares two objects by the value of one property, read through reflection. KeyedList.Sort uses
 * it with a property name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace OnBaseAPI
{
    internal class ObjectComparer<T> : Comparer<T>
    {
        private PropertyInfo m_propertyInfo;

        public ObjectComparer(PropertyInfo pi)
        {
            m_propertyInfo = pi;
        }

        public ObjectComparer(string property)
        {
            // GetProperty returns null for an unknown name, and Compare then throws on the first
            // pair where neither item is null.
            m_propertyInfo = typeof(T).GetProperty(property);
        }

        public override int Compare(T x, T y)
        {
            // A null item sorts first, whether it is x or y.
            if (x == null && y == null)
                return 0;
            else if (x == null)
                return -1;
            else if (y == null)
                return 1;
            else
            {
                // Only x's value must be IComparable, and y's value is passed as a plain object. A
                // null property value on x throws ArgumentOutOfRangeException.
                IComparable ix = m_propertyInfo.GetValue(x, null) as IComparable;
                object oy = m_propertyInfo.GetValue(y, null);
                if(ix == null)
                    throw new ArgumentOutOfRangeException("Object does not support IComparable interface");
                return ix.CompareTo(oy);
            }
        }
    }
}
