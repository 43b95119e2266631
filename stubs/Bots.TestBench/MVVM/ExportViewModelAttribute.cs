// Stand-in for Bots.TestBench.MVVM's ExportViewModelAttribute: names a view model. It is no MEF export, so
// view models without a parameterless constructor are never created by the container.
using System;

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    /// <summary>
    /// Names a view model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ExportViewModelAttribute : Attribute
    {
        /// <summary>
        /// Names the view model.
        /// </summary>
        public ExportViewModelAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The view model's name.
        /// </summary>
        public string Name { get; private set; }
    }
}
