using System;
using System.Collections.Generic;
using System.Linq;

namespace Fendavel.MSystemHlp.Container
{
    /// <summary>
    /// Values grouped by key, each group in order of adding.
    /// </summary>
    public class GroupedList<TKey, TValue> : ICloneable
    {
        private readonly Dictionary<TKey, List<TValue>> _groups = new Dictionary<TKey, List<TValue>>();

        /// <summary>
        /// Number of values in all groups.
        /// </summary>
        public int Count
        {
            get { return _groups.Values.Sum(g => g.Count); }
        }

        public void Add(TKey key, TValue value)
        {
            List<TValue> group;
            if (!_groups.TryGetValue(key, out group))
            {
                _groups[key] = group = new List<TValue>();
            }
            group.Add(value);
        }

        /// <summary>
        /// The values of one group; empty when there is none.
        /// </summary>
        public List<TValue> GetList(TKey key)
        {
            List<TValue> group;
            return _groups.TryGetValue(key, out group) ? group : new List<TValue>();
        }

        public void RemoveGroup(TKey key)
        {
            _groups.Remove(key);
        }

        public void RemoveAll()
        {
            _groups.Clear();
        }

        /// <summary>
        /// A copy with lists of its own; the values are shared.
        /// </summary>
        public object Clone()
        {
            var copy = new GroupedList<TKey, TValue>();
            foreach (var group in _groups)
            {
                copy._groups[group.Key] = new List<TValue>(group.Value);
            }
            return copy;
        }
    }
}
