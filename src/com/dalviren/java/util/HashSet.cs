using System;
using System.Collections.Generic;
using System.Collections;

namespace com.dalviren.java.util
{
    /**
     * <p>Approximation of java.util.HashSet class</p>
     *
     */
    class HashSet<T> : Set<T>
    {
        /// <summary>
        /// A non-generic Hashtable keyed and valued by the element itself, so a duplicate add
        /// overwrites rather than grows the set.
        /// </summary>
        private IDictionary M_map = new Hashtable();

        /**
         * <p>Default constructor for HashSet</p>
         *
         */
        public HashSet() { }

        /**
         * <p>Convenience constructor that adds every element
         * of the given list</p>
         *
         */
        public HashSet(IList<T> l) {
            // Duplicates in the list collapse to one element.
            foreach (T t in l) {
                add(t);
            }
        }

        /**
         * @see java.util.HashSet#add(Object)
         */
        public virtual void add(T elt)
        {
            // Storing the element as its own key keeps contains and size a plain lookup and count.
            M_map[elt] = elt;
        }

        /**
         * @see java.util.HashSet#size()
         */
        public virtual int size()
        {
            return M_map.Count;
        }

        /**
         * @see java.util.HashSet#contains(Object)
         */
        public virtual bool contains(T elt)
        {
            return M_map.Contains(elt);
        }

    }
}
