/*
 * Hosts the wizard shell. The constructor makes the resolved MainViewModel the DataContext, binds
 * ErrorMessage and DisclaimerMessage to it, and registers the window with MessageManager so the
 * `[MessageReceiver]` methods receive screen-change messages. Each screen message asks
 * TransitionManager's current strategy to move to the matching panel. Only when the move succeeds
 * does it run the message's callback and set WizardHeader. The callbacks of the three string
 * properties switch visual states on grid1, grid2 and grid3. The file also holds the custom
 * window-chrome handlers, the module that registers the application services, and the splash
 * window that shows the assembly version.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using BRILERO.Application.Messages;
using BRILERO.Application.Transitions;
using BRILERO.Application.Views;
using Microsoft.Win32;
using APTAT.Common;
using BRILERO.Application.Extensions;
using BRILERO.Application.ViewModels;

namespace BRILERO.Application
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region Constructor

        public MainWindow()
        {
            // Must run first because transitionPresenter, boxEULA and the grids used by the
            // property callbacks are created from XAML here.
            InitializeComponent();

            // Returns in the designer before anything is resolved from the composition container
            // or any listener is registered.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            DataContext = CompositionHelper.Instance.Resolve<MainViewModel>();
            // Both bindings have no explicit source, so they resolve against the MainViewModel set
            // just above.
            BindingOperations.SetBinding(this, ErrorMessageProperty,
                new Binding("ErrorMessage"));
            BindingOperations.SetBinding(this, DisclaimerMessageProperty,
                new Binding("DisclaimerMessage"));

            TransitionManager.Presenter = transitionPresenter;
            // The EULA panel is set as the current target, so the first transition starts from it.
            TransitionManager.CurrentStrategy.CurrentTarget = boxEULA;

            // Without this registration neither AcceptMessage overload would be called.
            MessageManager.Instance.RegisterListener(this);
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// The default is string.Empty, so the first non-empty header counts as a change from empty
        /// and plays the "Up" state.
        /// </summary>
        public static readonly DependencyProperty WizardHeaderProperty =
            DependencyProperty.Register("WizardHeader", typeof(string), typeof(MainWindow), new PropertyMetadata(string.Empty, OnWizardHeaderChanged));


        public string WizardHeader
        {
            get { return (string)GetValue(WizardHeaderProperty); }
            set { SetValue(WizardHeaderProperty, value); }
        }

        /// <summary>
        /// States change only when the header switches between empty (or null) and non-empty; a
        /// change such as "New Deployment (1/3)" to "(2/3)" plays nothing. The state names ending
        /// in 2 are used whenever the current strategy is NoneTransitionStrategy.
        /// </summary>
        private static void OnWizardHeaderChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var window = obj as MainWindow;
            var newValue = e.NewValue as string;
            var oldValue = e.OldValue as string;

            if (!string.IsNullOrEmpty(newValue) && string.IsNullOrEmpty(oldValue))
            {
                if (TransitionManager.CurrentStrategy is NoneTransitionStrategy)
                {
                    VisualStateManager.GoToElementState(window.grid1, "Up2", false);
                }
                else
                {
                    VisualStateManager.GoToElementState(window.grid1, "Up", false);
                }
            }

            if (string.IsNullOrEmpty(newValue) && !string.IsNullOrEmpty(oldValue))
            {
                if (TransitionManager.CurrentStrategy is NoneTransitionStrategy)
                {
                    VisualStateManager.GoToElementState(window.grid1, "Down2", false);
                }
                else
                {
                    VisualStateManager.GoToElementState(window.grid1, "Down", false);
                }
            }
        }


        /// <summary>
        /// Same empty/non-empty rule as WizardHeader, driving grid2 between Error and NoError
        /// states.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(MainWindow), new PropertyMetadata(string.Empty, OnErrorMessageChanged));

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        private static void OnErrorMessageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var window = obj as MainWindow;
            var newValue = e.NewValue as string;
            var oldValue = e.OldValue as string;

            if (!string.IsNullOrEmpty(newValue) && string.IsNullOrEmpty(oldValue))
            {
                if (TransitionManager.CurrentStrategy is NoneTransitionStrategy)
                {
                    VisualStateManager.GoToElementState(window.grid2, "Error2", false);
                }
                else
                {
                    VisualStateManager.GoToElementState(window.grid2, "Error", false);
                }
            }

            if (string.IsNullOrEmpty(newValue) && !string.IsNullOrEmpty(oldValue))
            {
                if (TransitionManager.CurrentStrategy is NoneTransitionStrategy)
                {
                    VisualStateManager.GoToElementState(window.grid2, "NoError2", false);
                }
                else
                {
                    VisualStateManager.GoToElementState(window.grid2, "NoError", false);
                }
            }
        }


        /// <summary>
        /// Same pattern again, driving grid3 between Disclaimer and NoDisclaimer states.
        /// </summary>
        public static readonly DependencyProperty DisclaimerMessageProperty =
            DependencyProperty.Register("DisclaimerMessage", typeof(string), typeof(MainWindow), new PropertyMetadata(string.Empty, OnDisclaimerMessageChanged));

        public string DisclaimerMessage
        {
            get { return (string)GetValue(DisclaimerMessageProperty); }
            set { SetValue(DisclaimerMessageProperty, value); }
        }

        private static void OnDisclaimerMessageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var window = obj as MainWindow;
            var newValue = e.NewValue as string;
            var oldValue = e.OldValue as string;

            if (!string.IsNullOrEmpty(newValue) && string.IsNullOrEmpty(oldValue))
            {
                if (TransitionManager.CurrentStrategy is NoneTransitionStrategy)
                {
                    VisualStateManager.GoToElementState(window.grid3, "Disclaimer2", false);
                }
                else
                {
                    VisualStateManager.GoToElementState(window.grid3, "Disclaimer", false);
                }
            }

            if (string.IsNullOrEmpty(newValue) && !string.IsNullOrEmpty(oldValue))
            {
                if (TransitionManager.CurrentStrategy is NoneTransitionStrategy)
                {
                    VisualStateManager.GoToElementState(window.grid3, "NoDisclaimer2", false);
                }
                else
                {
                    VisualStateManager.GoToElementState(window.grid3, "NoDisclaimer", false);
                }
            }
        }

        #endregion

        #region Message Handlers

        /// <summary>
        /// Handles the wizard and menu screens. The screen's callback and header update run only
        /// when ApplyTransition reports success, so a refused transition leaves the view model and
        /// header unchanged.
        /// </summary>
        [MessageReceiver]
        public void AcceptMessage(ChangeScreen<ChangeScreenTypes> message)
        {
            // These run before the switch, so the welcome content is hidden even when the
            // transition is refused.
            Welcome.Visibility = Visibility.Collapsed;
            HeaderMenuGrid.Visibility = Visibility.Visible;
            switch (message.Screen)
            {
                case ChangeScreenTypes.Packages:
                    if (ApplyTransition(boxPackages, StartButton, message.Direction))
                    {
                        message.Action(message.Screen);
                        WizardHeader = "New Deployment (1/3)";
                    }
                    break;
                case ChangeScreenTypes.DiscoveryTargets:
                    if (ApplyTransition(boxDiscoveryTargets, StartButton, message.Direction))
                    {
                        message.Action(message.Screen);
                        WizardHeader = "New Deployment (2/3)";
                    }
                    break;
                case ChangeScreenTypes.ActiveDirectoryCredentials:
                    if (ApplyTransition(boxActiveDirectoryCredentials, StartButton, message.Direction))
                    {
                        message.Action(message.Screen);
                        WizardHeader = "Discover Active Directory (1/2)";
                    }
                    break;
                case ChangeScreenTypes.ActiveDirectory:
                    if (ApplyTransition(boxActiveDirectory, StartButton, message.Direction))
                    {
                        message.Action(message.Screen);
                        WizardHeader = "Discover Active Directory (2/2)";
                    }
                    break;
                case ChangeScreenTypes.WorkgroupCredentials:
                    if (ApplyTransition(boxWorkgroupCredentials, StartButton, message.Direction))
                    {
                        message.Action(message.Screen);
                        WizardHeader = "Discover Workgroup (1/2)";
                    }
                    break;
                case ChangeScreenTypes.Workgroup:
                    if (ApplyTransition(boxWorkgroup, StartButton, message.Direction))
                    {
                        message.Action(message.Screen);
                        WizardHeader = "Discover Workgroup (2/2)";
                    }
                    break;
                case ChangeScreenTypes.NetworkAddresses:
                    if (ApplyTransition(boxNetworkAddresses, StartButton, message.Direction))
                    {
                        message.Action(message.Screen);
                        WizardHeader = "Discover Network Address";
                    }
                    break;
                case ChangeScreenTypes.DeploymentCredentials:
                    if (ApplyTransition(boxDeploymentCredentials, StartButton, message.Direction))
                    {
                        message.Action(message.Screen);
                        WizardHeader = "New Deployment (3/3)";
                    }
                    break;
                case ChangeScreenTypes.DeploymentResults:
                    // The results screen checks StopButton instead of StartButton.
                    if (ApplyTransition(boxDeploymentResults, StopButton, message.Direction))
                    {
                        message.Action(message.Screen);
                        // Clearing a non-empty header plays the "Down" state on grid1.
                        WizardHeader = null;
                    }
                    break;
                case ChangeScreenTypes.Report:
                    if (ApplyTransition(boxReport, StartButton, message.Direction))
                    {
                        message.Action(message.Screen);
                        WizardHeader = null;
                    }
                    break;
                case ChangeScreenTypes.Options:
                    // Options and About pass no direction, so the strategy receives null.
                    if (ApplyTransition(boxOptions, OptionsButton))
                    {
                        message.Action(message.Screen);
                        WizardHeader = null;
                    }
                    break;
                case ChangeScreenTypes.About:
                    if (ApplyTransition(boxAbout, AboutButton))
                    {
                        message.Action(message.Screen);
                        WizardHeader = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// Only StopConfirmation is handled. The modal dialog's result, true, false or null, is
        /// passed straight to the message's callback; any other screen value is ignored.
        /// </summary>
        [MessageReceiver]
        public void AcceptMessage(ChangeScreen<bool?> message)
        {
            switch (message.Screen)
            {
                case ChangeScreenTypes.StopConfirmation:

                    var confirmWindow = new StopConfirmationWindow();
                    confirmWindow.Owner = System.Windows.Application.Current.MainWindow;
                    // Sharing the owner's resources lets the dialog use the application styles.
                    confirmWindow.Resources = confirmWindow.Owner.Resources;
                    message.Action(confirmWindow.ShowDialog());
                    break;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The strategy decides whether the move happens. With a null button its result is returned
        /// as is. On success, exactly the toggle whose Name matches is checked, the other three are
        /// cleared, and the button is remembered. On refusal, the requesting button is passed to
        /// DelayedToggle with false. In both cases focus goes to the last successful button.
        /// </summary>
        private bool ApplyTransition(FrameworkElement element, ToggleButton button, Direction? direction = null)
        {
            bool result = TransitionManager.CurrentStrategy.ApplyTransition(element, direction);

            if (button == null)
            {
                return result;
            }

            if (result)
            {
                AboutButton.IsChecked = AboutButton.Name == button.Name;
                OptionsButton.IsChecked = OptionsButton.Name == button.Name;
                StartButton.IsChecked = StartButton.Name == button.Name;
                StopButton.IsChecked = StopButton.Name == button.Name;
                _previousButton = button;
            }
            else
            {
                button.DelayedToggle(false);
            }

            _previousButton.DelayedFocus();

            return result;
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            ((MainViewModel)DataContext).StopDeployCommand.Execute(new Action(System.Windows.Application.Current.Shutdown));
        }

        private void OnResizeClick(object sender, RoutedEventArgs e)
        {
            SwitchState(sender as Button);
        }

        private void OnMinimizeClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Switches only between Normal and Maximized, swapping the button's style and tooltip;
        /// when the window is Minimized, nothing changes.
        /// </summary>
        private void SwitchState(Button sender)
        {
            switch (WindowState)
            {
                case WindowState.Normal:
                    WindowState = WindowState.Maximized;
                    Style style = FindResource("RestoreWindowButton") as Style;
                    sender.Style = style;
                    sender.ToolTip = "Restore";
                    break;
                case WindowState.Maximized:
                    WindowState = WindowState.Normal;
                    Style styleNormal = FindResource("MaximizeButton") as Style;
                    sender.Style = styleNormal;
                    sender.ToolTip = "Maximize";
                    break;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Dragging is allowed only when the window is not maximized.
            if (WindowState == WindowState.Maximized)
            {
                return;
            }

            DragMove();
        }

        #endregion
        /// <summary>
        /// The toggle button of the last successful transition; it is refocused after every
        /// attempt.
        /// </summary>
        private ToggleButton _previousButton;
    }

    /// <summary>
    /// One of the modules App registers at startup; it maps each service interface to its concrete
    /// class so the view models can resolve them.
    /// </summary>
    public class DependencyLocator : IDependencyLocatorModule
    {
        public void RegisterDependencies(ICompositionHelper resolver)
        {
            resolver.Register<Services.ITargetsDiscoveryService, Services.TargetsDiscoveryService>();
            resolver.Register<Services.IDeploymentService, Services.DeploymentService>();
            resolver.Register<Services.IReportService, Services.ReportService>();
        }
    }
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Window
    {
        /// <summary>
        /// Default ctor.
        /// </summary>
        public SplashWindow()
        {
            InitializeComponent();
            txtProductName.Text = "Auto Discovery and Deployment Tool";
            // The version shown is that of the executing assembly.
            txtProductVersion.Text =
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
