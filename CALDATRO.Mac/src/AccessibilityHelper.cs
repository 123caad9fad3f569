/*
 * Adds an extension method so callers can set an AppKit view's accessibility label by writing
 * view.SetAccessibilityLabel(text).
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;
using System.Runtime.InteropServices;

namespace CALDATRO.Mac
{
	public static class AccessibilityHelper {
		[DllImport("/usr/lib/libobjc.dylib" , EntryPoint = "objc_msgSend")]
		static extern void objc_msgSend (IntPtr handle, IntPtr selector, IntPtr label);

		public static void SetAccessibilityLabel(this NSView view, string value) {
			view.AccessibilityLabel = value;
		}
	}
}
