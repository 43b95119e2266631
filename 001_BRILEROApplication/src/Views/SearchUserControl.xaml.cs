/*
 * Filters a bound tree list or searches a bound PDF viewer as the user types a keyword. A change
 * to Keyword drives everything: it toggles the clear button and, from three characters up, either
 * installs or refreshes a filter on Target or runs the viewer's find command on PdfTarget. The
 * filter itself is the view model's SearchPredicate, reached through the Predicate binding set in
 * the constructor. When both targets are set, Target wins.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;
using BRILERO.Application.Extensions;
using Telerik.Windows.Data;
using Telerik.Windows.Controls.GridView;
using System.Linq.Expressions;

namespace BRILERO.Application.Views
{
    public partial class SearchUserControl : UserControl
    {
        /// <summary>
        /// Tree list to filter; when set, it takes precedence over PdfTarget in OnKeywordChanged.
        /// </summary>
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(
            "Target", typeof(Telerik.Windows.Controls.RadTreeListView), typeof(SearchUserControl), new PropertyMetadata(null));

        public static readonly DependencyProperty PdfTargetProperty = DependencyProperty.Register(
            "PdfTarget", typeof(Telerik.Windows.Controls.RadPdfViewer), typeof(SearchUserControl), new PropertyMetadata(null));

        /// <summary>
        /// Test applied to each row of Target; normally supplied by the constructor's binding
        /// rather than set directly.
        /// </summary>
        public static readonly DependencyProperty PredicateProperty = DependencyProperty.Register(
            "Predicate", typeof(Predicate<Object>), typeof(SearchUserControl), new PropertyMetadata(null));

        /// <summary>
        /// Search text; its change callback performs all filtering and PDF searching.
        /// </summary>
        public static readonly DependencyProperty KeywordProperty = DependencyProperty.Register(
            "Keyword", typeof(string), typeof(SearchUserControl), new PropertyMetadata(null, OnKeywordChanged));

        public SearchUserControl()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // A binding with no Source resolves against the DataContext, so Predicate tracks
                // the view model's SearchPredicate. It is skipped in the designer, where no view
                // model is present.
                BindingOperations.SetBinding(this, PredicateProperty, new Binding("SearchPredicate"));
            }
        }

        public Telerik.Windows.Controls.RadTreeListView Target
        {
            get { return (Telerik.Windows.Controls.RadTreeListView)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        public Telerik.Windows.Controls.RadPdfViewer PdfTarget
        {
            get { return (Telerik.Windows.Controls.RadPdfViewer)GetValue(PdfTargetProperty); }
            set { SetValue(PdfTargetProperty, value); }
        }

        public Predicate<Object> Predicate
        {
            get { return (Predicate<Object>)GetValue(PredicateProperty); }
            set { SetValue(PredicateProperty, value); }
        }

        public string Keyword
        {
            get { return (string)GetValue(KeywordProperty); }
            set { SetValue(KeywordProperty, value); }
        }

        static void OnKeywordChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            SearchUserControl control = obj as SearchUserControl;
            string keyword = e.NewValue as string;

            // The clear button shows for any non-empty keyword, even one too short to search with.
            if (string.IsNullOrEmpty(keyword))
            {
                control.clear.Visibility = Visibility.Collapsed;
            }
            else {
                control.clear.Visibility = Visibility.Visible;
            }

            // Keywords under three characters do not search. For example, "ab" falls to the else
            // branch below, while "abc" applies the filter.
            if (!string.IsNullOrEmpty(keyword) && keyword.Length > 2)
            {
                if (control.Target != null)
                {
                    // Only one descriptor is added, when the collection is empty. Its lambda reads
                    // control.Predicate on every evaluation, so a later change to the bound
                    // predicate is picked up without replacing the descriptor.
                    if (control.Target.FilterDescriptors.Count == 0)
                    {
                        control.Target.FilterDescriptors.Add(
                            new FilterDescriptor<object>()
                            {
                                FilteringExpression = p => control.Predicate(p)
                            });
                    }
                    else {
                        // With a descriptor already present, resetting the collection makes the
                        // grid run it again against the new keyword.
                        control.Target.FilterDescriptors.Reset();
                    }
                }
                else if (control.PdfTarget != null)
                {
                    // The keyword is passed to the viewer's built-in find command.
                    control.PdfTarget.CommandDescriptors.FindCommandDescriptor.Command.Execute(keyword);
                }
            }
            else if (control.Target != null)
            {
                // A short or empty keyword removes every descriptor from Target, showing all rows
                // again.
                control.Target.FilterDescriptors.Clear();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Sets the box text to null and returns focus to the box.
            search.Text = null;
            search.DelayedFocus();
        }

        private void search_KeyDown(object sender, KeyEventArgs e)
        {
            // A keyword change searches the PDF only once, so pressing Enter runs the same find
            // again under the same three-character rule.
            if (e.Key == Key.Return && !string.IsNullOrEmpty(Keyword) && Keyword.Length > 2 && PdfTarget != null)
            {
                PdfTarget.CommandDescriptors.FindCommandDescriptor.Command.Execute(Keyword);
            }
        }
    }
}
