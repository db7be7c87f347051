using System;
using System.Collections.Generic;
using System.Linq;

namespace TA.Player
{
    /// <summary>
    /// Step objects kept by name for the length of a run, so that later steps reuse the same
    /// session (a workbook, a database connection, a terminal).
    /// </summary>
    public class GenericObjectPool
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        /// <summary>
        /// True when an object of type T is pooled under the name.
        /// </summary>
        public bool ContainsKey<T>(string name)
        {
            object item;
            return name != null && items.TryGetValue(name, out item) && item is T;
        }

        /// <summary>
        /// Pools the object under the name.
        /// </summary>
        public void AddItem(string name, object item)
        {
            items[name] = item;
        }

        /// <summary>
        /// The object of type T pooled under the name.
        /// </summary>
        public T GetItem<T>(string name)
        {
            return (T)items[name];
        }

        /// <summary>
        /// Disposes and removes every pooled object of type T.
        /// </summary>
        public void TerminalEmulatorDispose<T>()
        {
            foreach (KeyValuePair<string, object> pair in items.Where(p => p.Value is T).ToList())
            {
                IDisposable disposable = pair.Value as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                items.Remove(pair.Key);
            }
        }
    }
}
