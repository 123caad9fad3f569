using System;
using Foundation;
using AppKit;
using CALDATRO.Client;
using Serilog;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac
{
	public partial class ForgottenPasswordWindowController : NSWindowController
	{
        #region Variables
        string _defaultEmail;
		#endregion

		#region Constructors
		// Called when created from unmanaged code
		public ForgottenPasswordWindowController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ForgottenPasswordWindowController (NSCoder coder) : base (coder)
		{
		}

        // Call to load from the XIB/NIB file
        // Build Window
        public ForgottenPasswordWindowController(string defaultEmail) : base("ForgottenPasswordWindow")
        {
            //Store value
            _defaultEmail = defaultEmail;
        }

        /// <summary>
        /// The close delegate set at the end reopens the login window whenever this window closes,
        /// so a successful submit must remove it first.
        /// </summary>
        public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

            //Adjust Window
            Window.StyleMask = Window.StyleMask | NSWindowStyle.FullSizeContentView;
			// The hidden title and transparent title bar let the white content fill the whole
			// window, so it can be dragged from its background.
			Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
			Window.TitlebarAppearsTransparent = true;
			Window.MovableByWindowBackground = true;
			Window.BackgroundColor = NSColor.White;

            FormatButtons();

            //Place Email Address if there  
            txtEmail.StringValue = _defaultEmail;

            //Wire Events
            btnSubmit.Activated += (sender, e) => { 
                SendPassword();
            };

			//SendPassword will look for enter key being pressed
			txtEmail.WeakDelegate = this;

            //Add handler for close window to return back to Login screen
            Window.Delegate = new ForgotPasswordCloseDelegate(_defaultEmail);
        }

		//strongly typed window accessor
		public new ForgottenPasswordWindow Window {
			get {
				return (ForgottenPasswordWindow)base.Window;
			}
		}
		#endregion

		#region Methods
        /// <summary>
        /// The white 16pt HelveticaNeue style covers the whole title. The range uses Title.Length,
        /// so a six-character title gives (0, 6).
        /// </summary>
        private void FormatButtons()
        {
            //Format Buttons
            var buttonTitle = new NSMutableAttributedString(btnSubmit.AttributedTitle);
            //Foreground 
            buttonTitle.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(255, 255, 255), new NSRange(0, btnSubmit.Title.Length));
            //Font
            buttonTitle.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 16f), new NSRange(0, btnSubmit.Title.Length));
            btnSubmit.AttributedTitle = buttonTitle;
        }

        /// <summary>
        /// txtEmail has this controller as its delegate, so a movement value of 16 submits the same
        /// way as the button.
        /// </summary>
        [Export("controlTextDidEndEditing:")]
        public void EditingEnded(NSNotification notification)
        {
            //Enter Key pressed?
            var returnCode = (notification.UserInfo.ObjectForKey(new NSString("NSTextMovement")) as NSNumber).Int32Value;
            
            //Return
            if (returnCode == 16)
            {
                SendPassword();
            }   
        }

        /// <summary>
        /// Whitespace-only input is rejected before any service call. The trimmed address is sent,
        /// while the log, the login message and the login field get the text as typed.
        /// </summary>
        private void SendPassword() {

            //Grab Email
		    string email = txtEmail.StringValue;

			//Reset Errors
            ClearErrors();

			//Verify Data
            if (email.Trim().Length == 0)
            {
                
                //Show Error message
                EmailError.StringValue = "Enter your email address above and we'll send you instructions on how to reset your password.";
                
                //Turn Email Box red
                txtEmail.Cell.BackgroundColor = NSColor.FromDeviceRgba(245,23,0,25);

				//Set Focus
                EmailError.BecomeFirstResponder();
                txtEmail.BecomeFirstResponder();
                return;
            }

            //Send reset email
            App.Context.DebugLog.LogMessage("ForgotPasswordAttempt: [" + email + "]");
            // Any service error stops here and keeps this window open, with the service's message
            // shown.
            var myCustomerService = new CustomerService(App.Context);
			myCustomerService.SendResetPasswordEmail(email.Trim());

			//Deal with Errors
			if (myCustomerService.Errors.Count > 0) {

                //Show Error message
                EmailError.StringValue = myCustomerService.ErrorListMessage;

                //Turn Email Box red
                txtEmail.Cell.BackgroundColor = NSColor.FromDeviceRgba(245,23,0,25);

				//Set Focus
                EmailError.BecomeFirstResponder();
				txtEmail.BecomeFirstResponder();
				return;
			}

            //Otherwise show LoginWindowController with confirmation message
            
            //Remove Windows Delegate
            Window.Delegate = null;
            
            //Invoke LoginWindowController
            var loginwc = new LoginWindowController(email, "Instructions to reset your password have been sent to: " + email.ToString(), false);
            // Window.Delegate was cleared above so that Close() does not fire windowWillClose: and
            // open a second login window.
            loginwc.Window.Center();
			loginwc.Window.MakeKeyAndOrderFront(this);   

            //Close current window
			Close();
        }

        /// <summary>
        /// Runs before every attempt, so a red field or a message left over from the last try does
        /// not stay.
        /// </summary>
        private void ClearErrors()
        {
            //Reset background color
            txtEmail.Cell.BackgroundColor = NSColor.White;

			//Set Focus
            txtEmail.BecomeFirstResponder();
            EmailError.BecomeFirstResponder();
            txtEmail.BecomeFirstResponder();

			//Clear Label
            EmailError.StringValue = "";
        }
    
		#endregion
	}

	//Add handler for close window to return back to Login screen
	public class ForgotPasswordCloseDelegate : NSWindowDelegate
	{
		#region Variables

		private string _defaultEmail;
		#endregion

        #region Constructor
		/// <summary>
		/// Holds the email that this window opened with, not any later text typed into it.
		/// </summary>
		public ForgotPasswordCloseDelegate(string defaultEmail)
		{
			_defaultEmail = defaultEmail;
			return;
		}
		#endregion

        /// <summary>
        /// Runs on every close while attached. It reopens login with the original email and an
        /// empty message.
        /// </summary>
        [Export("windowWillClose:")]
		public void MyWillCloseMethod(Foundation.NSNotification notification){
            
			//Create Login Window
            var wc = new LoginWindowController(_defaultEmail, "", false);
            wc.Window.Center();
			wc.Window.MakeKeyAndOrderFront(this);  
		} 
	}
}
