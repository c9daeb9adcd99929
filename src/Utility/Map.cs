using System.Collections.Generic;

namespace Utility
{
    /// <summary>
    /// The game's keyed table (Add, ContainsKey, the indexer, Clear, ...).
    /// </summary>
    public class Map<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
