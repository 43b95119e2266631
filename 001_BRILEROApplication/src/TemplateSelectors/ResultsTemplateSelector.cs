/*
 * Picks the template for result entries. DeploymentItem instances use ComputerTemplate, and
 * anything else, including null, falls through to DeploymentTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using BRILERO.Application.Models;

namespace BRILERO.Application.TemplateSelectors
{
    public class ResultsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DeploymentTemplate { get; set; }
        public DataTemplate ComputerTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DeploymentItem)
                return ComputerTemplate;
            else
                return DeploymentTemplate;
        }
    }
}
