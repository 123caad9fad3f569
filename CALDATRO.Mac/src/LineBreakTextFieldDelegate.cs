/*
 * Text field delegate that makes Return insert Environment.NewLine instead of ending editing. It
 * returns false for every other command so AppKit handles them normally.
 */
using System;
using AppKit;
using ObjCRuntime;
using Foundation;

namespace CALDATRO.Mac
{
	public class LineBreakTextFieldDelegate : NSTextFieldDelegate
	{
		public LineBreakTextFieldDelegate ()
		{
		}

        public override bool DoCommandBySelector(NSControl control, NSTextView textView, Selector commandSelector)
        {
            if (commandSelector.Name == "insertNewline:")
            {
                textView.InsertText(new NSString(Environment.NewLine));
                return true;
            }
            return false;
        }
	}
}
