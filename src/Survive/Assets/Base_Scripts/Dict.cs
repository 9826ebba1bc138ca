/*
 * Pairs are appended to a list and never replaced, so duplicate keys can coexist; a lookup walks
 * the list from the start with the caller's predicate instead of hashing.
 */
using System;
using System.Collections.Generic;

namespace TalneRex
{
    // Values under their keys in the order they were added, found by the first key that matches.
    public class Dict<TKey, TValue>
    {
        public struct pair
        {
            public TKey key;
            public TValue value;
        }

        public List<pair> _pairs = new List<pair>();

        /// <summary>
        /// The indexer takes a pair, not a key, and only returns that pair's value.
        /// </summary>
        public TValue this[pair inPair] { get { return inPair.value; } }

        public void Add(TKey inKey, TValue inValue)
        {
            _pairs.Add(new pair { key = inKey, value = inValue });
        }

        public bool TryGetFirst(Predicate<TKey> inMatch, out pair outPair)
        {
            foreach (pair p in _pairs)
            {
                if (inMatch(p.key))
                {
                    outPair = p;
                    return true;
                }
            }
            // With no match, outPair is the default pair, with a default key and value.
            outPair = default(pair);
            return false;
        }
    }
}
