using System;
using System.Collections.Generic;

namespace ObdaRix
{
    /// <summary>
    /// Keeps spare objects per type so they are reused rather than recreated. Get resets the
    /// object it hands out; an empty or missing pool makes a new one.
    /// </summary>
    public class PoolManager
    {
        private Dictionary<Type, Stack<IPoolable>> pools = new Dictionary<Type, Stack<IPoolable>>();

        public PoolManager()
        {
        }

        /// <summary>
        /// Fills a pool with initialCount new objects. A pool that already exists is kept as it is.
        /// </summary>
        public void AddPool<T>(int initialCount) where T : class, IPoolable, new()
        {
            if (pools.ContainsKey(typeof(T)))
            {
                return;
            }
            Stack<IPoolable> pool = new Stack<IPoolable>(initialCount);
            for (int i = 0; i < initialCount; i++)
            {
                pool.Push(new T());
            }
            pools.Add(typeof(T), pool);
        }

        public void RemovePool<T>() where T : class, IPoolable, new()
        {
            pools.Remove(typeof(T));
        }

        public T Get<T>() where T : class, IPoolable, new()
        {
            Stack<IPoolable> pool;
            T obj = (pools.TryGetValue(typeof(T), out pool) && pool.Count > 0) ? (T)pool.Pop() : new T();
            obj.Reset();
            return obj;
        }

        /// <summary>
        /// The pool is chosen by the object's runtime type, so a subclass held in a base-typed
        /// field goes back to its own pool. Objects of a type without a pool are dropped.
        /// </summary>
        public void Return(IPoolable obj)
        {
            Stack<IPoolable> pool;
            if (obj != null && pools.TryGetValue(obj.GetType(), out pool))
            {
                pool.Push(obj);
            }
        }
    }
}
