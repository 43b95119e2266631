/*
 * Drives a multi-screen WPF wizard that collects one or two install packages, discovers target
 * computers through Active Directory, workgroups or typed network addresses, deploys the packages
 * to them and builds a report. Navigation goes out through AppMessages.ChangeScreenMessage, whose
 * callback calls SetCurrentScreen to record the current and previous screens and re-enable the
 * buttons once the transition ends. Each discovery screen saves its inputs and tree into memento
 * fields and restores or resets them when the user backs out or changes credentials. Progress and
 * InternalProgress double as busy flags that lock buttons, navigation and search. After
 * BeginDeployment a dispatcher timer polls for changed per-computer results and updates row and
 * group statuses until the operation reports completion, which unlocks the report.
 */
using APTAT.Common;
using BRILERO.Application.Messages;
using BRILERO.Application.Models;
using BRILERO.Application.Services;
using BRILERO.Application.Transitions;
using BRILERO.Core.Descent;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace BRILERO.Application.ViewModels
{
    /// <summary>
    /// One instance holds the state of every screen, so fields for different screens sit side by
    /// side and setters of one screen often refresh commands that belong to another.
    /// </summary>
    public class MainViewModel : DomainObject
    {
        private readonly ITargetsDiscoveryService _discoveryService;
        private readonly IDeploymentService _deploymentService;
        private readonly IReportService _reportService;
        private ChangeScreenTypes _previousScreen;
        /// <summary>
        /// Holds the screen that was previous before a jump to a screen numbered 11 or above.
        /// Example: on A with previous P, opening X (11 or above) stores P here and A as previous;
        /// returning to A through ChangeScreenPrevious(A) leaves current and previous both A, so
        /// the next plain Back step goes to P.
        /// </summary>
        private ChangeScreenTypes _previousLocalScreen;
        private ChangeScreenTypes _currentScreen;
        private double _progress;
        private double _internalProgress;
        private string _progressMessage = "Please Wait...";
        private string _errorMessage;
        private bool _buttonsAvailable = true;
        /// <summary>
        /// Shown whenever a package ending in exe is chosen, since such packages are installed
        /// without user interaction.
        /// </summary>
        private const string _disclaimerText =
            "You are going to deploy EXE package which will be installed silently. " +
            "If the installation process requires any user interaction, it may fail due to no response.";
        /// <summary>
        /// Three states: the disclaimer text is shown; an empty string hides it for now and lets
        /// entering the Packages screen bring it back; null means no disclaimer applies or the user
        /// dismissed it.
        /// </summary>
        private string _disclaimerMessage;
        private bool _stopAvailable;
        private bool _generateReportAvailable;
        public bool Redeploy { get; set; } = true;
        private bool _isInstallationParametersSpecified;
        private string _installationParameters;
        private bool _isInstallationParameters64Specified;
        private string _installationParameters64;
        private bool _separatePackages;
        /// <summary>
        /// The placeholder texts do not start with '[', so HasPackage, HasPackage64, HasTransform
        /// and HasTransform64 read them as nothing selected. A real selection is expected as a
        /// bracketed tag, a space and the path; stripTag in OnAggregatedDeploymentItemsResolved
        /// removes the tag.
        /// </summary>
        private string _package = "Select the package you want to deploy over discovered endpoints";
        private string _package64 = "Select the package you want to deploy over discovered endpoints";
        private string _transform = "Select the MST transform for the MSI package";
        private string _transform64 = "Select the MST transform for the MSI package";
        private string _login;
        private string _password;
        private bool _useCurrentDomainForDeploy;

        public MainViewModel(
            ITargetsDiscoveryService discoveryService,
            IDeploymentService deploymentService,
            IReportService reportService)
        {
            _discoveryService = discoveryService;
            _deploymentService = deploymentService;
            _reportService = reportService;

            // Initialize runs first because it creates ChangeScreenCommand and DeployCommand,
            // which many setters invalidate. GenerateReportAvailable must not be set before
            // InitializeReport has created GenerateReportCommand, because its setter invalidates
            // that command.
            Initialize();
            InitializeActiveDirectory();
            InitializeWorkgroup();
            InitializeNetworkAddresses();
            InitializeObtainResults();
            InitializeReport();
        }

        private void Initialize()
        {
            // CanChangeScreen decides per current screen whether Next is enabled; every property
            // it reads calls ChangeScreenCommand.InvalidateCanExecute so the button refreshes.
            ChangeScreenCommand = new DelegateCommand(ChangeScreen, CanChangeScreen);
            ChangeScreenPreviousCommand = new DelegateCommand(ChangeScreenPrevious);
            AddMoreTargetsCommand = new DelegateCommand(AddMoreTargets);
            DeployCommand = new DelegateCommand(Deploy, CanDeploy);
            StopDeployCommand = new DelegateCommand(StopDeploy);
            OptionsCommand = new DelegateCommand(OpenOptions);
            AboutCommand = new DelegateCommand(OpenAbout);
            ClearErrorMessageCommand = new DelegateCommand(ClearErrorMessage);
            ClearDisclaimerMessageCommand = new DelegateCommand(ClearDisclaimerMessage);
        }

        #region MainScreen

        public DelegateCommand ChangeScreenCommand { get; private set; }

        public DelegateCommand ChangeScreenPreviousCommand { get; private set; }

        public DelegateCommand AddMoreTargetsCommand { get; private set; }

        public DelegateCommand DeployCommand { get; private set; }

        public DelegateCommand StopDeployCommand { get; private set; }

        public DelegateCommand OptionsCommand { get; private set; }

        public DelegateCommand AboutCommand { get; private set; }

        public DelegateCommand ClearErrorMessageCommand { get; private set; }

        public DelegateCommand ClearDisclaimerMessageCommand { get; private set; }

        /// <summary>
        /// Set to 100 to show the screen-wide busy overlay and back to 0 to hide it; HasProgress
        /// and ButtonsAvailable are derived from it, so their notices are raised here too.
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                RaisePropertyChanged("Progress");
                RaisePropertyChanged("HasProgress");
                RaisePropertyChanged("ButtonsAvailable");
            }
        }

        /// <summary>
        /// Busy flag for work inside a screen, such as expanding a tree node or generating a
        /// report; while it lies in (0, 100] search is disabled and both navigation methods return
        /// at once.
        /// </summary>
        public double InternalProgress
        {
            get { return _internalProgress; }
            set
            {
                _internalProgress = value;
                RaisePropertyChanged("InternalProgress");
                RaisePropertyChanged("HasInternalProgress");
                RaisePropertyChanged("SearchAvailable");
            }
        }

        /// <summary>
        /// True for any value above 0 up to 100, so 100 means busy and 0 means idle.
        /// </summary>
        public bool HasProgress { get { return Progress > 0 && Progress <= 100; } }

        public bool HasInternalProgress { get { return InternalProgress > 0 && InternalProgress <= 100; } }

        public string ProgressMessage
        {
            get { return _progressMessage; }
            set
            {
                _progressMessage = value;
                RaisePropertyChanged("ProgressMessage");
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged("ErrorMessage");

                // A real error replaces the disclaimer. It is set to an empty string rather than
                // null, so entering the Packages screen later can show it again; a disclaimer that
                // is already null stays null.
                if (!string.IsNullOrEmpty(value) && DisclaimerMessage != null)
                {
                    DisclaimerMessage = string.Empty;
                }
            }
        }

        public string DisclaimerMessage
        {
            get { return _disclaimerMessage; }
            set
            {
                _disclaimerMessage = value;
                RaisePropertyChanged("DisclaimerMessage");
            }
        }

        public bool StopAvailable
        {
            get { return _stopAvailable; }
            set
            {
                _stopAvailable = value;
                RaisePropertyChanged("StopAvailable");
            }
        }

        public bool GenerateReportAvailable
        {
            get { return _generateReportAvailable; }
            set
            {
                _generateReportAvailable = value;
                RaisePropertyChanged("GenerateReportAvailable");
                // CanGenerateReport returns this flag, so the report command is re-checked on
                // every change.
                GenerateReportCommand.InvalidateCanExecute();
            }
        }

        /// <summary>
        /// Buttons are enabled only when the stored flag is true and no screen-wide work is
        /// running. Navigation sets the flag to false and SetCurrentScreen sets it back to true
        /// once the transition ends, which blocks repeated clicks during an animation.
        /// </summary>
        public bool ButtonsAvailable
        {
            get { return !HasProgress && _buttonsAvailable; }
            set
            {
                _buttonsAvailable = value;
                RaisePropertyChanged("ButtonsAvailable");
            }
        }

        public bool RunAsUser { get; set; }

        public string ParametersExample { get { return "Example: -p -s"; } }

        public bool IsInstallationParametersSpecified
        {
            get { return _isInstallationParametersSpecified; }
            set
            {
                _isInstallationParametersSpecified = value;
                RaisePropertyChanged("IsInstallationParametersSpecified");
                // On the Packages screen CanChangeScreen requires non-empty parameters once this
                // box is ticked, so Next is re-evaluated.
                ChangeScreenCommand.InvalidateCanExecute();
            }
        }

        public string InstallationParameters
        {
            get { return _installationParameters; }
            set
            {
                _installationParameters = value;
                RaisePropertyChanged("InstallationParameters");
                ChangeScreenCommand.InvalidateCanExecute();
            }
        }

        public bool IsInstallationParameters64Specified
        {
            get { return _isInstallationParameters64Specified; }
            set
            {
                _isInstallationParameters64Specified = value;
                RaisePropertyChanged("IsInstallationParameters64Specified");
                ChangeScreenCommand.InvalidateCanExecute();
            }
        }

        public string InstallationParameters64
        {
            get { return _installationParameters64; }
            set
            {
                _installationParameters64 = value;
                RaisePropertyChanged("InstallationParameters64");
                ChangeScreenCommand.InvalidateCanExecute();
            }
        }

        public bool SeparatePackages
        {
            get { return _separatePackages; }
            set
            {
                _separatePackages = value;
                RaisePropertyChanged("SeparatePackages");
                RaisePropertyChanged("PackageHeader");
                ChangeScreenCommand.InvalidateCanExecute();

                // Turning separate packages off leaves only the 32-bit package in use, so a
                // disclaimer raised by an exe 64-bit package is dropped when the 32-bit one is not
                // an exe. Turning it on shows the disclaimer if either package ends in exe; the
                // check ignores case and looks only at the ending.
                if (!_separatePackages &&
                    _package64.ToLower().EndsWith("exe") &&
                    !_package.ToLower().EndsWith("exe"))
                {
                    DisclaimerMessage = null;
                }
                else if (_separatePackages &&
                        (_package64.ToLower().EndsWith("exe") ||
                         _package.ToLower().EndsWith("exe")))
                {
                    DisclaimerMessage = _disclaimerText;
                }
            }
        }

        public string PackageHeader { get { return !SeparatePackages ? "Package" : "32-bit Package"; } }

        public object Package
        {
            get { return _package; }
            set
            {
                // The binding may pass null, which puts the placeholder back and so makes
                // HasPackage false.
                _package = (value == null
                    ? "Select the package you want to deploy over discovered endpoints"
                    : value as string);

                RaisePropertyChanged("Package");
                RaisePropertyChanged("HasPackage");
                ChangeScreenCommand.InvalidateCanExecute();

                // The disclaimer is cleared first unless the 64-bit package still needs it, then
                // set again if the new 32-bit package is an exe. Example: with 32-bit 'setup.exe'
                // and the 64-bit placeholder, choosing 'setup.msi' clears it.
                if (!_package64.ToLower().EndsWith("exe"))
                {
                    DisclaimerMessage = null;
                }

                if (value != null && _package.ToLower().EndsWith("exe"))
                {
                    DisclaimerMessage = _disclaimerText;
                }
            }
        }

        public bool HasPackage { get { return _package.StartsWith("["); } }

        public object Package64
        {
            get { return _package64; }
            set
            {
                _package64 = (value == null
                    ? "Select the package you want to deploy over discovered endpoints"
                    : value as string);

                RaisePropertyChanged("Package64");
                RaisePropertyChanged("HasPackage64");
                ChangeScreenCommand.InvalidateCanExecute();

                // Mirrors Package: the disclaimer survives only while the 32-bit package is an exe
                // or the new 64-bit one is.
                if (!_package.ToLower().EndsWith("exe"))
                {
                    DisclaimerMessage = null;
                }

                if (value != null && _package64.ToLower().EndsWith("exe"))
                {
                    DisclaimerMessage = _disclaimerText;
                }
            }
        }

        public bool HasPackage64 { get { return _package64.StartsWith("["); } }

        /// <summary>
        /// Transforms are optional, so unlike the packages this setter neither refreshes Next nor
        /// touches the disclaimer; OnAggregatedDeploymentItemsResolved passes null when
        /// HasTransform is false.
        /// </summary>
        public object Transform
        {
            get { return _transform; }
            set
            {
                _transform = (value == null
                    ? "Select the MST transform for the MSI package"
                    : value as string);

                RaisePropertyChanged("Transform");
                RaisePropertyChanged("HasTransform");
            }
        }

        public bool HasTransform { get { return _transform.StartsWith("["); } }

        public object Transform64
        {
            get { return _transform64; }
            set
            {
                _transform64 = (value == null
                    ? "Select the MST transform for the MSI package"
                    : value as string);

                RaisePropertyChanged("Transform64");
                RaisePropertyChanged("HasTransform64");
            }
        }

        public bool HasTransform64 { get { return _transform64.StartsWith("["); } }

        public string LoginMask { get { return "Enter Login"; } }

        public string PasswordMask { get { return "Enter Password"; } }

        public string Login
        {
            // Returns null while current domain credentials are used, so BeginDeployment receives
            // no explicit account; the typed value stays in the field and reappears if the option
            // is turned off.
            get { return UseCurrentDomainForDeploy == false ? _login : null; }
            set
            {
                _login = value;
                RaisePropertyChanged("Login");
                DeployCommand.InvalidateCanExecute();
            }
        }

        public string Password
        {
            get { return UseCurrentDomainForDeploy == false ? _password : null; }
            set
            {
                _password = value;
                RaisePropertyChanged("Password");
                DeployCommand.InvalidateCanExecute();
            }
        }

        /// <summary>
        /// InternalProgress raises this name on every change, so search boxes follow the inner busy
        /// state.
        /// </summary>
        public bool SearchAvailable { get { return !HasInternalProgress; } }

        /// <summary>
        /// A new delegate is returned on each read, and it chooses the filter by the screen that is
        /// current when it runs: Workgroup, ActiveDirectory and DeploymentResults each have their
        /// own matcher, null items never match, and every other screen shows all items.
        /// </summary>
        public Predicate<object> SearchPredicate
        {
            get
            {
                return (a =>
                {
                    if (a == null)
                    {
                        return false;
                    }

                    switch (_currentScreen)
                    {
                        case ChangeScreenTypes.Workgroup:
                            return SearchWorkgroup(a);
                        case ChangeScreenTypes.ActiveDirectory:
                            return SearchActiveDirectory(a);
                        case ChangeScreenTypes.DeploymentResults:
                            return SearchResults(a);
                    }

                    return true;
                });
            }
        }

        public string CurrentDomainName { get; set; }

        public bool HasCurrentDomainName { get { return !string.IsNullOrEmpty(CurrentDomainName); } }

        /// <summary>
        /// Login and Password getters depend on this flag, so their notices are raised too, and
        /// DeployCommand is re-checked because CanDeploy accepts this flag in place of typed
        /// credentials.
        /// </summary>
        public bool UseCurrentDomainForDeploy
        {
            get { return _useCurrentDomainForDeploy; }
            set
            {
                _useCurrentDomainForDeploy = value;
                RaisePropertyChanged("UseCurrentDomainForDeploy");
                RaisePropertyChanged("Login");
                RaisePropertyChanged("Password");
                DeployCommand.InvalidateCanExecute();
            }
        }

        /// <summary>
        /// Runs after the EULA screen is left. A failed lookup gives null through TryAction. A
        /// distinguished name such as 'DC=corp,DC=example' becomes 'corp.example', which is then
        /// wrapped in the checkbox caption and turns on current-domain credentials for both Active
        /// Directory discovery and deployment.
        /// </summary>
        private async void OnLoaded()
        {
            var name = await TryAction(GetCurrentDomainName());
            CurrentDomainName = name?.Replace("DC=", "").Replace(",", ".");
            if (HasCurrentDomainName)
            {
                CurrentDomainName = string.Format("Use Current Domain Credentials ({0})", CurrentDomainName);
                UseCurrentDomainForActiveDirectory = true;
                UseCurrentDomainForDeploy = true;
            }

            RaisePropertyChanged("CurrentDomainName");
            RaisePropertyChanged("HasCurrentDomainName");
        }

        /// <summary>
        /// Handles the Back button when o is null and header links when o names a target screen. It
        /// first restores or resets the state of the screen being left, then sends the change
        /// request with SetCurrentScreen as its callback.
        /// </summary>
        private void ChangeScreenPrevious(object o = null)
        {
            if (HasProgress || HasInternalProgress) { return; }

            switch (_currentScreen)
            {
                // Leaving the address screen drops the half-typed address and puts back the list
                // saved on entry, so unconfirmed edits are discarded.
                case ChangeScreenTypes.NetworkAddresses:
                    NetworkAddress = null;
                    DispatcherAction(() => RestoreNetworkAddressMemento());
                    break;
                case ChangeScreenTypes.Workgroup:
                case ChangeScreenTypes.WorkgroupCredentials:
                    // Moving between the workgroup screen and its credentials screen keeps the
                    // current state; any other target restores the memento saved when the
                    // credentials screen was entered.
                    if ((ChangeScreenTypes)o != ChangeScreenTypes.WorkgroupCredentials)
                    {
                        DispatcherAction(() => RestoreWorkgroupMemento());
                    }
                    break;
                case ChangeScreenTypes.ActiveDirectory:
                case ChangeScreenTypes.ActiveDirectoryCredentials:
                    if ((ChangeScreenTypes)o != ChangeScreenTypes.ActiveDirectoryCredentials)
                    {
                        DispatcherAction(() => RestoreActiveDirectoryMemento());
                    }
                    break;
                case ChangeScreenTypes.Options:
                case ChangeScreenTypes.About:
                    // Going from Options or About straight to Packages also leaves the discovery
                    // screen visited before them, so that screen's memento is restored the same
                    // way.
                    if (o != null && (ChangeScreenTypes)o == ChangeScreenTypes.Packages)
                    {
                        switch (_previousScreen)
                        {
                            case ChangeScreenTypes.NetworkAddresses:
                                DispatcherAction(() => RestoreNetworkAddressMemento());
                                break;
                            case ChangeScreenTypes.Workgroup:
                            case ChangeScreenTypes.WorkgroupCredentials:
                                DispatcherAction(() => RestoreWorkgroupMemento());
                                break;
                            case ChangeScreenTypes.ActiveDirectory:
                            case ChangeScreenTypes.ActiveDirectoryCredentials:
                                DispatcherAction(() => RestoreActiveDirectoryMemento());
                                break;
                        }
                    }
                    break;
            }

            if (o != null)
            {
                var screen = (ChangeScreenTypes)o;

                //prevent duplications
                if (screen == _currentScreen)
                {
                    return;
                }

                switch (screen)
                {
                    case ChangeScreenTypes.Packages:
                        // Entering Packages brings back a disclaimer that was only hidden, not one
                        // that was dismissed.
                        if (DisclaimerMessage == string.Empty)
                        {
                            DisclaimerMessage = _disclaimerText;
                        }
                        break;
                    case ChangeScreenTypes.Options:
                    case ChangeScreenTypes.About:
                        // Options and About hide an active disclaimer but keep it restorable.
                        if (DisclaimerMessage != null)
                        {
                            DisclaimerMessage = string.Empty;
                        }
                        break;
                }

                // The very first navigation, away from None, is sent without a direction.
                AppMessages.ChangeScreenMessage.Send(screen, a => SetCurrentScreen(a), _currentScreen == ChangeScreenTypes.None ? null : (Direction?)Direction.RightToLeft);

                // Buttons stay locked until SetCurrentScreen finishes the transition, and an error
                // from the old screen is cleared so it does not carry over.
                ButtonsAvailable = false;
                ErrorMessage = null;
            }
            else
            {
                // After a jump to a screen numbered 11 or above and a return, current and previous
                // are equal; stepping back then uses the screen saved before the jump.
                if (_currentScreen == _previousScreen)
                {
                    _previousScreen = _previousLocalScreen;
                }

                // The screen being re-entered has its state saved again, so a later Back away from
                // it restores this point.
                switch (_previousScreen)
                {
                    case ChangeScreenTypes.Packages:
                        if (DisclaimerMessage == string.Empty)
                        {
                            DisclaimerMessage = _disclaimerText;
                        }
                        break;
                    case ChangeScreenTypes.NetworkAddresses:
                        DispatcherAction(SaveNetworkAddressMemento);
                        break;
                    case ChangeScreenTypes.Workgroup:
                        DispatcherAction(SaveWorkgroupMemento);
                        break;
                    case ChangeScreenTypes.ActiveDirectory:
                        DispatcherAction(SaveActiveDirectoryMemento);
                        break;
                }

                AppMessages.ChangeScreenMessage.Send(_previousScreen, a => SetCurrentScreen(a));

                ButtonsAvailable = false;
                ErrorMessage = null;
            }
        }

        /// <summary>
        /// Handles forward navigation: o is the target screen. With a null o only the leave-screen
        /// work for the current screen runs, such as refreshing its header, and no navigation
        /// happens.
        /// </summary>
        private void ChangeScreen(object o = null)
        {
            if (HasProgress || HasInternalProgress) { return; }

            switch (_currentScreen)
            {
                case ChangeScreenTypes.EULA:
                    // Leaving the EULA queues the current-domain lookup on the dispatcher, so it
                    // runs after this handler returns.
                    DispatcherAction(OnLoaded);
                    break;
                case ChangeScreenTypes.NetworkAddresses:
                    NetworkAddress = null;

                    string validationMessage;
                    // Entries can be edited in the list after being added, so the whole list is
                    // validated again before leaving; on failure the error is shown and the screen
                    // stays.
                    if (o != null && !ValidateNetworkAddresses(out validationMessage))
                    {
                        ErrorMessage = validationMessage;

                        return;
                    }

                    // The targets overview shows the entered addresses in this header, so it is
                    // refreshed when this screen is left.
                    RaisePropertyChanged("NetworkAddressHeader");
                    break;
                case ChangeScreenTypes.Workgroup:
                case ChangeScreenTypes.WorkgroupCredentials:
                    RaisePropertyChanged("WorkgroupHeader");
                    break;
                case ChangeScreenTypes.ActiveDirectory:
                case ChangeScreenTypes.ActiveDirectoryCredentials:
                    RaisePropertyChanged("ActiveDirectoryHeader");
                    break;
            }

            if (o != null)
            {
                var screen = (ChangeScreenTypes)o;

                //prevent duplications
                if (screen == _currentScreen)
                {
                    return;
                }

                switch (screen)
                {
                    case ChangeScreenTypes.NetworkAddresses:
                        // Saving on entry gives ChangeScreenPrevious a state to restore if the
                        // user backs out.
                        DispatcherAction(SaveNetworkAddressMemento);
                        break;
                    case ChangeScreenTypes.WorkgroupCredentials:
                        // Entering the workgroup credentials screen saves the current workgroup
                        // state; if computers are already selected, the credentials step is
                        // skipped and the tree is shown directly.
                        DispatcherAction(SaveWorkgroupMemento);

                        if (HasWorkgroup)
                        {
                            screen = ChangeScreenTypes.Workgroup;
                        }
                        break;
                    case ChangeScreenTypes.ActiveDirectoryCredentials:
                        DispatcherAction(SaveActiveDirectoryMemento);

                        // Same shortcut as for workgroups: an existing selection skips the
                        // credentials step.
                        if (HasActiveDirectory)
                        {
                            screen = ChangeScreenTypes.ActiveDirectory;
                        }
                        break;
                }

                AppMessages.ChangeScreenMessage.Send(screen, a => SetCurrentScreen(a));
                ButtonsAvailable = false;
                ErrorMessage = null;

                // Any visible disclaimer is hidden after a forward move; entering Packages through
                // ChangeScreenPrevious shows it again.
                if (DisclaimerMessage != null) { DisclaimerMessage = string.Empty; }
            }
        }

        /// <summary>
        /// Packages needs a 32-bit package, a 64-bit one when packages are separate, and non-empty
        /// parameters for each ticked parameters box. The targets overview needs at least one
        /// discovery source, and each discovery screen needs its own selection; other screens
        /// always allow Next.
        /// </summary>
        private bool CanChangeScreen(object o)
        {
            switch (_currentScreen)
            {
                case ChangeScreenTypes.Packages:
                    return HasPackage &&
                        (!SeparatePackages || HasPackage64) &&
                        (!IsInstallationParametersSpecified || !string.IsNullOrEmpty(InstallationParameters)) &&
                        (!IsInstallationParameters64Specified || !string.IsNullOrEmpty(InstallationParameters64));
                case ChangeScreenTypes.DiscoveryTargets:
                    return HasActiveDirectory || HasWorkgroup || HasNetworkAddress;
                case ChangeScreenTypes.NetworkAddresses:
                    return HasNetworkAddress;
                case ChangeScreenTypes.Workgroup:
                    return HasWorkgroup;
                case ChangeScreenTypes.ActiveDirectory:
                    return HasActiveDirectory;
            }

            return true;
        }

        /// <summary>
        /// Runs as the screen-change callback. The previous-screen chain shifts only while the
        /// screen being left is numbered below 11, so visiting screens numbered 11 or above does
        /// not overwrite where Back leads.
        /// </summary>
        private void SetCurrentScreen(ChangeScreenTypes screen, Action action = null)
        {
            if ((int)_currentScreen < 11)
            {
                if ((int)screen >= 11) { _previousLocalScreen = _previousScreen; }
                _previousScreen = _currentScreen;
            }

            _currentScreen = screen;

            // After the transition the buttons unlock, Next is re-evaluated for the new screen,
            // and the optional follow-up runs, such as showing an error after a failed discovery.
            var a = new Action(() => { ButtonsAvailable = true; ChangeScreenCommand.InvalidateCanExecute(); if (action != null) { action(); } });
            // Without animation the follow-up runs at once; otherwise it waits one second and
            // DispatcherAction puts it back on the UI thread, since the ContinueWith continuation
            // is not tied to the dispatcher.
            if (TransitionManager.CurrentStrategy is NoneTransitionStrategy)
            {
                a();
                return;
            };

            Task.Delay(1000).ContinueWith(_ => DispatcherAction(a));
        }

        private void AddMoreTargets(object o)
        {
            // Goes through the command so the busy checks and leave-screen work in ChangeScreen
            // apply.
            ChangeScreenCommand.Execute(ChangeScreenTypes.DiscoveryTargets);
        }

        /// <summary>
        /// Moves to the results screen and, once there, discovers and deploys; failures go through
        /// TryAction.
        /// </summary>
        private void Deploy(object o)
        {
            ButtonsAvailable = false;
            AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.DeploymentResults,
                async _ =>
                {
                    SetCurrentScreen(_);

                    await TryAction(ResolveAggregatedDeploymentItems());
                });
        }
        /// <summary>
        /// Deployment needs either current domain credentials or both a login and a password; Login
        /// and Password read null while the current domain is used.
        /// </summary>
        private bool CanDeploy(object o) { return UseCurrentDomainForDeploy == true || (!string.IsNullOrEmpty(Login) && !string.IsNullOrEmpty(Password)); }

        /// <summary>
        /// o may carry an Action to run after stopping. While a deployment can be stopped, the user
        /// must confirm, and the action runs only after a confirmed stop; with nothing to stop it
        /// runs at once. With no result groups the method returns without running it.
        /// </summary>
        private void StopDeploy(object o)
        {
            if (StopAvailable)
            {
                if (Results.Count == 0) { return; }

                AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.StopConfirmation, new Action<bool?>(a =>
                {
                    if (a == true)
                    {
                        StopAvailable = false;
                        if (_previousScreen == ChangeScreenTypes.DeploymentResults)
                        {
                            AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.DeploymentResults, _ => SetCurrentScreen(_));
                        }

                        // The service is told to stop first, then rows still running are marked as
                        // stopping, so later polls show 'Stopped.' instead of their live status.
                        _deploymentService.StopDeployment(true);
                        SetStoppingStatuses();

                        if (o != null) { ((Action)o)(); }
                    }
                }));
            }
            else
            {
                if (o != null) { ((Action)o)(); }
            }
        }

        private void OpenOptions(object o)
        {
            ChangeScreenCommand.Execute(ChangeScreenTypes.Options);
        }

        private void OpenAbout(object o)
        {
            ChangeScreenCommand.Execute(ChangeScreenTypes.About);
        }

        private void ClearErrorMessage(object o)
        {
            ErrorMessage = null;
        }

        private void ClearDisclaimerMessage(object o)
        {
            DisclaimerMessage = null;
        }

        private void DispatcherAction(Action action)
        {
            // Queues the action on the UI dispatcher without waiting, so it runs after the current
            // handler.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Awaits the task and routes any exception to TryActionException instead of letting it
        /// reach an async void caller.
        /// </summary>
        private async Task TryAction(Task task)
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                TryActionException(e);
            }
        }

        /// <summary>
        /// Same as above but returns the result, or the default null for a class when the task
        /// fails.
        /// </summary>
        private async Task<T> TryAction<T>(Task<T> task) where T : class
        {
            T taskResult = default(T);
            try
            {
                taskResult = await task;
            }
            catch (Exception e)
            {
                TryActionException(e);
            }

            return taskResult;
        }

        /// <summary>
        /// Recovery depends on the screen that is current when the failure surfaces: the Active
        /// Directory and Workgroup screens go back to their credentials screens with a message, and
        /// any other screen just ends both busy states and disables Stop. Every failure is logged
        /// with its type, message and stack trace.
        /// </summary>
        private void TryActionException(Exception ex)
        {
            switch (_currentScreen)
            {
                case ChangeScreenTypes.ActiveDirectory:
                    AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.ActiveDirectoryCredentials, a =>
                        SetCurrentScreen(a, () =>
                        {
                            Progress = 0;
                            ErrorMessage = "Domain does not exist or could not be contacted under the specified credentials. Please try another domain or credentials.";
                        }),
                        Direction.RightToLeft);
                    break;
                case ChangeScreenTypes.Workgroup:
                    AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.WorkgroupCredentials, a =>
                        SetCurrentScreen(a, () =>
                        {
                            Progress = 0;
                            ErrorMessage = "No workgroups found. Please try another name.";
                        }),
                        Direction.RightToLeft);
                    break;
                default:
                    StopAvailable = false;
                    Progress = 0;
                    InternalProgress = 0;
                    break;
            }

            LogHelper.Trace(TraceEventType.Error,string.Format("TryAction error: {0} {1}{2}{3}", ex.GetType(), ex.Message, Environment.NewLine, ex.StackTrace));
        }

        #endregion MainScreen

        #region ActiveDirectoryDiscoveryScreen

        public DelegateCommand DiscoverActiveDirectoryCommand { get; private set; }

        public DelegateCommand ExpandActiveDirectoryCommand { get; private set; }

        public DelegateCommand ClearActiveDirectoryCommand { get; private set; }

        /// <summary>
        /// Root nodes of the discovered tree; each DirectoryItem carries its children and
        /// selection, and an empty array means nothing has been discovered.
        /// </summary>
        public DirectoryItem[] ActiveDirectoryItems { get; private set; }

        private void InitializeActiveDirectory()
        {
            DiscoverActiveDirectoryCommand = new DelegateCommand(DiscoverActiveDirectory, CanDiscoverActiveDirectory);
            ExpandActiveDirectoryCommand = new DelegateCommand(ExpandActiveDirectoryTree, CanExpandActiveDirectoryTree);
            ClearActiveDirectoryCommand = new DelegateCommand(ClearActiveDirectory);
            ActiveDirectoryItems = new DirectoryItem[0];
        }

        /// <summary>
        /// Lists the selected computers through their ToString as this source's header on the
        /// targets overview.
        /// </summary>
        public string ActiveDirectoryHeader
        {
            get
            {
                return HasActiveDirectory
                    ? string.Join(", ", GetSelectedActiveDirectoryItems())
                    : "Discover computers by selecting them from Active Directory";
            }
        }

        /// <summary>
        /// Collects the selected items of every root through DirectoryItem.GetSelectedItems.
        /// </summary>
        private List<DeploymentItem> GetSelectedActiveDirectoryItems()
        {
            var selectedItems = new List<DeploymentItem>();
            foreach (var item in ActiveDirectoryItems)
            {
                selectedItems.AddRange(item.GetSelectedItems());
            }

            return selectedItems;
        }

        /// <summary>
        /// A root counts when IsSelected is anything other than false, so a null state counts too.
        /// </summary>
        public bool HasActiveDirectory { get { return ActiveDirectoryItems.Any(a => a.IsSelected != false); } }

        public string DomainController
        {
            get
            {
                // Returns null while current domain credentials are used, so GetDirectoryRoot and
                // GetDirectoryItems receive null instead of the typed domain.
                return UseCurrentDomainForActiveDirectory == false ? _domainController : null;
            }
            set
            {
                _domainController = value;
                RaisePropertyChanged("DomainController");
                // Changing the domain, login, password or the current-domain option discards a
                // tree with a selection and re-checks the Discover button.
                ClearActiveDirectory(null);
            }
        }

        public string DomainControllerMask { get { return "Enter Domain Name"; } }

        public string ActiveDirectoryLogin
        {
            get
            {
                return UseCurrentDomainForActiveDirectory == false ? _activeDirectoryLogin : null;
            }
            set
            {
                _activeDirectoryLogin = value;
                RaisePropertyChanged("ActiveDirectoryLogin");
                ClearActiveDirectory(null);
            }
        }

        public string ActiveDirectoryPassword
        {
            get { return UseCurrentDomainForActiveDirectory == false ? _activeDirectoryPassword : null; }
            set
            {
                _activeDirectoryPassword = value;
                RaisePropertyChanged("ActiveDirectoryPassword");
                ClearActiveDirectory(null);
            }
        }

        public bool UseCurrentDomainForActiveDirectory
        {
            get { return _useCurrentDomainForActiveDirectory; }
            set
            {
                _useCurrentDomainForActiveDirectory = value;
                RaisePropertyChanged("UseCurrentDomainForActiveDirectory");
                RaisePropertyChanged("DomainController");
                RaisePropertyChanged("ActiveDirectoryLogin");
                RaisePropertyChanged("ActiveDirectoryPassword");
                ClearActiveDirectory(null);
            }
        }

        public string KeywordActiveDirectory
        {
            get { return _keywordActiveDirectory; }
            set
            {
                _keywordActiveDirectory = value;
                RaisePropertyChanged("KeywordActiveDirectory");
            }
        }

        /// <summary>
        /// Domains always stay visible; groups and computers match when their name contains the
        /// keyword, ignoring case; other items and types are hidden.
        /// </summary>
        public bool SearchActiveDirectory(object o)
        {
            if (o is DirectoryItem)
            {
                var item = (DirectoryItem)o;

                switch (item.Type)
                {
                    case DirectoryItemType.Domain:
                        return true;
                    case DirectoryItemType.Group:
                    case DirectoryItemType.Computer:
                        return item.Name.ToLower().Contains(KeywordActiveDirectory.ToLower());
                }
            }

            return false;
        }

        private string _domainControllerMemento;
        private string _activeDirectoryLoginMemento;
        private string _activeDirectoryPasswordMemento;
        private bool _useCurrentDomainForActiveDirectoryMemento;
        private DirectoryItem[] _activeDirectoryItems;
        private string _domainController;
        private string _activeDirectoryLogin;
        private string _activeDirectoryPassword;
        private bool _useCurrentDomainForActiveDirectory;
        private string _keywordActiveDirectory;
        /// <summary>
        /// Filled by the first root's SetMementoActions when the state is saved, and run once by
        /// RestoreActiveDirectoryMemento.
        /// </summary>
        private Collection<Action> _activeDirectoryMementoActions = new Collection<Action>();

        /// <summary>
        /// Moves to the tree screen and runs root discovery only when nothing is selected yet, so
        /// returning to the screen keeps an earlier selection.
        /// </summary>
        private void DiscoverActiveDirectory(object o)
        {
            ButtonsAvailable = false;
            ErrorMessage = null;

            AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.ActiveDirectory,
                async _ =>
                {
                    SetCurrentScreen(_);

                    if (!HasActiveDirectory)
                    {
                        await TryAction(GetActiveDirectoryRoot());
                    }
                });
        }
        /// <summary>
        /// Discovery needs current domain credentials, or a domain, a login and a password.
        /// </summary>
        private bool CanDiscoverActiveDirectory(object o) { return UseCurrentDomainForActiveDirectory == true || (!string.IsNullOrEmpty(DomainController) && !string.IsNullOrEmpty(ActiveDirectoryLogin) && !string.IsNullOrEmpty(ActiveDirectoryPassword)); }
        /// <summary>
        /// Loads the tree from scratch: clears the filter, shows the busy overlay, waits 1.5
        /// seconds, empties the tree and asks for the root. The callback given to the service
        /// raises HasActiveDirectory and re-checks Next.
        /// </summary>
        private async Task GetActiveDirectoryRoot()
        {
            KeywordActiveDirectory = null;

            ProgressMessage = "Discovering Active Directory...";
            Progress = 100;

            await Task.Delay(1500);

            ActiveDirectoryItems = new DirectoryItem[0];
            RaisePropertyChanged("ActiveDirectoryItems");

            var response = await _discoveryService.GetDirectoryRoot(DomainController, ActiveDirectoryLogin, ActiveDirectoryPassword, () =>
            {
                RaisePropertyChanged("HasActiveDirectory");
                ChangeScreenCommand.InvalidateCanExecute();
            });

            if (response.Exception == null)
            {
                ActiveDirectoryItems = response.Items;
                RaisePropertyChanged("ActiveDirectoryItems");
            }

            // A failed request leaves the emptied array, so a failure and an empty answer both
            // return to the credentials screen with the same message; otherwise the first root is
            // expanded at once.
            if (ActiveDirectoryItems.Any())
            {
                await ExpandActiveDirectoryTree(ActiveDirectoryItems[0]);
                Progress = 0;
            }
            else
            {
                AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.ActiveDirectoryCredentials, a =>
                    SetCurrentScreen(a, () =>
                    {
                        Progress = 0;
                        ErrorMessage = "Domain does not exist or could not be contacted under the specified credentials. Please try another domain or credentials.";
                    }),
                    Direction.RightToLeft);
            }
        }

        private async void ExpandActiveDirectoryTree(object o)
        {
            // Command entry point; exceptions go through TryAction.
            await TryAction(ExpandActiveDirectoryTree((DirectoryItem)o));
        }
        /// <summary>
        /// Expanding is blocked while a filter of three or more characters is active; shorter
        /// keywords leave it enabled.
        /// </summary>
        private bool CanExpandActiveDirectoryTree(object o) { return string.IsNullOrEmpty(KeywordActiveDirectory) || KeywordActiveDirectory.Length < 3; }
        private async Task ExpandActiveDirectoryTree(DirectoryItem item)
        {
            // Nodes with null Items are leaves. Children that were never loaded are held as an
            // array whose first entry is null; a non-null first entry means the node was loaded
            // already, so a second expansion does not query again.
            if (item.Items == null || item.Items[0] != null) { return; }

            ProgressMessage = "Discovering Active Directory...";
            InternalProgress = 100;

            var response = await _discoveryService.GetDirectoryItems(DomainController, ActiveDirectoryLogin, ActiveDirectoryPassword, item, () =>
            {
                RaisePropertyChanged("HasActiveDirectory");
                ChangeScreenCommand.InvalidateCanExecute();
            });

            if (response.Exception != null)
            {
                InternalProgress = 0;
                return;
            }

            // On success the placeholder array is replaced by the real children; on failure it
            // stays, so a later expansion tries again.
            item.Items = response.Items;
            InternalProgress = 0;
        }

        private async Task<string> GetCurrentDomainName()
        {
            var response = await _discoveryService.GetCurrentDomainName();

            // Null when the service reports an exception, just as when TryAction catches one.
            return response.Exception != null ? null : response.Name;
        }

        /// <summary>
        /// Re-checks Discover and clears errors; a tree with a selection is thrown away through a
        /// reset restore, while a tree with nothing selected stays.
        /// </summary>
        private void ClearActiveDirectory(object o)
        {
            DiscoverActiveDirectoryCommand.InvalidateCanExecute();
            ErrorMessage = null;

            if (HasActiveDirectory)
            {
                RestoreActiveDirectoryMemento(true);
            }
        }

        /// <summary>
        /// Copies the credential fields and keeps a reference to the current tree array. When
        /// something is selected, a fresh action list is handed to the first root for the restore
        /// steps.
        /// </summary>
        private void SaveActiveDirectoryMemento()
        {
            _domainControllerMemento = _domainController;
            _activeDirectoryLoginMemento = _activeDirectoryLogin;
            _activeDirectoryPasswordMemento = _activeDirectoryPassword;
            _useCurrentDomainForActiveDirectoryMemento = _useCurrentDomainForActiveDirectory;

            _activeDirectoryItems = ActiveDirectoryItems;
            if (HasActiveDirectory)
            {
                _activeDirectoryMementoActions = new Collection<Action>();
                _activeDirectoryItems[0].SetMementoActions(_activeDirectoryMementoActions);
            }
        }

        private void RestoreActiveDirectoryMemento(bool reset = false)
        {
            // The property is emptied and raised before the saved array is assigned, so bindings
            // see two changes even when the saved array is the same object.
            ActiveDirectoryItems = new DirectoryItem[0];
            RaisePropertyChanged("ActiveDirectoryItems");

            if (reset == false)
            {
                // Backing fields are written directly because the public setters call
                // ClearActiveDirectory, which would discard the tree being restored.
                _domainController = _domainControllerMemento;
                _activeDirectoryLogin = _activeDirectoryLoginMemento;
                _activeDirectoryPassword = _activeDirectoryPasswordMemento;
                _useCurrentDomainForActiveDirectory = _useCurrentDomainForActiveDirectoryMemento;

                RaisePropertyChanged("DomainController");
                RaisePropertyChanged("ActiveDirectoryLogin");
                RaisePropertyChanged("ActiveDirectoryPassword");
                RaisePropertyChanged("UseCurrentDomainForActiveDirectory");

                DiscoverActiveDirectoryCommand.InvalidateCanExecute();

                // Each action recorded at save time runs once; the list is then cleared so a later
                // restore does not run them again.
                foreach (var action in _activeDirectoryMementoActions) { action(); }
                _activeDirectoryMementoActions.Clear();

                ActiveDirectoryItems = _activeDirectoryItems;
                RaisePropertyChanged("ActiveDirectoryItems");
            }

            RaisePropertyChanged("ActiveDirectoryHeader");
            RaisePropertyChanged("HasActiveDirectory");
            ChangeScreenCommand.InvalidateCanExecute();
        }

        #endregion ActiveDirectoryDiscoveryScreen

        #region NetworkAddressDiscoveryScreen

        public DelegateCommand AddNetworkAddressCommand { get; private set; }

        public DelegateCommand ClearNetworkAddressCommand { get; private set; }

        /// <summary>
        /// One wrapper per entered address, range, subnet or endpoint name; each wrapper removes
        /// itself through its RemoveCommand.
        /// </summary>
        public ObservableCollection<IpAddressWrapper> NetworkAddresses { get; private set; }

        private IpAddressValidator _validator;

        /// <summary>
        /// Filled at deployment time with the computers resolved from NetworkAddresses and then
        /// passed to the aggregate resolution.
        /// </summary>
        public List<DeploymentItem> NetworkAddressItems { get; private set; }

        private string _networkAddress;

        private void InitializeNetworkAddresses()
        {
            AddNetworkAddressCommand = new DelegateCommand(AddNetworkAddress, CanAddNetworkAddress);
            ClearNetworkAddressCommand = new DelegateCommand(ClearNetworkAddress);
            NetworkAddresses = new ObservableCollection<IpAddressWrapper>();
            NetworkAddressItems = new List<DeploymentItem>();
            _validator = new IpAddressValidator();
        }

        public string NetworkAddress
        {
            get { return _networkAddress; }
            set
            {
                _networkAddress = value;
                RaisePropertyChanged("NetworkAddress");
                AddNetworkAddressCommand.InvalidateCanExecute();
                // Typing clears the previous validation error.
                ErrorMessage = null;
            }
        }

        public string NetworkAddressExample { get { return "Example: 10.0.0.0 or 10.0.0.0/8 or 10.0.0.0-10.255.255.255 or Endpoint name"; } }

        public string NetworkAddressHeader
        {
            get
            {
                return HasNetworkAddress
                    ? string.Join(", ", NetworkAddresses.Where(a => !string.IsNullOrEmpty(a.Value)).Select(a => a.Value))
                    : "Discover computers by specifying IP addresses or endpoint names";
            }
        }

        public bool HasNetworkAddress
        {
            get
            {
                // True when at least one entry has a non-empty value; an empty list gives false.
                return NetworkAddresses.Count > 0 ?
                    NetworkAddresses.Any(a => !string.IsNullOrEmpty(a.Value)) :
                    false;
            }
        }

        private ObservableCollection<IpAddressWrapper> _networkAddresses;

        private void AddNetworkAddress(object o)
        {
            // Shared by the new wrapper's edit and remove hooks, so HasNetworkAddress and Next
            // stay current after either.
            Action refresh = () =>
            {
                RaisePropertyChanged("HasNetworkAddress");
                ErrorMessage = null;
                ChangeScreenCommand.InvalidateCanExecute();
            };

            // RemoveCommand reads the NetworkAddresses property when it runs, so it removes from
            // whatever list is current, including a restored copy.
            var wrapper = new IpAddressWrapper() { Value = NetworkAddress, ValueChangedAction = refresh, RemoveCommand = new DelegateCommand(a => { NetworkAddresses.Remove(a as IpAddressWrapper); refresh(); }) };

            string validationMessage;
            // Validate1 and then Validate2 must both pass; the message comes from whichever failed
            // first.
            if (_validator.Validate1(wrapper, out validationMessage) && _validator.Validate2(wrapper, out validationMessage))
            {
                // Duplicates are compared ignoring case, so 'Host1' is refused when 'host1' is
                // listed.
                if (NetworkAddresses.Any(a => a.Value.ToLower() == wrapper.Value.ToLower()))
                {
                    ErrorMessage = "Please add unique network addresses that are not in the list";
                }
                else
                {
                    NetworkAddresses.Add(wrapper);
                    // Clearing the input disables Add until something new is typed.
                    NetworkAddress = null;
                    refresh();
                }
            }
            else
            {
                ErrorMessage = validationMessage;
            }
        }

        /// <summary>
        /// Validates every entry as AddNetworkAddress does and also catches duplicates created by
        /// editing entries in place; the first failing entry's message is returned.
        /// </summary>
        private bool ValidateNetworkAddresses(out string validationMessage)
        {
            validationMessage = null;
            var items = new List<string>();

            foreach (var item in NetworkAddresses)
            {
                if (!_validator.Validate1(item, out validationMessage) ||
                    !_validator.Validate2(item, out validationMessage))
                {
                    return false;
                }

                if (!items.Contains(item.Value.ToLower()))
                {
                    items.Add(item.Value.ToLower());
                }
                else
                {
                    validationMessage = "Please add unique network addresses that are not in the list";
                    return false;
                }
            }

            return true;
        }
        private bool CanAddNetworkAddress(object o) { return !string.IsNullOrEmpty(NetworkAddress); }
        private void ClearNetworkAddress(object o)
        {
            if (HasNetworkAddress)
            {
                RestoreNetworkAddressMemento(true);
            }
        }

        /// <summary>
        /// Copies each valid entry into a new wrapper that shares the original edit action and
        /// remove command; invalid entries are left out of the saved list.
        /// </summary>
        private void SaveNetworkAddressMemento()
        {
            _networkAddresses = new ObservableCollection<IpAddressWrapper>();

            foreach (var item in NetworkAddresses)
            {
                string message;
                var wrapper = new IpAddressWrapper() { Value = item.Value, ValueChangedAction = item.ValueChangedAction, RemoveCommand = item.RemoveCommand };

                if (_validator.Validate1(wrapper, out message) && _validator.Validate2(wrapper, out message))
                {
                    _networkAddresses.Add(wrapper);
                }
            }
        }

        private void RestoreNetworkAddressMemento(bool reset = false)
        {
            // A reset puts in an empty list; otherwise the copy saved on entry becomes the live
            // list.
            NetworkAddresses = reset == false ? _networkAddresses : new ObservableCollection<IpAddressWrapper>();
            RaisePropertyChanged("NetworkAddresses");
            RaisePropertyChanged("NetworkAddressHeader");
            RaisePropertyChanged("HasNetworkAddress");
            ChangeScreenCommand.InvalidateCanExecute();
        }

        #endregion NetworkAddressDiscoveryScreen

        #region ObtainResults

        /// <summary>
        /// One wrapper per discovery source with its computers; GenerateReport reads it by type.
        /// </summary>
        public ObservableCollection<DiscoveryTargetWrapper> Results { get; private set; }

        private void InitializeObtainResults()
        {
            Results = new ObservableCollection<DiscoveryTargetWrapper>();
        }

        public string KeywordResults
        {
            get { return _keywordResults; }
            set
            {
                _keywordResults = value;
                RaisePropertyChanged("KeywordResults");
            }
        }

        /// <summary>
        /// Matches a row when its name, OS or IP contains the keyword, ignoring case.
        /// </summary>
        private bool SearchResults(object o)
        {
            if (o is DeploymentItem)
            {
                var item = (DeploymentItem)o;
                return item.Name.ToLower().Contains(KeywordResults.ToLower()) ||
                    item.OS.ToLower().Contains(KeywordResults.ToLower()) ||
                    item.IP.ToLower().Contains(KeywordResults.ToLower());
            }

            return false;
        }

        /// <summary>
        /// Runs on entering the results screen: clears the filter, enables Stop, locks the report,
        /// loads unexpanded selections, then resolves targets from all sources and hands them to
        /// OnAggregatedDeploymentItemsResolved.
        /// </summary>
        private async Task ResolveAggregatedDeploymentItems()
        {
            KeywordResults = null;

            // Stop is offered as soon as discovery starts; StopDeploy still returns early while
            // Results is empty.
            StopAvailable = true;
            GenerateReportAvailable = false;

            // A selected domain, unit or workgroup stands for the computers below it: what was
            // never expanded is loaded now.
            await LoadSelectedItems(ActiveDirectoryItems, ExpandActiveDirectoryTree);
            await LoadSelectedItems(WorkgroupItems, ExpandWorkgroupTree);

            ProgressMessage = "Discovering Computers...";
            Progress = 100;

            // Results is replaced rather than cleared, so a change notice is raised for the new
            // collection.
            Results = new ObservableCollection<DiscoveryTargetWrapper>();
            RaisePropertyChanged("Results");

            StopDeployCommand.InvalidateCanExecute();

            AggregatedDeploymentItemsResolvedEventArgs resolved = null;
            if (HasNetworkAddress)
            {
                // Addresses are resolved to computers first; if the service reports an exception,
                // the busy state ends and resolved stays null.
                var response = await TryAction(_discoveryService.GetByIpAddresses(NetworkAddresses));

                if (response.Exception == null)
                {
                    NetworkAddressItems.Clear();
                    NetworkAddressItems.AddRange(response.Items);
                    await Task.Delay(1500);

                    // The three source lists go to one call with the Active Directory credentials;
                    // sources with no selection pass empty lists.
                    resolved = await TryAction(_discoveryService.ResolveAggregatedDeploymentItems(NetworkAddressItems,
                        HasWorkgroup ? GetSelectedWorkgroupItems() : new List<DeploymentItem>(),
                        HasActiveDirectory ? GetSelectedActiveDirectoryItems() : new List<DeploymentItem>(),
                        ActiveDirectoryLogin, ActiveDirectoryPassword));
                }
                else
                {
                    StopAvailable = false;
                    Progress = 0;
                }
            }
            else
            {
                await Task.Delay(1500);

                resolved = await TryAction(_discoveryService.ResolveAggregatedDeploymentItems(new List<DeploymentItem>(),
                    HasWorkgroup ? GetSelectedWorkgroupItems() : new List<DeploymentItem>(),
                    HasActiveDirectory ? GetSelectedActiveDirectoryItems() : new List<DeploymentItem>(),
                    ActiveDirectoryLogin, ActiveDirectoryPassword));
            }

            OnAggregatedDeploymentItemsResolved(resolved);
        }

        /// <summary>
        /// Loads the children of the selected nodes that were never loaded, down to the computers.
        /// </summary>
        private async Task LoadSelectedItems(IEnumerable<DirectoryItem> items, Func<DirectoryItem, Task> expand)
        {
            // Null placeholders and leaves are skipped, and nodes marked false are not followed.
            // Each node is expanded before its children are visited, because expansion replaces
            // the placeholder array with the loaded children.
            foreach (var item in items.Where(a => a != null && a.IsSelected != false && a.Items != null))
            {
                await expand(item);
                await LoadSelectedItems(item.Items, expand);
            }
        }

        /// <summary>
        /// Builds the 32-bit and 64-bit install descriptions, merges the computers from all sources
        /// without duplicates, fills Results, and starts deployment when any computer is online.
        /// </summary>
        private void OnAggregatedDeploymentItemsResolved(AggregatedDeploymentItemsResolvedEventArgs e)
        {
            if (e.Exception != null)
            {
                StopAvailable = false;
                Progress = 0;

                return;
            }
            // Removes the bracketed tag of a selection by keeping the text after '] ': '[A]
            // C:\pkg\setup.msi' becomes 'C:\pkg\setup.msi'.
            Func<string, string> stripTag = s =>
            {
                return s.Remove(0, s.IndexOf("] ") + 2);
            };
            // Parameters count only while their box is ticked; otherwise an empty string is
            // passed.
            var installationParameters = IsInstallationParametersSpecified ? InstallationParameters : string.Empty;
            var package = stripTag.Invoke(_package);
            var transform = (HasTransform == false) ? null : stripTag.Invoke(_transform);
            // The package type comes from its ending: 'exe', ignoring case, gives an EXE
            // description; anything else gives an MSI one with the optional transform.
            var installPackageInfo = package.ToLower().EndsWith("exe")
                ? InstallPackageInfo.CreateExePackageInfo(package, installationParameters, TargetSystemType.x86, false)
                : InstallPackageInfo.CreateMsiPackageInfo(package, transform, installationParameters, TargetSystemType.x86, false);

            InstallPackageInfo installPackageInfo64;
            if (SeparatePackages)
            {
                // The 64-bit package uses its own parameters when that box is ticked and otherwise
                // falls back to the 32-bit value computed above, which may itself be empty.
                installationParameters = IsInstallationParameters64Specified ? InstallationParameters64 : installationParameters;

                var package64 = stripTag.Invoke(_package64);
                var transform64 = (HasTransform64 == false) ? null : stripTag.Invoke(_transform64);
                installPackageInfo64 = package64.ToLower().EndsWith("exe")
                    ? InstallPackageInfo.CreateExePackageInfo(package64, installationParameters, TargetSystemType.x64, false)
                    : InstallPackageInfo.CreateMsiPackageInfo(package64, transform64, installationParameters, TargetSystemType.x64, false);
            }
            else
            {
                // With a single package the same description serves both architectures.
                installPackageInfo64 = installPackageInfo;
            }

            var deployCollection = new Collection<DeploymentItem>();
            // Adds only computers whose TargetUid is not present yet, so a computer found by
            // several sources is deployed once; domain results are added first, then workgroup
            // results, then address results.
            Action<DeploymentItem[]> fillTheCollection = a =>
            {
                foreach (var item in a)
                {
                    if (!deployCollection.Any(__ => __.TargetUid == item.TargetUid))
                    {
                        deployCollection.Add(item);
                    }
                }
            };

            if (e.ItemsByDomain != null && e.ItemsByDomain.Any())
            {
                fillTheCollection(e.ItemsByDomain);
                Results.Add(new DiscoveryTargetWrapper() { Type=DiscoveryTargetType.ActiveDirectory,Items = e.ItemsByDomain });
            }
            else if (HasActiveDirectory)
            {
                // A domain selection that produced no computers still gets a group without items,
                // which a poll with results labels 'No computers found.'.
                Results.Add(new DiscoveryTargetWrapper() { Type = DiscoveryTargetType.ActiveDirectory});
            }

            if (e.ItemsByWorkgroup != null && e.ItemsByWorkgroup.Any())
            {
                fillTheCollection(e.ItemsByWorkgroup);
                Results.Add(new DiscoveryTargetWrapper() { Type = DiscoveryTargetType.Workgroup, Items = e.ItemsByWorkgroup });
            }

            if (e.ItemsByIp != null && e.ItemsByIp.Any())
            {
                fillTheCollection(e.ItemsByIp);
                Results.Add(new DiscoveryTargetWrapper() { Type = DiscoveryTargetType.NetworkAddress, Items = e.ItemsByIp });
            }

            // All merged computers are passed, online or not, but deployment starts only when at
            // least one is online; otherwise the busy state ends and Stop is disabled.
            if (deployCollection.Any(a => a.IsOnline))
            {
                // The timeout option is in minutes, and Login and Password are null while current
                // domain credentials are used.
                var started = _deploymentService.BeginDeployment(deployCollection.ToArray(), Login, Password,
                    TimeSpan.FromMinutes(DeployTimeout), installPackageInfo, installPackageInfo64);
                OnDeploymentStarted(started);
            }
            else
            {
                StopAvailable = false;
                Progress = 0;
            }

            // Groups where no computer is online are marked as completed with errors right away.
            foreach (var item in Results)
            {
                if (item.Items != null && !item.Items.Any(a => a.IsOnline))
                {
                    item.Value = "Completed with errors.";
                }
            }
        }

        /// <summary>
        /// Stores the operation id and starts the half-second poll; a start failure ends the busy
        /// state instead.
        /// </summary>
        private void OnDeploymentStarted(DeploymentStartedEventArgs e)
        {
            if (e.Exception != null)
            {                
                StopAvailable = false;
                Progress = 0;

                return;
            }

            StopDeployCommand.InvalidateCanExecute();

            _operation = e.OperationUid;
            // The timer is created once and reused by later deployments.
            if (_getResultsTimer == null)
            {
                _getResultsTimer = new DispatcherTimer(TimeSpan.FromSeconds(0.5),
                    DispatcherPriority.Background,
                    _getResultsTimerIterate,
                    System.Windows.Application.Current.Dispatcher);
            }

            if (!_getResultsTimer.IsEnabled)
            {
                _getResultsTimer.Start();
            }

            // The overlay goes away and per-row progress takes over.
            Progress = 0;
        }

        /// <summary>
        /// Applies one poll's changed results. Each computer is matched by TargetUid and copies
        /// kind, package, bitness and percentage; each matched group's status then comes from its
        /// computers' average percentage. After a poll failure Stop is disabled and the timer is
        /// not restarted.
        /// </summary>
        private void GetModifiedComputerResultsForOperationCompleted(GetModifiedComputerResultsForOperationEventArgs e)
        {
            if (e.Exception != null)
            {
                StopAvailable = false;

                return;
            }

            var results = e.Results;
            if (results != null && results.Any())
            {
                // The newest ModifiedTime is kept and passed to the next request; a poll with no
                // results keeps the old value.
                _getResultsTimestamp = results.Max(a => a.ModifiedTime);

                var dictionary = results.ToDictionary(r => r.TargetUid, r => r);

                foreach (var wrapper in Results)
                {
                    // A group added without computers gets its label here and is skipped.
                    if (wrapper.Items == null)
                    {
                        wrapper.Value = "No computers found.";
                        continue;
                    }

                    var isMatch = false;
                    foreach (var computer in wrapper.Items)
                    {
                        ComputerDescentResultModel value;
                        if (dictionary.TryGetValue(computer.TargetUid, out value))
                        {
                            isMatch = true;

                            computer.SystemKind = value.Computer.SystemKind;
                            computer.PackageName = value.PackageName;
                            computer.Is64 = value.Is64;
                            computer.Percentage = value.Percentage;

                            // Rows being stopped keep 'Stopping...' instead of the live status
                            // until they complete.
                            if (!computer.Stopping)
                            {
                                computer.Value = Convert.ToString(value.ShortStatusMessage);
                            }

                            // On completion a stopping row shows 'Stopped.'; otherwise Succeded or
                            // Failed is set, which the group counter and SetStoppingStatuses read.
                            if (value.Completed)
                            {
                                if (computer.Stopping)
                                {
                                    computer.Value = "Stopped.";
                                }
                                else if (value.Succeeded)
                                {
                                    computer.Value = Convert.ToString(value.ShortStatusMessage);
                                    computer.Succeded = true;
                                }
                                else
                                {
                                    computer.Failed = true;
                                }
                            }
                        }
                    }

                    if (isMatch)
                    {
                        // Example: percentages 100, 50, 50 and 0 average 50, so with one computer
                        // finished the group reads '[50.00%] Deploying... (1/4)'.
                        var average = wrapper.Items.Average(r => r.Percentage);

                        // Only groups with a match in this poll are updated; the others keep their
                        // last text.
                        wrapper.InProgress = average > 0 && average < 100;
                        // A stopping group changes to 'Stopped.' only once every computer reaches
                        // 100.
                        if (wrapper.Stopping)
                        {
                            if (average == 100)
                            {
                                wrapper.Value = "Stopped.";
                            }
                        }
                        else if (average < 100)
                        {
                            wrapper.Value = average == 0 ? "Deploying..." : string.Format("[{0:F2}%] Deploying...", average);
                            wrapper.Value += string.Format(" ({0}/{1})", wrapper.Items.Count(a => a.Succeded || a.Failed), wrapper.Items.Length);
                        }
                        else
                        {
                            if (!wrapper.Failed)
                            {
                                wrapper.Succeded = true;
                                wrapper.Value = "Successfully completed.";
                            }
                            else
                            {
                                wrapper.Value = "Completed with errors.";
                            }
                        }
                    }
                }
            }

            // Only the service's completion flag ends polling and unlocks the report; otherwise
            // the timer restarts for the next half-second tick.
            if (e.OperationCompleted)
            {
                StopAvailable = false;
                GenerateReportAvailable = true;
            }
            else
            {
                if (!_getResultsTimer.IsEnabled)
                {
                    _getResultsTimer.Start();
                }            
            }
        }

        /// <summary>
        /// Each tick stops the timer before the synchronous service call, so a slow call cannot
        /// overlap the next tick; GetModifiedComputerResultsForOperationCompleted restarts it while
        /// more results are due.
        /// </summary>
        private void _getResultsTimerIterate(object sender, EventArgs e)
        {
            if (_operation != Guid.Empty)
            {
                if (_getResultsTimer.IsEnabled)
                {
                    _getResultsTimer.Stop();
                }

                var reqRes = _deploymentService.GetModifiedComputerResultsForOperation(_operation, _getResultsTimestamp);

                GetModifiedComputerResultsForOperationCompleted(reqRes);
            }
        }

        /// <summary>
        /// Marks unfinished groups and rows as stopping. Groups without computers, groups already
        /// succeeded and groups whose computers all succeeded or failed are skipped, and within a
        /// group only unfinished rows change.
        /// </summary>
        private void SetStoppingStatuses()
        {
            foreach (var wrapper in Results)
            {
                if (wrapper.Items == null ||
                    wrapper.Succeded ||
                    wrapper.Items == null)
                {
                    continue;
                }

                var isAllProcessed = wrapper.Items.All(a => a.Succeded || a.Failed);
                if (isAllProcessed) { continue; } //nothing to stop

                wrapper.Stopping = true;
                wrapper.Value = "Stopping...";

                foreach (var computer in wrapper.Items)
                {
                    if (!computer.Succeded && !computer.Failed)
                    {
                        computer.Stopping = true;
                        computer.Value = "Stopping...";
                    }
                }
            }
        }

        #endregion ObtainResults

        #region Report

        public DelegateCommand GenerateReportCommand { get; private set; }

        /// <summary>
        /// Public so code outside this class can end the report busy indicator; it only resets
        /// InternalProgress.
        /// </summary>
        public Action StopGenerateReportProgress { get; private set; }

        public string ReportPDFPath
        {
            get { return _reportPDFPath; }
            set
            {
                _reportPDFPath = value;
                RaisePropertyChanged("ReportPDFPath");
            }
        }

        public string ReportCSVPath
        {
            get { return _reportCSVPath; }
            set
            {
                _reportCSVPath = value;
                RaisePropertyChanged("ReportCSVPath");
            }
        }

        private DispatcherTimer _getResultsTimer;
        /// <summary>
        /// Latest ModifiedTime seen while polling; null until results have arrived.
        /// </summary>
        private TimeSpan? _getResultsTimestamp;
        /// <summary>
        /// Id of the running deployment, set by OnDeploymentStarted and used for polling and for
        /// the report.
        /// </summary>
        private Guid _operation;
        private string _keywordResults;
        private string _reportPDFPath;
        private string _reportCSVPath;
        private void InitializeReport()
        {
            GenerateReportCommand = new DelegateCommand(GenerateReport, CanGenerateReport);
            
            StopGenerateReportProgress = () => { InternalProgress = 0; };
        }

        /// <summary>
        /// Moves to the report screen, clears the old paths and builds the report; Item1 is taken
        /// as the PDF path and Item2 as the CSV path. A failed build or an empty PDF path ends the
        /// busy indicator here.
        /// </summary>
        private void GenerateReport(object o)
        {
            ButtonsAvailable = false;

            AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.Report,
                async _ =>
                {
                    SetCurrentScreen(_);

                    ReportPDFPath = null;
                    ReportCSVPath = null;

                    var reportTuple = await TryAction(GenerateReport());

                    ReportPDFPath = reportTuple?.Item1;
                    ReportCSVPath = reportTuple?.Item2;
                    if (string.IsNullOrEmpty(ReportPDFPath))
                    {
                        InternalProgress = 0;
                    }
                });
        }

        private bool CanGenerateReport(object o) { return GenerateReportAvailable; }

        /// <summary>
        /// Splits Results by source type into the three lists the report service takes, keeping the
        /// last group of each type and empty arrays for absent types, then waits 1.5 seconds before
        /// building the report for the stored operation id.
        /// </summary>
        private async Task<Tuple<string,string>> GenerateReport()
        {
            ProgressMessage = "Generating Report...";
            InternalProgress = 100;

            DeploymentItem[] byIpAddress = new DeploymentItem[0];
            DeploymentItem[] byDomain = new DeploymentItem[0];
            DeploymentItem[] byWorkgroup = new DeploymentItem[0];
            foreach (var item in Results)
            {
                switch(item.Type)
                {
                    case DiscoveryTargetType.ActiveDirectory:
                        byDomain = item.Items;
                        break;
                    case DiscoveryTargetType.NetworkAddress:
                        byIpAddress = item.Items;
                        break;
                    case DiscoveryTargetType.Workgroup:
                        byWorkgroup = item.Items;
                        break;
                }
            }

            await Task.Delay(1500);

            return await _reportService.BuildDiscoveryAndDeploymentReport(byIpAddress, byDomain, byWorkgroup, _operation);
        }

        #endregion Report

        #region OptionsScreen

        /// <summary>
        /// Tri-state summary of the four target filters: true when all four are true, false when
        /// none is true, null when they are mixed.
        /// </summary>
        public bool? DeployTo
        {
            get
            {
                return (DeployToWindowsServers == true &&
                    DeployToWindowsWorkstations == true &&
                    DeployTox86 == true &&
                    DeployTox64 == true) ?
                    true :
                    ((DeployToWindowsServers != true &&
                      DeployToWindowsWorkstations != true &&
                      DeployTox86 != true &&
                      DeployTox64 != true) ?
                    false :
                    (bool?)null);
            }
            // Setting the summary writes the same value to all four filters, each of which raises
            // DeployTo again.
            set { DeployToWindowsServers = DeployToWindowsWorkstations = DeployTox86 = DeployTox64 = value; }
        }

        public bool? DeployToWindowsServers
        {
            get { return _deployToWindowsServers; }
            set
            {
                _deployToWindowsServers = value;
                RaisePropertyChanged("DeployToWindowsServers");
                RaisePropertyChanged("DeployTo");
            }
        }

        public bool? DeployToWindowsWorkstations
        {
            get { return _deployToWindowsWorkstations; }
            set
            {
                _deployToWindowsWorkstations = value;
                RaisePropertyChanged("DeployToWindowsWorkstations");
                RaisePropertyChanged("DeployTo");
            }
        }

        public bool? DeployTox86
        {
            get { return _deployTox86; }
            set
            {
                _deployTox86 = value;
                RaisePropertyChanged("DeployTox86");
                RaisePropertyChanged("DeployTo");
            }
        }

        public bool? DeployTox64
        {
            get { return _deployTox64; }
            set
            {
                _deployTox64 = value;
                RaisePropertyChanged("DeployTox64");
                RaisePropertyChanged("DeployTo");
            }
        }

        /// <summary>
        /// Minutes per deployment, passed to BeginDeployment through TimeSpan.FromMinutes; zero is
        /// raised to 1.
        /// </summary>
        public int DeployTimeout
        {
            get { return _deployTimeout; }
            set
            {
                _deployTimeout = value;
                if (_deployTimeout == 0)
                {
                    _deployTimeout = 1;
                }
                RaisePropertyChanged("DeployTimeout");
            }
        }

        private Uri _darkThemeUri = new Uri("/BRILERO.Application;component/Themes/DarkCyan.xaml", UriKind.Relative);
        private Uri _lightThemeUri = new Uri("/BRILERO.Application;component/Themes/LightCyan.xaml", UriKind.Relative);
        private Uri _lightBlueThemeUri = new Uri("/BRILERO.Application;component/Themes/LightBlue.xaml", UriKind.Relative);
        /// <summary>
        /// Defaults: servers off and workstations, x86 and x64 on, so DeployTo starts as null.
        /// </summary>
        public bool? _deployToWindowsServers = false;
        public bool? _deployToWindowsWorkstations = true;
        public bool? _deployTox86 = true;
        public bool? _deployTox64 = true;
        private int _deployTimeout = 20;
        private bool _lightBlueTheme = true;

        /// <summary>
        /// Dark cyan wins over the other flags, then light cyan; light blue is the fallback.
        /// </summary>
        public Uri Theme
        {
            get
            {
                if (_darkCyanTheme)
                {
                    return _darkThemeUri;
                }

                return _lightCyanTheme ? _lightThemeUri : _lightBlueThemeUri;
            }
        }

        /// <summary>
        /// Any assignment selects this theme and clears the other two, whatever value is assigned;
        /// all three flags and Theme are then re-raised.
        /// </summary>
        public bool DarkCyanTheme
        {
            get { return _darkCyanTheme; }
            set
            {
                _darkCyanTheme = true;
                _lightCyanTheme = false;
                _lightBlueTheme = false;

                RaisePropertyChanged("DarkCyanTheme");
                RaisePropertyChanged("LightCyanTheme");
                RaisePropertyChanged("LightBlueTheme");
                RaisePropertyChanged("Theme");
            }
        }

        public bool LightCyanTheme
        {
            get { return _lightCyanTheme; }
            set
            {
                _darkCyanTheme = false;
                _lightCyanTheme = true;
                _lightBlueTheme = false;

                RaisePropertyChanged("DarkCyanTheme");
                RaisePropertyChanged("LightCyanTheme");
                RaisePropertyChanged("LightBlueTheme");
                RaisePropertyChanged("Theme");
            }
        }

        public bool LightBlueTheme
        {
            get { return _lightBlueTheme; }
            set
            {
                _darkCyanTheme = false;
                _lightCyanTheme = false;
                _lightBlueTheme = true;

                RaisePropertyChanged("DarkCyanTheme");
                RaisePropertyChanged("LightCyanTheme");
                RaisePropertyChanged("LightBlueTheme");
                RaisePropertyChanged("Theme");
            }
        }

        public bool ShowAnimations
        {
            get { return _showAnimations; }
            set
            {
                _showAnimations = value;
                // True picks AvailableStrategies[1] and false picks index 0; SetCurrentScreen
                // skips its one-second wait while the current strategy is NoneTransitionStrategy.
                TransitionManager.CurrentStrategy = TransitionManager.AvailableStrategies[(value == true ? 1 : 0)];
            }
        }

        private bool _showAnimations = true;
        private bool _darkCyanTheme;
        private bool _lightCyanTheme;

        #endregion OptionsScreen

        #region WorkgroupDiscoveryScreen

        public DelegateCommand DiscoverWorkgroupCommand { get; private set; }

        public DelegateCommand ExpandWorkgroupCommand { get; private set; }

        public DelegateCommand ClearWorkgroupCommand { get; private set; }

        /// <summary>
        /// Root nodes of the workgroup tree, shaped like ActiveDirectoryItems: a node whose
        /// children were never loaded holds a null first entry.
        /// </summary>
        public DirectoryItem[] WorkgroupItems { get; private set; }

        private void InitializeWorkgroup()
        {
            DiscoverWorkgroupCommand = new DelegateCommand(DiscoverWorkgroup, CanDiscoverWorkgroup);
            ExpandWorkgroupCommand = new DelegateCommand(ExpandWorkgroupTree, CanExpandWorkgroupTree);
            ClearWorkgroupCommand = new DelegateCommand(ClearWorkgroup);
            WorkgroupItems = new DirectoryItem[0];
        }

        public string WorkgroupHeader
        {
            get
            {
                return HasWorkgroup
                    ? string.Join(", ", GetSelectedWorkgroupItems())
                    : "Discover computers by selecting them from Workgroup";
            }
        }

        private List<DeploymentItem> GetSelectedWorkgroupItems()
        {
            var selectedItems = new List<DeploymentItem>();
            foreach (var item in WorkgroupItems)
            {
                selectedItems.AddRange(item.GetSelectedItems());
            }

            return selectedItems;
        }

        /// <summary>
        /// Same rule as HasActiveDirectory: any root whose IsSelected is not false counts.
        /// </summary>
        public bool HasWorkgroup { get { return WorkgroupItems.Any(a => a.IsSelected != false); } }

        public string WorkgroupName
        {
            // Null while all workgroups are listed, so only a name typed with listing off is used;
            // changing the name discards a tree with a selection.
            get { return EnumerateWorkgroups == false ? _workgroupName : null; }
            set
            {
                _workgroupName = value;
                RaisePropertyChanged("WorkgroupName");
                ClearWorkgroup(null);
            }
        }

        /// <summary>
        /// Switching between listing every workgroup and naming one also clears a tree with a
        /// selection.
        /// </summary>
        public bool EnumerateWorkgroups
        {
            get { return _enumerateWorkgroups; }
            set
            {
                _enumerateWorkgroups = value;
                RaisePropertyChanged("EnumerateWorkgroups");
                RaisePropertyChanged("WorkgroupName");

                ClearWorkgroup(null);
            }
        }

        public string WorkgroupMask { get { return "Enter Workgroup Name"; } }

        public string KeywordWorkgroup
        {
            get { return _keywordWorkgroup; }
            set
            {
                _keywordWorkgroup = value;
                RaisePropertyChanged("KeywordWorkgroup");
            }
        }

        /// <summary>
        /// Unlike the Active Directory filter, nodes of type Domain are filtered by name here,
        /// along with computers; other types are hidden.
        /// </summary>
        public bool SearchWorkgroup(object o)
        {
            if (o is DirectoryItem)
            {
                var item = (DirectoryItem)o;
                switch (item.Type)
                {
                    case DirectoryItemType.Domain:
                    case DirectoryItemType.Computer:
                        return item.Name.ToLower().Contains(KeywordWorkgroup.ToLower());
                }
            }

            return false;
        }

        private string _workgroupNameMemento;
        private bool _enumerateWorkgroupsMemento;
        private DirectoryItem[] _workgroupItems;
        private string _workgroupName;
        private bool _enumerateWorkgroups=true;
        private Collection<Action> _workgroupMementoActions = new Collection<Action>();
        private string _keywordWorkgroup;

        /// <summary>
        /// Moves to the tree screen and, when nothing is selected, lists every workgroup or loads
        /// the named one.
        /// </summary>
        private void DiscoverWorkgroup(object o)
        {
            ButtonsAvailable = false;
            ErrorMessage = null;

            AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.Workgroup,
                async _ =>
                {
                    SetCurrentScreen(_);

                    if (!HasWorkgroup)
                    {
                        if (EnumerateWorkgroups)
                        {
                            await TryAction(GetWorkgroups());
                        }
                        else
                        {
                            await TryAction(GetWorkgroup());
                        }
                    }
                });
        }
        /// <summary>
        /// Listing every workgroup needs no input; a single workgroup needs a name.
        /// </summary>
        private bool CanDiscoverWorkgroup(object o) { return EnumerateWorkgroups || !string.IsNullOrEmpty(WorkgroupName); }
        /// <summary>
        /// Loads one workgroup by name with no parent node. A failure and an empty answer both
        /// return to the credentials screen with the same message; unlike the Active Directory
        /// root, no node is expanded automatically.
        /// </summary>
        private async Task GetWorkgroup()
        {
            KeywordWorkgroup = null;

            ProgressMessage = "Discovering Workgroup...";
            Progress = 100;

            WorkgroupItems = new DirectoryItem[0];
            RaisePropertyChanged("WorkgroupItems");

            var response = await _discoveryService.GetWorkgroup(WorkgroupName, null, () =>
            {
                RaisePropertyChanged("HasWorkgroup");
                ChangeScreenCommand.InvalidateCanExecute();
            });

            if (response.Exception == null)
            {
                WorkgroupItems = response.Items;
                RaisePropertyChanged("WorkgroupItems");
            }

            if (WorkgroupItems.Any())
            {
                Progress = 0;
            }
            else
            {
                AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.WorkgroupCredentials, a =>
                    SetCurrentScreen(a, () =>
                    {
                        Progress = 0;
                        ErrorMessage = "No workgroups found. Please try another name.";
                    }),
                    Direction.RightToLeft);
            }
        }
        /// <summary>
        /// Same flow as GetWorkgroup, but it asks the service for every workgroup.
        /// </summary>
        private async Task GetWorkgroups()
        {
            KeywordWorkgroup = null;

            ProgressMessage = "Discovering Workgroup...";
            Progress = 100;

            WorkgroupItems = new DirectoryItem[0];
            RaisePropertyChanged("WorkgroupItems");

            var response = await _discoveryService.GetWorkgroups(() =>
            {
                RaisePropertyChanged("HasWorkgroup");
                ChangeScreenCommand.InvalidateCanExecute();
            });

            if (response.Exception == null)
            {
                WorkgroupItems = response.Items;
                RaisePropertyChanged("WorkgroupItems");
            }

            if (WorkgroupItems.Any())
            {
                Progress = 0;
            }
            else
            {
                AppMessages.ChangeScreenMessage.Send(ChangeScreenTypes.WorkgroupCredentials, a =>
                    SetCurrentScreen(a, () =>
                    {
                        Progress = 0;
                        ErrorMessage = "No workgroups found. Please try another name.";
                    }),
                    Direction.RightToLeft);
            }
        }

        private async void ExpandWorkgroupTree(object o)
        {
            await TryAction(ExpandWorkgroupTree((DirectoryItem)o));
        }
        /// <summary>
        /// Same rule as CanExpandActiveDirectoryTree: blocked while a filter of three or more
        /// characters is active.
        /// </summary>
        private bool CanExpandWorkgroupTree(object o) { return string.IsNullOrEmpty(KeywordWorkgroup) || KeywordWorkgroup.Length < 3; }
        /// <summary>
        /// Same placeholder rule as ExpandActiveDirectoryTree. Unlike that method, this one does
        /// not assign the response items to the node; it passes the node and its name to
        /// GetWorkgroup.
        /// </summary>
        private async Task ExpandWorkgroupTree(DirectoryItem item)
        {
            if (item.Items == null || item.Items[0] != null) { return; }

            ProgressMessage = "Discovering Workgroup...";
            InternalProgress = 100;

            var response = await _discoveryService.GetWorkgroup(item.Name, item, () =>
            {
                RaisePropertyChanged("HasWorkgroup");
                ChangeScreenCommand.InvalidateCanExecute();
            });

            if (response.Exception != null)
            {
                InternalProgress = 0;
                return;
            }

            InternalProgress = 0;
        }

        /// <summary>
        /// Re-checks Discover and clears errors; a tree with a selection is thrown away through a
        /// reset restore.
        /// </summary>
        private void ClearWorkgroup(object o)
        {
            DiscoverWorkgroupCommand.InvalidateCanExecute();
            ErrorMessage = null;

            if (HasWorkgroup)
            {
                RestoreWorkgroupMemento(true);
            }
        }

        /// <summary>
        /// Saves the name and mode and keeps the tree array; with a selection, the first root
        /// records its restore actions into a new list.
        /// </summary>
        private void SaveWorkgroupMemento()
        {
            _workgroupNameMemento = _workgroupName;
            _enumerateWorkgroupsMemento = _enumerateWorkgroups;

            _workgroupItems = WorkgroupItems;
            if (HasWorkgroup)
            {
                _workgroupMementoActions = new Collection<Action>();
                _workgroupItems[0].SetMementoActions(_workgroupMementoActions);
            }
        }

        /// <summary>
        /// Mirrors RestoreActiveDirectoryMemento: the tree is emptied; unless resetting, the
        /// backing fields are restored directly because the setters would clear the tree, the
        /// recorded actions run once, and the saved array is put back.
        /// </summary>
        private void RestoreWorkgroupMemento(bool reset = false)
        {
            WorkgroupItems = new DirectoryItem[0];
            RaisePropertyChanged("WorkgroupItems");

            if (reset == false)
            {
                _workgroupName = _workgroupNameMemento;
                _enumerateWorkgroups = _enumerateWorkgroupsMemento;

                RaisePropertyChanged("WorkgroupName");
                RaisePropertyChanged("EnumerateWorkgroups");

                DiscoverWorkgroupCommand.InvalidateCanExecute();

                foreach (var action in _workgroupMementoActions) { action(); }
                _workgroupMementoActions.Clear();

                WorkgroupItems = _workgroupItems;
                RaisePropertyChanged("WorkgroupItems");
            }

            RaisePropertyChanged("WorkgroupHeader");
            RaisePropertyChanged("HasWorkgroup");
            ChangeScreenCommand.InvalidateCanExecute();
        }

        #endregion WorkgroupDiscoveryScreen
    }
}
