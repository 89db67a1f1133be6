/*
 * Keeps values in a list sorted by priority, smallest first, using the default comparer. Inserting
 * finds its place by a linear search from the end.
 */
using System.Collections.Generic;
using System.Linq;

namespace Fendavel.MSystemHlp.Container
{
    /// <summary>
    /// Queue ordered by priority, smallest first; equal priorities keep their order of arrival.
    /// </summary>
    public class PriorityQueue<TPrio, TValue> where TValue : class
    {
        private readonly List<KeyValuePair<TPrio, TValue>> _items = new List<KeyValuePair<TPrio, TValue>>();
        private readonly IComparer<TPrio> _comparer = Comparer<TPrio>.Default;

        public int Count
        {
            get { return _items.Count; }
        }

        public void Enqueue(TPrio prio, TValue value)
        {
            // The new item goes after the last item whose priority is not greater. Example: with
            // priorities 1,3,3,5, a new 3 lands at index 3, after both 3s. When no such item
            // exists, -1+1 puts it at 0.
            int index = _items.FindLastIndex(i => _comparer.Compare(i.Key, prio) <= 0) + 1;
            _items.Insert(index, new KeyValuePair<TPrio, TValue>(prio, value));
        }

        /// <summary>
        /// The head, or null when the queue is empty.
        /// </summary>
        public TValue Peek()
        {
            // Because null signals an empty queue, values are restricted to classes.
            return _items.Count == 0 ? null : _items[0].Value;
        }

        public TValue Dequeue()
        {
            TValue head = Peek();
            if (head != null)
            {
                _items.RemoveAt(0);
            }
            return head;
        }

        public List<TValue> ToList()
        {
            return _items.Select(i => i.Value).ToList();
        }

        public bool Remove(TValue value)
        {
            // Matches by reference and removes every occurrence.
            return _items.RemoveAll(i => ReferenceEquals(i.Value, value)) > 0;
        }
    }
}
