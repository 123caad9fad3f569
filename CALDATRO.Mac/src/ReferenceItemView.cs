/*
 * NSView subclass registered under its own class name so a nib can create it; it adds no behaviour
 * of its own.
 */
using AppKit;
using Foundation;
using System;
using System.CodeDom.Compiler;

namespace CALDATRO.Mac
{
	[Register ("ReferenceItemView")]
	public class ReferenceItemView : NSView
	{
		#region Constructors

		public ReferenceItemView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ReferenceItemView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		#endregion
	}
}
