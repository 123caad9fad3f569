/*
 * Exposes native objects that implement a version-comparison protocol and a version-display
 * protocol to managed code by sending their selectors directly with objc_msgSend. Each method
 * turns the managed strings into native NSStrings, sends the message to the wrapped handle, then
 * releases the NSStrings it created.
 */
using System;

using Foundation;
using ObjCRuntime;

namespace Sparkle {
	internal sealed class SUVersionComparisonWrapper : BaseWrapper, ISUVersionComparison {
		[Preserve (Conditional = true)]
		public SUVersionComparisonWrapper (IntPtr handle, bool owns)
			: base (handle, owns)
		{
		}

		[Export ("compareVersion:toVersion:")]
		public NSComparisonResult CompareVersion (string versionA, string versionB)
		{
			var nsversionA = NSString.CreateNative (versionA);
			var nsversionB = NSString.CreateNative (versionB);
			// The native result is an integer-sized value; casting through long maps it onto
			// NSComparisonResult, which is -1 for ascending, 0 for same and 1 for descending.
			NSComparisonResult ret = (NSComparisonResult) (long) global::ApiDefinition.Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr (this.Handle, Selector.GetHandle ("compareVersion:toVersion:"), nsversionA, nsversionB);
			NSString.ReleaseNative (nsversionA);
			NSString.ReleaseNative (nsversionB);
			return ret;
		}
	}

	internal sealed class SUVersionDisplayWrapper : BaseWrapper, ISUVersionDisplay {
		[Preserve (Conditional = true)]
		public SUVersionDisplayWrapper (IntPtr handle, bool owns)
			: base (handle, owns)
		{
		}

		[Export ("formatVersion:andVersion:")]
		public unsafe void FormatVersion (ref string inOutVersionA, ref string inOutVersionB)
		{
			var nsversionA = NSString.CreateNative (inOutVersionA);
			var nsversionB = NSString.CreateNative (inOutVersionB);
			IntPtr inOutVersionAValue = nsversionA;
			IntPtr inOutVersionBValue = nsversionB;
			// The addresses of the two locals are passed, so the native method can write new
			// string handles into them; if it writes nothing, the original strings are read back
			// unchanged.
			global::ApiDefinition.Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr (this.Handle, Selector.GetHandle ("formatVersion:andVersion:"), (IntPtr) (&inOutVersionAValue), (IntPtr) (&inOutVersionBValue));
			inOutVersionA = NSString.FromHandle (inOutVersionAValue);
			inOutVersionB = NSString.FromHandle (inOutVersionBValue);
			// The release comes only after FromHandle has read the locals, because the locals may
			// still hold these same handles.
			NSString.ReleaseNative (nsversionA);
			NSString.ReleaseNative (nsversionB);
		}
	}
}
