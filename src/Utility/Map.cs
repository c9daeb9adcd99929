using System.Collections.Generic;

namespace Utility
{
    /// <summary>
    /// The game's keyed table: a Dictionary that can also be walked with a cursor,
    /// Begin(); while (Next()) { Key, Value }.
    /// </summary>
    public class Map<TKey, TValue> : Dictionary<TKey, TValue>
    {
        private IEnumerator<KeyValuePair<TKey, TValue>> cursor;

        /// <summary> Puts the cursor before the first entry. </summary>
        public void Begin()
        {
            cursor = GetEnumerator();
        }

        /// <summary> Moves to the next entry; false when there is none left. </summary>
        public bool Next()
        {
            return cursor.MoveNext();
        }

        public TKey Key
        {
            get { return cursor.Current.Key; }
        }

        public TValue Value
        {
            get { return cursor.Current.Value; }
        }
    }
}
