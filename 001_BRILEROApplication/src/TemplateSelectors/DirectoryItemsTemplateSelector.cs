/*
 * Chooses a WPF data template for directory tree entries. A null item gets no template, an entry
 * without a child collection gets ComputerTemplate, and any other entry gets RootTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using BRILERO.Application.Models;

namespace BRILERO.Application.TemplateSelectors
{
    public class DirectoryItemsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RootTemplate { get; set; }
        public DataTemplate ComputerTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null) return null;

            // Only a null Items marks a leaf. An empty but non-null collection still selects
            // RootTemplate.
            if ((item as DirectoryItem).Items == null)
                return ComputerTemplate;
            else
                return RootTemplate;
        }
    }
}
