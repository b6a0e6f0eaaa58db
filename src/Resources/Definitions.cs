/*
 * Generic keyed registry that subclasses fill through AddDefinition and callers query by key.
 * Lookups never add entries, and GetKeys and GetEntries return live views of the dictionary.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Core.Resources
{
    public class Definitions<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _defs = new Dictionary<TKey, TValue>();

        protected void AddDefinition(TKey key, TValue def)
        {
            // Assigning through the indexer means re-adding a key replaces the earlier definition
            // instead of throwing.
            _defs[key] = def;
        }

        public bool Contains(TKey key)
        {
            return _defs.ContainsKey(key);
        }

        public bool Contains(TKey key, out TValue value)
        {
            return _defs.TryGetValue(key, out value);
        }

        public IEnumerable<TKey> GetKeys()
        {
            return _defs.Keys;
        }

        public TValue GetEntry(TKey key)
        {
            // Missing keys throw; Contains(key, out value) probes without throwing.
            if (!_defs.ContainsKey(key)) throw new Exception("Key " + key + " not found");
            return _defs[key];
        }


        public IEnumerable<TValue> GetEntries()
        {
            return _defs.Values;
        }
    }
}
