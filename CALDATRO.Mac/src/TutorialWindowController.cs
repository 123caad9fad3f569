/*
 * Shows a window with an embedded video and hides the Ready button until the SkipVideo override is
 * set, a fixed delay passes or full screen has been entered three times. Meanwhile a background
 * task syncs the customer's data and then cleans references. Ready stops the page, opens a new
 * main window and closes this one.
 */
using System;

using Foundation;
using AppKit;
using WebKit;
using System.Threading.Tasks;
using System.Threading;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	[Register ("TutorialWindowController")]
	public class TutorialWindowController : NSWindowController
	{

		#region Private Properties

		/// <summary>
		/// Counts windowDidEnterFullScreen notifications; the Ready button is revealed when the
		/// count reaches exactly 3.
		/// </summary>
		private int _fullScreenCounter;

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public TutorialWindowController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public TutorialWindowController (NSCoder coder) : base (coder)
		{
		}

		public TutorialWindowController () : base ("TutorialWindow")
		{
		}

		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

		//strongly typed window accessor
		public new TutorialWindow Window {
			get { return (TutorialWindow)base.Window; }
		}

		#region WindowController Delegate

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
			Window.StyleMask = Window.StyleMask | NSWindowStyle.FullSizeContentView;
			Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
			Window.TitlebarAppearsTransparent = true;
			Window.MovableByWindowBackground = true;
			Window.BackgroundColor = NSColor.White;
			btnReady.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);
			if (PlatformExtensions.CheckOverrideSetting("SkipVideo").Length > 0)
				btnReady.Hidden = false;
			else
				btnReady.Hidden = true;
			// Makes this controller the window delegate, so the exported windowDidEnterFullScreen:
			// method receives the notifications.
			Window.WeakDelegate = this;
			wvPlayer.MainFrameUrl = "https://youtube.com/embed/CCe3GOgUKlY?rel=0&html5=1&autoplay=1&controls=0&showinfo=0";
			wvPlayer.LayerUsesCoreImageFilters = true;
			Task.Factory.StartNew (() => {
				// 4 min 26 s is 266,000 ms. The sleep runs on a background thread, and the button
				// change is sent back to the main thread.
				var tim = new TimeSpan(0, 4, 26);//4m 26s
				Thread.Sleep(Convert.ToInt32(tim.TotalMilliseconds));
				InvokeOnMainThread (()=> {
					btnReady.Hidden = false;
				});
			});
			// Sync and then CleanReferences run one after the other on a single background task,
			// which nothing waits for.
			var ourContext = PlatformExtensions.App.Context;
			Task.Factory.StartNew (()=> {
				new SyncService(ourContext).Sync(ourContext.License.CustomerID, false);
				new ReferenceService(PlatformExtensions.App.Context).CleanReferences();
			});
			btnReady.Activated += (a, c) => {
				// Replacing the page with empty HTML stops playback before the window closes.
				wvPlayer.MainFrame.LoadHtmlString ("",null);
				var mainWindow = new MainWindowController ();
				mainWindow.Window.MakeKeyAndOrderFront (this);
				Close ();
			};
		}

		[Export("windowDidEnterFullScreen:")]
		public void WindowDidEnterFullScreen(NSNotification notification)
		{
			_fullScreenCounter ++;
			// Tested with ==, so the fourth and later entries do nothing more; the button is
			// already visible by then.
			if (_fullScreenCounter == 3) {
				btnReady.Hidden = false;
			}
		}
		
		#endregion

		[Outlet]
		NSButton btnReady { get; set; }

		[Outlet]
		WebView wvPlayer { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (wvPlayer != null) {
				wvPlayer.Dispose ();
				wvPlayer = null;
			}
			if (btnReady != null) {
				btnReady.Dispose ();
				btnReady = null;
			}
		}
	}
}
