using System;
using Foundation;
using AppKit;
using CALDATRO.Client;
using System.Windows;
using Mindscape.Raygun4Net;
using Serilog;

namespace CALDATRO.Mac
{
	public partial class KillVersionWindowController : NSWindowController
	{
        #region Variables
        /// <summary>
        /// Only the LoginResult constructor sets this; AwakeFromNib reads its Message.
        /// </summary>
        LoginResult _result;
        #endregion

		#region Constructors
		// Called when created from unmanaged code
		public KillVersionWindowController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public KillVersionWindowController (NSCoder coder) : base (coder)
		{
		}

        // Call to load from the XIB/NIB file
        // Build Window
        public KillVersionWindowController(LoginResult result) : base("KillVersionWindow")
        {
            //Store Type
            _result = result;
        }

		/// <summary>
		/// A full-size content view with a hidden, transparent title bar lets the white background
		/// run under the title bar. Because no title is shown to drag by, the window moves by its
		/// background instead.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

            //Adjust Window
            Window.StyleMask = Window.StyleMask | NSWindowStyle.FullSizeContentView;
			Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
			Window.TitlebarAppearsTransparent = true;
			Window.MovableByWindowBackground = true;
			Window.BackgroundColor = NSColor.White;

            //Show Message
            MessageLabel.StringValue = _result.Message;
		}
		//strongly typed window accessor
		public new KillVersionWindow Window {
			get {
				return (KillVersionWindow)base.Window;
			}
		}
		#endregion
	}
}
