/*
 * Nib-backed window class that the login controller casts its Window to; it adds no behaviour of
 * its own.
 */
using System;
using System.ComponentModel.Design;
using AppKit;
using CoreGraphics;
using Foundation;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	[Register ("LoginWindow")]
	public class LoginWindow : NSWindow
	{
		public LoginWindow (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public LoginWindow(NSCoder coder) : base(coder)
		{

		}

		public override void AwakeFromNib () 
		{
			base.AwakeFromNib ();
		}
	}
}
