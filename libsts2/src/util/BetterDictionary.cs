/*
 * Dictionary with a Put method that adds a new key or overwrites an existing one, returning true
 * only when it replaced a value.
 */
namespace com.brirenix.idm.sts.library.util
{
    using System.Collections.Generic;

    public class BetterDictionary<T, E> : Dictionary<T,E>
    {
        public bool Put(T key, E value)
        {
            bool result = false;
            if (this.ContainsKey(key))
            {
                this[key] = value;
                result = true;
            }
            else
            {
                Add(key, value);
            }
            return result;
        }
    }
}
