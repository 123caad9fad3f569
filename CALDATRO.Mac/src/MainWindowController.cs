/*
 * Runs the app's single main window, swapping its content controller between the home dashboard,
 * the paper and reference lists, help, settings, the reference-creation steps and an open paper's
 * editor, and resizing and restyling the window to match. Home mode shows a centered 746 by 721
 * window with a hidden toolbar and a transparent title bar. Document mode narrows the window to
 * 425 points, shows the toolbar and adds a title-bar label with the paper's name. The shared state
 * is the current paper, the current edit controller and a flag for whether any papers exist. Most
 * paper-editing entry points build a fresh EditPaperViewController for the current paper, hand it
 * to a new DocumentToolbarViewController, and only then make that the content and show the edit
 * view. AwakeFromNib must run first, since it builds the first dashboard and sets the papers flag
 * that later decides between the editor and the folder-permissions screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Microsoft.AspNet.SignalR.Client;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    #region Designer
    [Register("MainWindowController")]
    public partial class MainWindowController : NSWindowController
    {
        #region Private Members

        #region New Views

        /// <summary>
        /// Dashboard shown on the home screen; it is rebuilt on every return home, so state inside
        /// it does not survive a transition.
        /// </summary>
        private DashboardViewController _dashboardViewController;
        /// <summary>
        /// Separate dashboard for creating a reference while no paper is open. ShowRefData and
        /// ShowRefConfirm reuse it if it exists, while ShowRefType and CreateReference always
        /// replace it.
        /// </summary>
        private DashboardViewController _createReferenceDashboardViewController;
        private PaperDashboardViewController _paperDashboardViewController;
        private ReferenceDashboardViewController _referenceDashboardViewController;
        /// <summary>
        /// Editor for the current paper. RemoveReferenceFromPaper and RemoveCitationFromPaper call
        /// into it, so a paper must have been opened or loaded before either runs.
        /// </summary>
        private EditPaperViewController _editPaperViewController;
        private HomeHelpViewController _helpViewController;
        private MySettingsViewController _settingsController;
        /// <summary>
        /// Current paper shared by the screen methods. TransitionWindowMode overwrites it on every
        /// call, so moving to Home sets it to null. ShowCreateCitation, ShowRefType, ShowRefData,
        /// ShowRefConfirm and RemoveReferenceFromPaper all read it.
        /// </summary>
        private Paper _paper;
        /// <summary>
        /// Title-bar label with the paper name. It is created lazily by the first Document
        /// transition that has papers, by OpenPaper or by CreatePaper, and is then reused.
        /// </summary>
        private NSTextField fakePaperHeader;
        private ReferenceProcessViewController _referenceProcessViewController;
        /// <summary>
        /// Whether the user has any paper. AwakeFromNib sets it from the stored list, and
        /// afterwards this class only ever sets it to true. When it is false, Document mode stops
        /// before loading a paper, and CreatePaper shows the folder-permissions screen instead of
        /// the editor.
        /// </summary>
        private bool _hasPapers;

        #endregion New Views

        #region UI Constants

        /// <summary>
        /// Last mode passed to TransitionWindowMode; only that method reads it.
        /// </summary>
        private ScreenMode _mode = ScreenMode.Home;
        /// <summary>
        /// Window width in points for Document mode; the paper-name label is sized from it.
        /// </summary>
        private int _defaultAppWidth = 425;

        #endregion

        #endregion
        #region Enums

        public enum ManualEditType
        {
            Other,
            Annotation
        }

        public enum ButtonFormatType {Dashboard, General, Cancel, Styles}

        public enum MyPapersViewContext {Dashboard, MyPapers}

        public enum ReferenceTypeSelection {APA, MLA}

        public enum CancelOption {Home, EditPaper}

        public enum ReferenceTypeTabView {MostCommon, All, Search, Recent}

        /// <summary>
        /// The sizing switches handle only these two values; any other value matches neither case
        /// and leaves the frame unchanged.
        /// </summary>
        public enum ScreenMode {Home = 1, Document = 2,}

        #endregion Enums

        #region Constructors

        public MainWindowController (IntPtr handle) : base (handle)
        {
        }
        
        [Export ("initWithCoder:")]
        public MainWindowController (NSCoder coder) : base (coder)
		{

        }

        /// <summary>
        /// Loads the MainWindow nib and stores this controller in the app context, where other code
        /// reaches it through PlatformExtensions.App.Context.
        /// </summary>
        public MainWindowController () : base ("MainWindow")
        {
            PlatformExtensions.App.Context.MainWindowController = this;
            PlatformExtensions.App.Context.DebugLog.LogMessage ("ScreenView: Home");
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Applies the home-screen look before any content appears: a white background, content
            // running under a hidden, transparent title bar, and dragging by the background.
            Window.BackgroundColor = NSColor.White;

            PlatformExtensions.App.FileMenu.Hidden = false;
            PlatformExtensions.App.ImportCALDATROPaperMenu.Hidden = false;

            Window.StyleMask = Window.StyleMask | NSWindowStyle.FullSizeContentView;
            Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
            Window.TitlebarAppearsTransparent = true;
            Window.MovableByWindowBackground = true;

            // Background update checks run only while the license expiration is still in the
            // future. Any exception from the updater is logged and startup continues.
            if (PlatformExtensions.App.Context.License.Expiration > DateTime.Now)
            {
                try
                {
                    Sparkle.SUUpdater.SharedUpdater.CheckForUpdatesInBackground();
                }
                catch (Exception e)
                {
                    PlatformExtensions.App.Context.DebugLog.LogMessage("SparkleError: " + e.Message);
                }
            }
            
            // make the Toolbar doesn't appear on first window
            MainToolbar.Visible = false;

            // The stored papers are loaded only to see whether any exist; an empty list leaves
            // _hasPapers false.
            PaperService paperService = new PaperService(PlatformExtensions.App.Context);
            List<Paper> myPapers = paperService.GetPapers(Enums.PaperSortOrder.TitleASC);
            if (myPapers.Count > 0)
            {
                _hasPapers = true;
            }
            
            // The first dashboard uses different constructor flags from the one
            // TransitionWindowMode builds for Home. CheckOnePaperOpen runs only after the
            // dashboard has become the window's content.
            _dashboardViewController = new DashboardViewController(false, true);
            Window.ContentViewController = _dashboardViewController;
            _dashboardViewController.CheckOnePaperOpen();

            // These controllers are created up front, but the Show methods replace them with fresh
            // instances when their screens open.
            _paperDashboardViewController = new PaperDashboardViewController();
            _referenceDashboardViewController = new ReferenceDashboardViewController();
            _helpViewController = new HomeHelpViewController();
            _settingsController = new MySettingsViewController();

            Window.MakeKeyAndOrderFront(this);

            // News messages are shown only after the window has been made key and ordered front.
            _dashboardViewController.ShowNewsMessages();
        }

        #endregion Constructors

        #region Properities

        /// <summary>
        /// Returns the MainWindow (this.Window caste as a MainWindow
        /// </summary>
        /// <value>The Window.</value>
        public new MainWindow Window {
            // Throws InvalidCastException if the window loaded from the nib is not a MainWindow.
            get { return (MainWindow)base.Window; }
        }

        #endregion Properities
	
        #region Controls Functions

		/// <summary>
		/// Restyles a button in place and returns the same instance. Each type picks a background
		/// color, and the default branch repeats the General color. Styles gets dark title text and
		/// keeps its font; every other type gets white HelveticaNeue 14. The height is forced to 28
		/// points while the width is kept, so a 120 by 32 button ends up 120 by 28.
		/// </summary>
		public NSButton FormatButton(NSButton myButton, ButtonFormatType type = ButtonFormatType.General)
		{
            myButton.BezelStyle = 0;
            NSColor buttonColor;
			switch (type)
			{
			case ButtonFormatType.Dashboard:
				buttonColor = NSColor.FromRgb(0, 168, 255);
				break;
			case ButtonFormatType.General:
				buttonColor = NSColor.FromRgb(63, 197, 90);
				break;
			case ButtonFormatType.Cancel:
				buttonColor = NSColor.FromRgb(155, 155, 155);
				break;
			case ButtonFormatType.Styles:
                buttonColor = NSColor.FromRgb(255, 255, 255);
				break;
			default:
				buttonColor = NSColor.FromRgb(63, 197, 90);
				break;
			}
            // The attributes cover the range from 0 to Title.Length, so the whole existing
            // attributed title is recolored.
            var atts = new NSMutableAttributedString(myButton.AttributedTitle);
            if (type == ButtonFormatType.Styles)
            {
                atts.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(33, 33, 33), new NSRange(0, myButton.Title.Length));
                
            }
            else
            {
                atts.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(255, 255, 255), new NSRange(0, myButton.Title.Length));
                atts.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14), new NSRange(0, myButton.Title.Length));
            }

			myButton.AttributedTitle = atts;
			myButton.Cell.BackgroundColor = buttonColor;
            myButton.SetFrameSize(new CGSize(myButton.Frame.Width, 28));
            
            return (myButton);
		}

        #endregion

        #region MainWindow Functions

        /// <summary>
        /// Action wired in the nib for the back-to-home control; it does the same as calling
        /// BackHome.
        /// </summary>
        partial void BackToHome(NSObject sender)
        {
            BackHome();
        }

        public void BackHome() {
            // Open papers are refreshed before switching, so the home dashboard built by the
            // transition is created after the refresh.
            PlatformExtensions.RefreshOpenPapers();
            TransitionWindowMode(ScreenMode.Home);
        }

        /// <summary>
        /// Closing help returns to where it was opened from: Home, or Document mode with the
        /// current paper reopened. If _paper is null, the EditPaper option produces the Document
        /// frame and toolbar without loading an editor.
        /// </summary>
        public void CancelHelp(CancelOption option) {
            switch (option)
            {
                case CancelOption.Home:
                    TransitionWindowMode(ScreenMode.Home);
                    break;
                case CancelOption.EditPaper:
                    TransitionWindowMode(ScreenMode.Document, _paper);
                    break;
            }

        }

        public void CancelSettings()
        {
            TransitionWindowMode(ScreenMode.Home);
        }

        /// <summary>
        /// Reopens the given paper on the given tab inside a new document toolbar controller,
        /// without changing the window's size or style.
        /// </summary>
        public void CancelReference(Paper myPaper, EditPaperViewController.PaperTabView tabViewID) {
            _editPaperViewController = new EditPaperViewController(myPaper, tabViewID);
            DocumentToolbarViewController mdvc = new DocumentToolbarViewController();
            mdvc.SetEditPaperViewController(_editPaperViewController);
            Window.ContentViewController = mdvc;
            mdvc.ShowEditPaperView();
        }

        #endregion

        #region Signal R 

        // For signalR and visual studio
        // https://docs.microsoft.com/en-us/aspnet/signalr/overview/older-versions/getting-started-with-signalr-20-and-visual-studio-2013
        private async void TrySignalR() {
            // The customer ID is sent as a query-string value on the hub connection.
            var querystringData = new Dictionary<string, string>();
            querystringData.Add("CustomerID", PlatformExtensions.App.Context.License.CustomerID.ToString());
            
            HubConnection hubConnection = new HubConnection("http://test.app.example/", querystringData); 
            
            var myHub = hubConnection.CreateHubProxy("ReferenceHub");
            // Each "ReferenceCreated" message from "ReferenceHub" becomes an alert naming the
            // reference. The handler is registered before the connection starts, so it is in place
            // for the first message.
            myHub.On<Reference>("ReferenceCreated", reference => ReferenceCreated(reference));
            await hubConnection.Start();
        }

        void ReferenceCreated(Reference myReference)
        {
            PlatformExtensions.ShowAlert("Congratulations!", "You just created " + myReference.Name + " on the server!");
        }

        #endregion Signal R

        #region Screen Transitions

        /// <summary>
        /// Switches the window between the Home and Document layouts. The paper argument replaces
        /// the current paper even when it is null. Home always builds a new dashboard, resizes to
        /// the centered home frame and restores the transparent full-size title bar. Document sets
        /// a fixed style, shows the toolbar and resizes the window. It then loads the editor on the
        /// requested tab only when papers exist and a paper was given.
        /// </summary>
        public void TransitionWindowMode(ScreenMode mode, Paper myPaper=null, EditPaperViewController.PaperTabView tabViewID = EditPaperViewController.PaperTabView.Title, bool setWindowPosition = false) {
            _paper = myPaper;
            _mode = mode;
            nfloat screenWidth = Window.Screen.Frame.Size.Width;
            nfloat screenHeight = Window.Screen.Frame.Size.Height;
			int appWidth = _defaultAppWidth;
            nfloat appHeight = Window.Frame.Width;
            
            switch (_mode) {
                case ScreenMode.Home:
                    Window.Title = "CALDATRO";
                    MainToolbar.Visible = false;
                    _dashboardViewController = new DashboardViewController(false, false);
                    Window.ContentViewController = _dashboardViewController;
                    // The size is applied before the style mask gets full-size content again.
                    SetWindowPostionAndSize(mode);

                    Window.StyleMask = Window.StyleMask | NSWindowStyle.FullSizeContentView;
					Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
                    Window.TitlebarAppearsTransparent = true;
                    Window.MovableByWindowBackground = true;
                    Window.BackgroundColor = NSColor.White;
                    break;

                case ScreenMode.Document:
                    Window.BackgroundColor = NSColor.FromRgb(57, 57, 57);
                    // The mask is assigned rather than combined, which drops full-size content
                    // mode, so content sits below a visible title bar. Resizable is not included.
                    Window.StyleMask = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
                    Window.TitleVisibility = NSWindowTitleVisibility.Visible;
                    Window.TitlebarAppearsTransparent = true;
                    MainToolbar.Visible = true;

                    SetWindowPostionAndSize(mode, setWindowPosition);
                    // With no papers the Document layout is applied but nothing is loaded. The
                    // method returns before the title is cleared and before the final ordering
                    // front.
                    if(false == _hasPapers )
                    {
                        return;
                    }
                    
                    Window.Title = "";
                    
                    if (fakePaperHeader == null) {
                        // The label starts at x 60 and is 305 points wide (425 − 120), so it spans
                        // 60 to 365 and is centered in the 425-point window. It occupies the top
                        // 20 points. The mask stretches it with the window width and keeps it
                        // pinned to the top.
                        fakePaperHeader = new NSTextField(new CGRect(60, Window.Frame.Height - 20, (nfloat)(appWidth - 120), 20)) {
                            BackgroundColor = NSColor.Clear,
                            TextColor = NSColor.White,
                            Editable = false,
                            Bezeled = false,
                            AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin,
                            Alignment = NSTextAlignment.Center,
                            Font = NSFont.FromFontName("HelveticaNeue", 12),
                        };
                        // The label is added to the content view's superview, not to the content
                        // view, so later swaps of the content controller do not remove it.
                        Window.ContentView.Superview.AddSubview(fakePaperHeader);
                    }
                    fakePaperHeader.StringValue = (myPaper == null) ? string.Empty : myPaper.DisplayName;

                    // The editor loads only when a paper was passed; with null the label is
                    // cleared and the earlier content stays.
                    if (_paper != null)
                    {
                        fakePaperHeader.StringValue = myPaper.DisplayName;
                        LoadPaper(tabViewID, setWindowPosition);
                    }

                    break;
            }

            // The level goes up to MainMenu and straight back to Normal, so the window ends at
            // normal level after being ordered front.
            Window.MakeKeyAndOrderFront(this);
            Window.Level = NSWindowLevel.MainMenu;
            Window.Level = NSWindowLevel.Normal;
        }

        /// <summary>
        /// Applies the frame for a mode. Home makes a 746 by 721 window centered on screen; a 1440
        /// by 900 screen gives origin (347, 89.5). Document sets the width to 425 and keeps the
        /// height. With setWindowPosition, x = screen width − 425 and y = screen height − window
        /// height + 200; a 1440 by 900 screen and a 721-tall window give (1015, 379). Otherwise the
        /// current origin is kept.
        /// </summary>
        public void SetWindowPostionAndSize(ScreenMode mode, bool setWindowPosition = false) 
        {
            nfloat screenWidth = Window.Screen.Frame.Size.Width;
            nfloat screenHeight = Window.Screen.Frame.Size.Height;
            int appWidth = _defaultAppWidth; 
            nfloat appHeight = Window.Frame.Width;
            int docHeight = 746;
            int homeHeight = 721;
            nfloat y = 0;
            // This x puts the window's right edge on the screen's right edge.
            nfloat x = screenWidth - (nfloat)_defaultAppWidth;
            
            switch (mode) 
            {
                case ScreenMode.Home:
                    // docHeight (746) is used as the width here and homeHeight (721) as the
                    // height.
                    Window.SetFrame(new CGRect(((screenWidth - (nfloat)docHeight) / 2), ((screenHeight - (nfloat)homeHeight) / 2), (nfloat)docHeight, (nfloat)homeHeight), false, true);
                    break;
                case ScreenMode.Document:
                    if (setWindowPosition)
                    {
                        // Screen y grows upward, so screen height minus window height places the
                        // top edge at the screen top; the +200 then moves the origin up from
                        // there.
                        y = screenHeight - Window.Frame.Height;
                        Window.SetFrame(new CGRect(x, y + 200, (nfloat)appWidth, Window.Frame.Height), false, true);
                    }
                    else
                    {
                        Window.SetFrame(new CGRect(Window.Frame.X, Window.Frame.Y, (nfloat)appWidth, Window.Frame.Height), false, true);
                    }
                    break;
            }

            Window.MakeKeyAndOrderFront(this);
            Window.Level = NSWindowLevel.MainMenu;
            Window.Level = NSWindowLevel.Normal;
        }

        /// <summary>
        /// Replaces the content by view rather than by controller. It removes every subview of the
        /// current content view, logs how many there were, and installs the new dashboard's view as
        /// ContentView.
        /// </summary>
        public void ShowHome() {
            _dashboardViewController = new DashboardViewController(false, false);
            
            string subCount = null;
            if(Window.ContentView.Subviews != null)
            {
                 // The count is taken before the removal loop and is used only in the log message.
                 subCount = Window.ContentView.Subviews.Count().ToString();
            }
            else
            {
                subCount = "0";
            }

            foreach(var view in Window.ContentView.Subviews) 
            {
                view.RemoveFromSuperview();
            }

            PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Home Subview Count-" + subCount);
            Window.ContentView = _dashboardViewController.View;
            PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Home");
        }

        /// <summary>
        /// Same clearing and logging as ShowHome, but it installs a new paper dashboard as the
        /// content controller, optionally preselecting a paper.
        /// </summary>
        public void ShowPapers(Paper paperToSelect = null) {
            _paperDashboardViewController = new PaperDashboardViewController(paperToSelect);
            
            string subCount = null;
            if (Window.ContentView.Subviews != null)
            {
                subCount = Window.ContentView.Subviews.Count().ToString();
            }
            else
            {
                subCount = "0";
            }

            foreach (var view in Window.ContentView.Subviews)
            {
                view.RemoveFromSuperview();
            }

            PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Papers Subview Count-" + subCount);
            Window.ContentViewController = _paperDashboardViewController;
            PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Papers");
        }

        /// <summary>
        /// Same clearing and logging as ShowPapers, for a new reference dashboard, optionally
        /// preselecting a reference.
        /// </summary>
        public void ShowReferences(Reference referenceToSelect = null) {
            _referenceDashboardViewController = new ReferenceDashboardViewController(referenceToSelect);

            string subCount = null;
            if (Window.ContentView.Subviews != null)
            {
                subCount = Window.ContentView.Subviews.Count().ToString();
            }
            else
            {
                subCount = "0";
            }

            foreach (var view in Window.ContentView.Subviews)
            {
                view.RemoveFromSuperview();
            }

            PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: References Subview Count-" + subCount);

            Window.ContentViewController = _referenceDashboardViewController;
            PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: References");
        }

        /// <summary>
        /// Asks before removing a reference from the paper. RunModal returns 1000 for the first
        /// added button, "Remove Reference", so only that choice continues; Cancel leaves
        /// everything unchanged.
        /// </summary>
        public void RemoveReferencePrompt(Reference myReference, Paper myPaper) {
            NSAlert alert = new NSAlert {
                MessageText = @"Are you sure you want to remove this reference?",
                InformativeText = @"Removing this Reference will also delete any of its Citations and Annotations." + Environment.NewLine + Environment.NewLine + "This will not delete the reference from your Library - it will only be removed from your paper. Citations will be replaced with “[CITATION DELETED]”.",
            };
            alert.AddButton("Remove Reference");
            alert.AddButton("Cancel");
            nint button = alert.RunModal();
            if (button != 1000)
                return;

            this.RemoveReferenceFromPaper(myReference, myPaper);
        }

        /// <summary>
        /// After the user confirms with OK, deletes the reference from the library by its local ID,
        /// then rebuilds the references list without it.
        /// </summary>
        public void DeleteReferencePrompt(Reference myReference)
        {
            NSAlert alert = new NSAlert()
            {
                MessageText = "Are you sure?",
                InformativeText = "You will not be able to recover this reference."
            };
            alert.AddButton("OK");
            alert.AddButton("Cancel");
            nint button = alert.RunModal();
            if (button != 1000)
                return;

            ReferenceService referenceService = new ReferenceService(PlatformExtensions.App.Context);
            referenceService.DeleteReference(myReference.LocalReferenceID);
            this.ShowReferences();
        }

        /// <summary>
        /// After the user confirms with OK, deletes the paper by its local ID, then rebuilds the
        /// paper list without it.
        /// </summary>
        public void DeletePaperPrompt(Paper myPaper)
        {
            NSAlert alert = new NSAlert()
            {
                MessageText = "Are you sure?",
                InformativeText = "You will not be able to recover this paper."
            };
            alert.AddButton("OK");
            alert.AddButton("Cancel");
            nint button = alert.RunModal();
            if (button != 1000)
                return;

            PaperService paperService = new PaperService(PlatformExtensions.App.Context);
            paperService.DeletePaper(myPaper.LocalPaperID);
            this.ShowPapers();
        }

        /// <summary>
        /// Alert with a single OK button; RunModal blocks until it is dismissed, and its result is
        /// ignored.
        /// </summary>
        public void MissingAddKeywordPrompt()
        {
            NSAlert alert = new NSAlert()
            {
                MessageText = "Unable to Process Keywords",
                InformativeText = "It looks like you've manually edited some Abstract information preventing CALDATRO from adding keywords. Add the Abstract back using CALDATRO to create the Keyword section."
            };
            alert.AddButton("OK");
            alert.RunModal();
        }

        /// <summary>
        /// Same single-button alert as MissingAddKeywordPrompt, for the keyword-removal case.
        /// </summary>
        public void MissingDeleteKeywordPrompt()
        {
            NSAlert alert = new NSAlert()
            {
                MessageText = "Unable to Process Keywords",
                InformativeText = "It looks like you've manually edited some Abstract and/or Keyword information preventing CALDATRO from removing keywords."
            };
            alert.AddButton("OK");
            alert.RunModal();
        }

        /// <summary>
        /// Removes the reference through the current editor, then reloads the current paper by its
        /// local ID so the rebuilt editor, opened on the RefData tab, reflects the saved state.
        /// Both _editPaperViewController and _paper must already be set; the reload uses _paper,
        /// not the myPaper argument.
        /// </summary>
        public void RemoveReferenceFromPaper(Reference myReference, Paper myPaper) {
            bool hasDoi = false;

            _editPaperViewController.RemoveReferenceFromPaper(myReference, out hasDoi);
            PaperService paperService = new PaperService(PlatformExtensions.App.Context);
            _paper = paperService.GetPaper(_paper.LocalPaperID);

            _editPaperViewController = new EditPaperViewController(_paper, EditPaperViewController.PaperTabView.RefData);
            
            DocumentToolbarViewController mdvc = new DocumentToolbarViewController();
            mdvc.SetEditPaperViewController(_editPaperViewController);
            Window.ContentViewController = mdvc;
            mdvc.ShowEditPaperView();
        }

        /// <summary>
        /// Unlike RemoveReferenceFromPaper, this does not reload the paper; the new editor is built
        /// from the passed paper object.
        /// </summary>
        public void RemoveCitationFromPaper(Citation myCitation, Paper myPaper) {
            _editPaperViewController.RemoveCitationFromPaper(myCitation);
            _editPaperViewController = new EditPaperViewController(myPaper, EditPaperViewController.PaperTabView.RefData);
            DocumentToolbarViewController mdvc = new DocumentToolbarViewController();
            mdvc.SetEditPaperViewController(_editPaperViewController);
            Window.ContentViewController = mdvc;
            mdvc.ShowEditPaperView();
        }

        public void ShowHelp() {
            foreach (var view in Window.ContentView.Subviews)
            {
                view.RemoveFromSuperview();
            }

            _helpViewController = new HomeHelpViewController();
            Window.ContentViewController = _helpViewController;
            PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Help");
        }

        /// <summary>
        /// Reuses the current editor if there is one; otherwise it builds one for the current paper
        /// on the RefData tab. This method does not make the editor the window content.
        /// </summary>
        public void ShowCreateCitation(Reference reference, Citation citation=null)
        {
            if (_editPaperViewController == null) { 
                _editPaperViewController = new EditPaperViewController(_paper, EditPaperViewController.PaperTabView.RefData);
            }
            _editPaperViewController.ShowCreateCitation(reference, citation);
        }

        public void ShowSettings()
        {
            // A new settings controller is built on each call, so settings screen state does not
            // carry over.
            _settingsController = new MySettingsViewController();
            Window.ContentViewController = _settingsController;
            PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Settings");
        }

        /// <summary>
        /// isDoc picks the flow. In the open-paper flow, a new editor for the current paper shows
        /// the type picker inside the document toolbar. In the standalone flow, a fresh
        /// reference-creation dashboard replaces any earlier one.
        /// </summary>
        public void ShowRefType(bool isDoc) {
            if (isDoc)
            {
                _editPaperViewController = new EditPaperViewController(_paper, EditPaperViewController.PaperTabView.RefData);
                _editPaperViewController.ShowRefType();

                DocumentToolbarViewController mdvc = new DocumentToolbarViewController();
                mdvc.SetEditPaperViewController(_editPaperViewController);
                Window.ContentViewController = mdvc;
                mdvc.ShowEditPaperView();

                return;
            }

            PlatformExtensions.App.Context.DebugLog.LogMessage("Main Window ShowRefType - Before Clear Reference Section");
            _createReferenceDashboardViewController = new DashboardViewController(true, false);
            PlatformExtensions.App.Context.DebugLog.LogMessage("Main Window ShowRefType - Before Set Content");

            Window.ContentViewController = _createReferenceDashboardViewController;
            PlatformExtensions.App.Context.DebugLog.LogMessage("Main Window ShowRefType - Before Show Ref Types");
            _createReferenceDashboardViewController.ShowRefType();
        }

        /// <summary>
        /// The document path always rebuilds the editor. The standalone path reuses the
        /// reference-creation dashboard from an earlier step when one exists and creates it only
        /// when it is missing.
        /// </summary>
        public void ShowRefData(bool isDoc, ReferenceType refType = null, Reference reference = null) {
            if (isDoc) {
                _editPaperViewController = new EditPaperViewController(_paper, EditPaperViewController.PaperTabView.RefData);
                _editPaperViewController.ShowRefData(refType, reference);

                DocumentToolbarViewController mdvc = new DocumentToolbarViewController();
                mdvc.SetEditPaperViewController(_editPaperViewController);
                Window.ContentViewController = mdvc;
                mdvc.ShowEditPaperView();

                return;
            }

            if (_createReferenceDashboardViewController == null) {
                _createReferenceDashboardViewController = new DashboardViewController(true, false);
            }

            Window.ContentViewController = _createReferenceDashboardViewController;
            _createReferenceDashboardViewController.ShowRefData(refType, reference);
        }

        /// <summary>
        /// isEdit is passed on only in the document path; the standalone dashboard's ShowRefConfirm
        /// gets just the reference and type.
        /// </summary>
        public void ShowRefConfirm(Reference reference, ReferenceType refType, bool isDoc, bool isEdit = false) {
            if (isDoc) {
                _editPaperViewController = new EditPaperViewController(_paper, EditPaperViewController.PaperTabView.RefData);
                _editPaperViewController.ShowRefConfirm(reference, refType, isEdit);

                DocumentToolbarViewController mdvc = new DocumentToolbarViewController();
                mdvc.SetEditPaperViewController(_editPaperViewController);
                Window.ContentViewController = mdvc;
                mdvc.ShowEditPaperView();
                return;
            }

            if (_createReferenceDashboardViewController == null) {
                _createReferenceDashboardViewController = new DashboardViewController(true, false);
            }

            Window.ContentViewController = _createReferenceDashboardViewController;
            _createReferenceDashboardViewController.ShowRefConfirm(reference, refType);
        }

        /// <summary>
        /// Starts standalone reference creation with a style preselected; the new dashboard
        /// replaces any earlier one.
        /// </summary>
        public void CreateReference(ReferenceTypeSelection refType) {
            _createReferenceDashboardViewController = new DashboardViewController(true, false, refType);
            Window.ContentViewController = _createReferenceDashboardViewController;
        }

        /// <summary>
        /// When creating a Reference from scratch while a Paper is open, the size needs to reset
        /// </summary>
        public void ResizeForCreateReference() {
            // Keeps x and width, sets the height to 721 and centers the window vertically; on a
            // 900-point screen, y = (900 − 721) / 2 = 89.5.
            int homeHeight = 721;
            nfloat appWidth = Window.Frame.Width;
            nfloat screenHeight = Window.Screen.Frame.Size.Height;
            nfloat x = Window.Frame.X;
            nfloat y = (screenHeight - (nfloat)homeHeight) / 2;
            Window.SetFrame(new CGRect(x, y, appWidth, (nfloat)homeHeight), false, true);
        }

        /// <summary>
        /// Provides the focus to the MainWindow.
        /// </summary>
        public void SetFocus() {
            // Only raises the level to MainMenu; unlike the transitions, it does not set it back
            // to Normal.
            Window.Level = NSWindowLevel.MainMenu;
        }

        public void SetPaperTitle(String title)
        {
            // fakePaperHeader exists only after a Document transition with papers, OpenPaper or
            // CreatePaper has run, so calling this before that throws.
            fakePaperHeader.StringValue = title;
        }
        #endregion

        #region EditPaperView Functions

        /// <summary>
        /// With no editor yet, only the stored current paper changes.
        /// </summary>
        public void RefreshPaper(Paper paper) {
            _paper = paper;
            _editPaperViewController?.RefreshPaper(paper);
        }

        private void LoadPaper(EditPaperViewController.PaperTabView tabViewID, Boolean setWindowPosition = false) {
            // Called by TransitionWindowMode after _paper has been set from its argument.
            _editPaperViewController = new EditPaperViewController(_paper, tabViewID);
            DocumentToolbarViewController mdvc = new DocumentToolbarViewController();
            mdvc.SetEditPaperViewController(_editPaperViewController);
            Window.ContentViewController = mdvc;
            mdvc.ShowEditPaperView();

            SetWindowPostionAndSize(ScreenMode.Document, setWindowPosition); //needed here to reset window position
        }

        public Paper CurrentPaper()
        {
            return _paper;
        }

        public bool HasPapers()
        {
            return _hasPapers;
        }

        /// <summary>
        /// Only ever sets the flag to true; nothing in this class clears it.
        /// </summary>
        public void UpdateHasPapers()
        {
            _hasPapers = true;
        }

        /// <summary>
        /// Opens a paper for editing. It sets the current paper and the dark document look, makes a
        /// new toolbar controller the content showing its opening screen, resizes, creates or
        /// updates the label, and has the paper service record the opening. Only then does it
        /// switch to the import view or the editor. Unlike TransitionWindowMode, it does not change
        /// the style mask or check _hasPapers.
        /// </summary>
        public void OpenPaper(Paper paper, EditPaperViewController.PaperTabView tabViewID, bool isImport = false) {
            _paper = paper;
            MainToolbar.Visible = true;
            Window.Title = "";
            Window.BackgroundColor = NSColor.FromRgb(57, 57, 57);
            nfloat screenWidth = Window.Screen.Frame.Size.Width;
            nfloat screenHeight = Window.Screen.Frame.Size.Height;
			int appWidth = _defaultAppWidth;
			nfloat appHeight = Window.Frame.Width;
            _editPaperViewController = new EditPaperViewController(_paper, tabViewID);
            DocumentToolbarViewController mdvc = new DocumentToolbarViewController();
            mdvc.SetEditPaperViewController(_editPaperViewController);
            Window.ContentViewController = mdvc;
            
            mdvc.ShowOpeningDoc();

            if (fakePaperHeader == null)
            {
                fakePaperHeader = new NSTextField(new CGRect(60, Window.Frame.Height - 20, (nfloat)(appWidth - 120), 20))
                {
                    BackgroundColor = NSColor.Clear,
                    TextColor = NSColor.White,
                    Editable = false,
                    Bezeled = false,
                    AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin,
                    Alignment = NSTextAlignment.Center,
                    Font = NSFont.FromFontName("HelveticaNeue", 12),
                };
                Window.ContentView.Superview.AddSubview(fakePaperHeader);
            }
            fakePaperHeader.StringValue = (paper == null) ? string.Empty : paper.DisplayName;

            SetWindowPostionAndSize(ScreenMode.Document, true);
            // Adding the label again after resizing makes it the last subview of its superview, so
            // it is drawn above the others.
            Window.ContentView.Superview.AddSubview(fakePaperHeader);

            // The paper service is told about the opening after the editor has been built and
            // attached.
            new PaperService(PlatformExtensions.App.Context).OpenPaper(paper);
            
            if(true == isImport)
            {
                mdvc.ShowImportView();
            }
            else
            {
                mdvc.ShowEditPaperView();
            }
        }

        /// <summary>
        /// Creates a paper of the given type and location. The window switches to document styling
        /// and shows a creating screen when papers exist, or the folder-permissions screen when
        /// none do, before the service is called.
        /// </summary>
        public void CreatePaper(Enums.PaperCreationLocation location, Enums.PaperType paperType) {
            PaperService paperService = new PaperService(PlatformExtensions.App.Context);
            // This placeholder is replaced by the service's result below.
            Paper myPaper = new Paper();

            MainToolbar.Visible = true;
            Window.Title = "";
            Window.BackgroundColor = NSColor.FromRgb(57, 57, 57);
            nfloat screenWidth = Window.Screen.Frame.Size.Width;
            nfloat screenHeight = Window.Screen.Frame.Size.Height;
            int appWidth = _defaultAppWidth;
            nfloat appHeight = Window.Frame.Width;
            DocumentToolbarViewController mdvc = new DocumentToolbarViewController();
            Window.ContentViewController = mdvc;

            if(_hasPapers)
            {
                mdvc.ShowCreatingDoc();
            }
            else
            {
                mdvc.ShowFolderPermissions();
            }
            

            if (fakePaperHeader == null)
            {
                fakePaperHeader = new NSTextField(new CGRect(60, Window.Frame.Height - 20, (nfloat)(appWidth - 120), 20))
                {
                    BackgroundColor = NSColor.Clear,
                    TextColor = NSColor.White,
                    Editable = false,
                    Bezeled = false,
                    AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin,
                    Alignment = NSTextAlignment.Center,
                    Font = NSFont.FromFontName("HelveticaNeue", 12),
                };
                Window.ContentView.Superview.AddSubview(fakePaperHeader);
            }

            SetWindowPostionAndSize(ScreenMode.Document, true);            
            Window.ContentView.Superview.AddSubview(fakePaperHeader);

            myPaper = paperService.CreatePaper(paperType, location);

            // Success needs no service errors and a positive local ID. A failed creation skips the
            // sync and leaves the current paper and the shown screen unchanged.
            if (paperService.Errors.Count == 0 && myPaper.LocalPaperID > 0)
            {
                // Sync runs before the new paper becomes the current one.
                PlatformExtensions.Sync();
                _paper = myPaper;
                fakePaperHeader.StringValue = (myPaper == null) ? string.Empty : myPaper.DisplayName;
                _editPaperViewController = new EditPaperViewController(_paper, EditPaperViewController.PaperTabView.Body);
                mdvc.SetEditPaperViewController(_editPaperViewController);
                // For the very first paper the permissions screen stays up and the flag flips to
                // true, so later creations go straight to the editor.
                if(_hasPapers)
                {
                    mdvc.ShowEditPaperView();
                }
                else
                {
                    mdvc.ShowFolderPermissions();
                    _hasPapers = true;
                }   
            }
        }

        #endregion
    }
    #endregion
}
