/*
 * Value pairing a stored hash code with an integer Next index.
 */
using System;

namespace Utility
{
    /// <summary>
    /// Link.
    /// </summary>
    internal struct Link
    {
        public int HashCode;
        public int Next;
    }
}
