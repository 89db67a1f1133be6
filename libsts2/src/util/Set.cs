using System;
using System.Collections.Generic;

namespace com.brirenix.idm.sts.library.util
{
	// Zusammenfassung:
	//     ist eine set mit O(n) Verhalten fuer diverse Operationen (contains, add, remove)
	public class Set<T> : LinkedList<T>
	{
		/// <summary>
		/// Adds the item only if it is absent. Contains walks the list, so each add costs O(n).
		/// </summary>
		public void SetAdd(T item)
		{
			if (!this.Contains(item))
			{
				this.AddLast(item);
			}
		}
        public Set()
        {
        }
		/// <summary>
		/// Duplicates in values are dropped, keeping each item's first position.
		/// </summary>
		public Set(ICollection<T> values): base()
		{
			foreach (T value in values)
			{
				this.SetAdd(value);
			}
		}
	}
}
