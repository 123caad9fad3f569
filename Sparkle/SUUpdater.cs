/*
 * Binds the Objective-C class SUUpdater to .NET. It looks up the class handle and two selectors
 * once, when the type is first used. It gets the shared instance by sending sharedUpdater to the
 * class, and sends checkForUpdatesInBackground to an instance.
 */
using System;
using System.ComponentModel;
using Foundation;
using ObjCRuntime;

namespace Sparkle {
	// @interface SUUpdater : NSObject
	[Register("SUUpdater", true)]
	public class SUUpdater : NSObject
	{
		static readonly IntPtr selSharedUpdaterHandle = Selector.GetHandle ("sharedUpdater");
		static readonly IntPtr selCheckForUpdatesInBackgroundHandle = Selector.GetHandle ("checkForUpdatesInBackground");
		static readonly IntPtr class_ptr = Class.GetHandle ("SUUpdater");

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal SUUpdater (IntPtr handle) : base(handle)
		{
			// Direct binding holds only when the instance's runtime type lives in the assembly
			// that Messaging.this_assembly names. A subclass declared in another assembly is not
			// direct.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		// +(SUUpdater *)sharedUpdater;
		[Export ("sharedUpdater")]
		public static SUUpdater SharedUpdater {
			get {
				return Runtime.GetNSObject<SUUpdater> (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (class_ptr, selSharedUpdaterHandle));
			}
		}

		// -(void)checkForUpdatesInBackground;
		[Export ("checkForUpdatesInBackground")]
		public virtual void CheckForUpdatesInBackground ()
		{
			// A subclass from another assembly sends the message through SuperHandle to the native
			// superclass method. That way a C# override that calls base reaches the Objective-C
			// implementation instead of calling itself again.
			if (IsDirectBinding) {
				global::ApiDefinition.Messaging.void_objc_msgSend (this.Handle, selCheckForUpdatesInBackgroundHandle);
			} else {
				global::ApiDefinition.Messaging.void_objc_msgSendSuper (this.SuperHandle, selCheckForUpdatesInBackgroundHandle);
			}
		}
	}
}
