// Stand-in for the viewer's command descriptors; the placeholder viewer's commands cannot execute.
using Telerik.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class PdfViewerCommandDescriptors
    {
        public CommandDescriptor FindCommandDescriptor { get; } = new CommandDescriptor();

        public CommandDescriptor PrintCommandDescriptor { get; } = new CommandDescriptor();
    }

    public class CommandDescriptor
    {
        public DelegateCommand Command { get; } = new DelegateCommand(_ => { }, _ => false);
    }
}
