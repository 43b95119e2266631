/*
 * Displays the EULA PDF packaged as an application resource in a Telerik PDF viewer once the view
 * has loaded. Loading is queued on the dispatcher and skipped when the resource stream is null.
 * Each newly shown document is zoomed to 1.15.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Fixed;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for EULAView.xaml
    /// </summary>
    public partial class EULAView : UserControl
    {
        public EULAView()
        {
            InitializeComponent();
            this.Loaded += EULAView_Loaded;
        }

        private void EULAView_Loaded(object sender, RoutedEventArgs e)
        {
            var sri = System.Windows.Application.GetResourceStream(new Uri("EULA.pdf", UriKind.Relative)); 
            if(sri != null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The resource stream is disposed as soon as the document source has been
                    // built from it.
                    using (var stream = sri.Stream)
                        pdf.DocumentSource = new PdfDocumentSource(stream);
                }));
            }

        }

        private void pdf_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            pdf.ScaleFactor = 1.15;
        }
    }
}
