/*
 * Declares a nib-registered view with the two standard construction paths, both ending in an empty
 * Initialize hook; it adds no behavior.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Model;
using CALDATRO.Engine;


namespace CALDATRO.Mac
{
	public partial class RefTypeDisplayView : NSView
	{
		public RefTypeDisplayView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public RefTypeDisplayView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{

		}


	}
}
