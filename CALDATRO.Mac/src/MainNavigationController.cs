/*
 * Drives the navigation bar loaded from the MainNavigation nib. The selection given at
 * construction decides which of the five buttons is drawn as on. Each button sends the main window
 * controller to its page. The outlets are filled when the nib loads, so ViewDidLoad is the first
 * point where the buttons can be set up.
 */
using System;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
    [Register("MainNavigationController")]
    public partial class MainNavigationController : NSViewController
    {
        public enum NavSelection { Home, PapersDashboard, ReferenceDashboard, Help, Settings }

        /// <summary>
        /// Only the constructor that loads the nib sets this. The other two constructors leave it
        /// at the enum's default, Home.
        /// </summary>
        NavSelection _selection;

        public MainNavigationController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public MainNavigationController(NSCoder coder) : base(coder)
        {
        }

        public MainNavigationController(NavSelection selection) : base("MainNavigation", NSBundle.MainBundle)
        {
            _selection = selection;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Exactly one button ends up on, the one matching _selection. For example,
            // ReferenceDashboard turns btnReferences on and the other four off.
            btnHome.State = _selection == NavSelection.Home ? NSCellStateValue.On : NSCellStateValue.Off;
            btnPapers.State = _selection == NavSelection.PapersDashboard ? NSCellStateValue.On : NSCellStateValue.Off;
            btnReferences.State = _selection == NavSelection.ReferenceDashboard ? NSCellStateValue.On : NSCellStateValue.Off;
            btnHelp.State = _selection == NavSelection.Help ? NSCellStateValue.On : NSCellStateValue.Off;
            btnSettings.State = _selection == NavSelection.Settings ? NSCellStateValue.On : NSCellStateValue.Off;

            // Each handler looks up the main window controller through
            // PlatformExtensions.App.Context when it is clicked, not when the view loads.
            btnHome.Activated += (a, c) => PlatformExtensions.App.Context.MainWindowController.BackHome();
            btnPapers.Activated += (a, c) => PlatformExtensions.App.Context.MainWindowController.ShowPapers();
            btnReferences.Activated += (a, c) => PlatformExtensions.App.Context.MainWindowController.ShowReferences();
            btnHelp.Activated += (a, c) => PlatformExtensions.App.Context.MainWindowController.ShowHelp();
            btnSettings.Activated += (a, c) => PlatformExtensions.App.Context.MainWindowController.ShowSettings();
        }

        [Outlet]
        NSButton btnHome { get; set; }

        [Outlet]
        NSButton btnPapers { get; set; }

        [Outlet]
        NSButton btnReferences { get; set; }

        [Outlet]
        NSButton btnHelp { get; set; }

        [Outlet]
        NSButton btnSettings { get; set; }
    }
}
