/*
 * Custom NSView registered with the Objective-C runtime as EditPaper_TitlePageView; both
 * constructors call Initialize, which is empty.
 */
using System;
using Foundation;
using System.CodeDom.Compiler;
using AppKit;

namespace CALDATRO.Mac
{
	[Register("EditPaper_TitlePageView")]
	public class EditPaper_TitlePageView : NSView
	{
		public EditPaper_TitlePageView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public EditPaper_TitlePageView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}
}
