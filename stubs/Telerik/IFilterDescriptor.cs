// Stand-in for Telerik.Windows.Data.IFilterDescriptor.
namespace Telerik.Windows.Data
{
    public interface IFilterDescriptor
    {
        /// <summary>
        /// Matches stands here for the library's CreateFilterExpression.
        /// </summary>
        bool Matches(object item);
    }
}
