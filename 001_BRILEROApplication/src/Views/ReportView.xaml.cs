/*
 * Shows a generated report PDF in a Telerik viewer and lets the user print it or save a copy as
 * PDF or CSV. Outside the designer, three dependency properties bind to the data context's
 * ReportPDFPath, ReportCSVPath and StopGenerateReportProgress. Changing the PDF path clears the
 * viewer and queues loading the new file. Whenever the viewer's document changes, the bound action
 * runs and the zoom is set to 1.18.
 */
using APTAT.Common.Extensions;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Documents.Fixed;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for ReportView.xaml
    /// </summary>
    public partial class ReportView : UserControl
    {
        public static readonly DependencyProperty ReportPDFPathProperty =
         DependencyProperty.Register("ReportPDFPath", typeof(string), typeof(ReportView), new PropertyMetadata(null, OnReportPDFPathChanged));

        public static readonly DependencyProperty ReportCSVPathProperty =
        DependencyProperty.Register("ReportCSVPath", typeof(string), typeof(ReportView), new PropertyMetadata(null));

        /// <summary>
        /// Holds the parameterless callback that pdf_DocumentChanged invokes; when it is null,
        /// nothing runs.
        /// </summary>
        public static readonly DependencyProperty ReportActionProperty =
         DependencyProperty.Register("ReportAction", typeof(Action), typeof(ReportView), new PropertyMetadata(null));

        public ReportView()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                BindingOperations.SetBinding(this, ReportView.ReportPDFPathProperty, new Binding("ReportPDFPath"));
                BindingOperations.SetBinding(this, ReportView.ReportCSVPathProperty, new Binding("ReportCSVPath"));
                BindingOperations.SetBinding(this, ReportView.ReportActionProperty, new Binding("StopGenerateReportProgress"));
            }
        }

        public string ReportPDFPath
        {
            set
            {
                SetValue(ReportPDFPathProperty, value);
            }
            get
            {
                return (string)GetValue(ReportPDFPathProperty);
            }
        }

        private static void OnReportPDFPathChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ReportView control = obj as ReportView;
            String value = e.NewValue as String;
            // The old document is cleared first, so a null or empty path leaves the viewer blank
            // rather than showing the previous report.
            control.pdf.DocumentSource = null;
            if (!string.IsNullOrEmpty(value))
            {
                // Opening and parsing are deferred to the dispatcher queue. The path is captured
                // in value, so a later change queues its own load instead of altering this one.
                control.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The file is closed as soon as the document source has been constructed from
                    // it.
                    using (FileStream file = System.IO.File.OpenRead(value))
                    {
                        control.pdf.DocumentSource = new PdfDocumentSource(file);
                    }
                }));
            }
        }


        public string ReportCSVPath
        {
            set
            {
                SetValue(ReportCSVPathProperty, value);
            }
            get
            {
                return (string)GetValue(ReportCSVPathProperty);
            }
        }

        public Action ReportAction
        {
            set
            {
                SetValue(ReportActionProperty, value);
            }
            get
            {
                return (Action)GetValue(ReportActionProperty);
            }
        }

        /// <summary>
        /// Runs the viewer's built-in print command on the current document.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            pdf.CommandDescriptors.PrintCommandDescriptor.Command.Execute(null);
        }

        private void pdf_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            if (ReportAction != null)
            {
                ReportAction();
            }
            pdf.ScaleFactor = 1.18;
        }

        /// <summary>
        /// FilterIndex is 1-based. Choosing the first filter, PDF, copies ReportPDFPath; choosing
        /// CSV, index 2, copies ReportCSVPath to the chosen file name.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "PDF File|*.pdf|CSV File|*.csv";
            var result = sfd.ShowDialog();
            if (result == true)
            {
                var file = sfd.FilterIndex == 1 ? ReportPDFPath : ReportCSVPath;
                // If the source file does not exist, nothing is written and the user is not told.
                if (System.IO.File.Exists(file))
                {
                    // File.Create truncates any existing file at the chosen name, and the source
                    // is then copied from its start.
                    using (FileStream fileNew = System.IO.File.Create(sfd.FileName))
                    {
                        using (FileStream fileOld = System.IO.File.OpenRead(file))
                        {
                            fileOld.Seek(0, SeekOrigin.Begin);
                            fileOld.CopyTo(fileNew);
                            fileNew.Flush();
                        }
                    }
                }
            }
        }
    }
}
