using System.Collections.Generic;

namespace AlneLor.BralaTia {
    /// <summary>
    /// Pairs an original object with its copy, for example from one data factory to another.
    /// </summary>
    public class TupelList<T> where T : class {
        private readonly List<KeyValuePair<T, T>> m_Tupels = new List<KeyValuePair<T, T>>();

        public void Add(T original, T copy) {
            m_Tupels.Add(new KeyValuePair<T, T>(original, copy));
        }

        /// <summary>
        /// The copy of original, or null when original was not added.
        /// </summary>
        public T Find(T original) {
            if (original == null) return null;
            foreach (KeyValuePair<T, T> tupel in m_Tupels) {
                if (original.Equals(tupel.Key)) return tupel.Value;
            }
            return null;
        }

        public int Count {
            get { return m_Tupels.Count; }
        }

        public void Clear() {
            m_Tupels.Clear();
        }
    }
}
