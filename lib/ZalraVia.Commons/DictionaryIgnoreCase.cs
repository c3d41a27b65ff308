using System;
using System.Collections.Generic;

namespace ZalraVia.Commons.Container
{
    /// <summary>
    /// A dictionary whose string keys compare without regard to case. Reading a key that is not
    /// there gives the value type's default (null for classes) instead of throwing.
    /// </summary>
    [Serializable]
    public class DictionaryIgnoreCase<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public DictionaryIgnoreCase()
            : base(typeof(TKey) == typeof(string) ? (IEqualityComparer<TKey>)(object)StringComparer.OrdinalIgnoreCase : EqualityComparer<TKey>.Default)
        {
        }

        protected DictionaryIgnoreCase(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public new TValue this[TKey key]
        {
            get
            {
                TValue v;
                return key != null && TryGetValue(key, out v) ? v : default(TValue);
            }
            set { base[key] = value; }
        }
    }
}
