// Stand-in for Telerik.Windows.Data.FilterDescriptorCollection.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Telerik.Windows.Data
{
    /// <summary>
    /// The filters of a view; every change, and Reset, re-applies them.
    /// </summary>
    public class FilterDescriptorCollection : Collection<IFilterDescriptor>
    {
        private readonly Action _apply;

        public FilterDescriptorCollection(Action apply)
        {
            _apply = apply;
        }

        public bool Matches(object item)
        {
            return this.All(d => d.Matches(item));
        }

        public void Reset()
        {
            _apply();
        }

        protected override void InsertItem(int index, IFilterDescriptor item)
        {
            base.InsertItem(index, item);
            _apply();
        }

        /// <summary>
        /// Only Insert and Clear re-apply here; Remove and replace do not, unlike the library.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            _apply();
        }
    }
}
