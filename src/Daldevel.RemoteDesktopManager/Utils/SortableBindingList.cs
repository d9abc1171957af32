/*
 * A BindingList that can take many items in one call.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Daldevel.Utils
{
    public class SortableBindingList<T> : BindingList<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                // Each Add raises its own ListChanged notification.
                Add(item);
            }
        }
    }
}
