using System;
using System.Collections.Generic;
using System.Linq;

namespace Model
{
    /// <summary>
    /// The entries of one result, read by the client by position; with AllowIndexing a keyed entry
    /// also records its position in Indexer.
    /// </summary>
    [Serializable]
    public class ListContainer : List<object>
    {
        public bool AllowIndexing { get; set; }
        public Dictionary<string, int> Indexer { get; set; } = new Dictionary<string, int>();

        public void Add(string vKey, object vValue)
        {
            if (AllowIndexing)
                Indexer[vKey] = Count;
            Add(vValue);
        }

        /// <summary>
        /// Each argument is one entry.
        /// </summary>
        public void AddCollection(params object[] vValues)
        {
            AddRange(vValues);
        }

        /// <summary>
        /// The entry of type T that comes vOccurrence-th (from 0) among the entries of that type.
        /// </summary>
        public T GetSourceOfType<T>(int vOccurrence)
        {
            return this.OfType<T>().ElementAtOrDefault(vOccurrence);
        }

        /// <summary>
        /// The entry added under the key (AllowIndexing), or default when there is none.
        /// </summary>
        public T GetSourceOfKey<T>(string vKey)
        {
            int index;
            return Indexer != null && Indexer.TryGetValue(vKey, out index) && index < Count && this[index] is T ? (T)this[index] : default(T);
        }
    }
}
