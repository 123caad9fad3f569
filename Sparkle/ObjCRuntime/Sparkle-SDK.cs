/*
 * Exposes a native updater library's exported string constants and its appcast class to managed
 * code. Constant and notification-name properties resolve their symbols on first read and keep the
 * result in static fields. SUAppcast looks up its selectors and class handle once, when the type
 * is initialized. Each member sends its Objective-C message either straight to the object or, when
 * IsDirectBinding is false, through the superclass implementation. Setters reject null before
 * sending anything.
 */
using System;
using System.ComponentModel;
using Foundation;
using ObjCRuntime;
namespace ObjCRuntime {
	internal static class Libraries {
		public static class __Internal {
			/// <summary>
			/// Calling dlopen with a null path returns a handle for the running program, so symbol
			/// lookups through it search images already loaded in the process rather than one named
			/// library.
			/// </summary>
			public static readonly IntPtr Handle = Dlfcn.dlopen (null, 0);
		}
		public static class Constants {
			public const string SparkleLibrary = "Sparkle.framework/Sparkle";
		}
	}
}
namespace Sparkle {
    public static class Constants
    {
        /// <summary>
        /// Starts as null and is filled by the first read of the property below.
        /// </summary>
        static NSString _SUSparkleErrorDomain;
        [Field("SUSparkleErrorDomain", "__Internal")]
        public static NSString SUSparkleErrorDomain
        {
            get
            {
                // The result is cached only once it is non-null, so a failed lookup is retried on
                // the next read. Two threads reading for the first time at once may each perform
                // the lookup.
                if (_SUSparkleErrorDomain == null)
                    _SUSparkleErrorDomain = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "SUSparkleErrorDomain");
                return _SUSparkleErrorDomain;
            }
        }
    }
    public static class Notifications
    {
        /// <summary>
        /// Each of these six fields backs the property of the same name without the underscore,
        /// using the same lazy lookup as the error domain constant.
        /// </summary>
        static NSString _SUUpdaterAppcastItemNotificationKey;
        static NSString _SUUpdaterAppcastNotificationKey;
        static NSString _SUUpdaterDidFindValidUpdateNotification;
        static NSString _SUUpdaterDidFinishLoadingAppCastNotification;
        static NSString _SUUpdaterDidNotFindUpdateNotification;
        static NSString _SUUpdaterWillRestartNotification;
        [Field("SUUpdaterAppcastItemNotificationKey", "__Internal")]
        public static NSString SUUpdaterAppcastItemNotificationKey
        {
            get
            {
                if (_SUUpdaterAppcastItemNotificationKey == null)
                    _SUUpdaterAppcastItemNotificationKey = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "SUUpdaterAppcastItemNotificationKey");
                return _SUUpdaterAppcastItemNotificationKey;
            }
        }
        [Field("SUUpdaterAppcastNotificationKey", "__Internal")]
        public static NSString SUUpdaterAppcastNotificationKey
        {
            get
            {
                if (_SUUpdaterAppcastNotificationKey == null)
                    _SUUpdaterAppcastNotificationKey = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "SUUpdaterAppcastNotificationKey");
                return _SUUpdaterAppcastNotificationKey;
            }
        }
        [Field("SUUpdaterDidFindValidUpdateNotification", "__Internal")]
        public static NSString SUUpdaterDidFindValidUpdateNotification
        {
            get
            {
                if (_SUUpdaterDidFindValidUpdateNotification == null)
                    _SUUpdaterDidFindValidUpdateNotification = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "SUUpdaterDidFindValidUpdateNotification");
                return _SUUpdaterDidFindValidUpdateNotification;
            }
        }
        [Field("SUUpdaterDidFinishLoadingAppCastNotification", "__Internal")]
        public static NSString SUUpdaterDidFinishLoadingAppCastNotification
        {
            get
            {
                if (_SUUpdaterDidFinishLoadingAppCastNotification == null)
                    _SUUpdaterDidFinishLoadingAppCastNotification = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "SUUpdaterDidFinishLoadingAppCastNotification");
                return _SUUpdaterDidFinishLoadingAppCastNotification;
            }
        }
        [Field("SUUpdaterDidNotFindUpdateNotification", "__Internal")]
        public static NSString SUUpdaterDidNotFindUpdateNotification
        {
            get
            {
                if (_SUUpdaterDidNotFindUpdateNotification == null)
                    _SUUpdaterDidNotFindUpdateNotification = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "SUUpdaterDidNotFindUpdateNotification");
                return _SUUpdaterDidNotFindUpdateNotification;
            }
        }
        [Field("SUUpdaterWillRestartNotification", "__Internal")]
        public static NSString SUUpdaterWillRestartNotification
        {
            get
            {
                if (_SUUpdaterWillRestartNotification == null)
                    _SUUpdaterWillRestartNotification = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "SUUpdaterWillRestartNotification");
                return _SUUpdaterWillRestartNotification;
            }
        }
    }
	// @interface SUAppcast : NSObject
	[Register("SUAppcast", true)]
	public class SUAppcast : NSObject
	{
		/// <summary>
		/// Selector handles are resolved once, when the type is initialized, and reused on every
		/// message send below.
		/// </summary>
		static readonly IntPtr selCopyWithoutDeltaUpdatesHandle = Selector.GetHandle ("copyWithoutDeltaUpdates");
		static readonly IntPtr selFetchAppcastFromURL_CompletionBlock_Handle = Selector.GetHandle ("fetchAppcastFromURL:completionBlock:");
		static readonly IntPtr selHttpHeadersHandle = Selector.GetHandle ("httpHeaders");
		static readonly IntPtr selItemsHandle = Selector.GetHandle ("items");
		static readonly IntPtr selSetHttpHeaders_Handle = Selector.GetHandle ("setHttpHeaders:");
		static readonly IntPtr selSetUserAgentString_Handle = Selector.GetHandle ("setUserAgentString:");
		static readonly IntPtr selUserAgentStringHandle = Selector.GetHandle ("userAgentString");
		/// <summary>
		/// Returned by ClassHandle so the runtime can match this managed type to the native class.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("SUAppcast");
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public SUAppcast () : base(NSObjectFlag.Empty)
		{
			// True only when the object's runtime type is defined in the binding assembly itself.
			// A managed subclass from another assembly gets false, and its messages go through
			// objc_msgSendSuper to the native superclass implementation.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				// The pointer that init returns becomes this wrapper's handle through
				// InitializeHandle.
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}
		/// <summary>
		/// For subclasses that run their own native initializer, so no init message is sent here.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected SUAppcast (NSObjectFlag t) : base(t)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}
		/// <summary>
		/// Wraps a native object that already exists, for example when Runtime.GetNSObject needs a
		/// managed wrapper for a returned pointer.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal SUAppcast (IntPtr handle) : base(handle)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}
		public override System.IntPtr ClassHandle { get { return class_ptr; } }
		/// <summary>
		/// Every read of this property sends the message again and wraps whatever object comes
		/// back.
		/// </summary>
		[Export ("copyWithoutDeltaUpdates")]
		public virtual SUAppcast CopyWithoutDeltaUpdates {
			get {
				if (IsDirectBinding) {
					return Runtime.GetNSObject<SUAppcast> (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, selCopyWithoutDeltaUpdatesHandle));
				} else {
					return Runtime.GetNSObject<SUAppcast> (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selCopyWithoutDeltaUpdatesHandle));
				}
			}
		}
		/// <summary>
		/// The Copy semantic means the native side keeps its own copy of the dictionary, so later
		/// changes to a mutable dictionary passed in do not reach the appcast.
		/// </summary>
		[Export ("httpHeaders", ArgumentSemantic.Copy)]
		public virtual NSDictionary HttpHeaders {
			get {
				if (IsDirectBinding) {
					return Runtime.GetNSObject<NSDictionary> (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, selHttpHeadersHandle));
				} else {
					return Runtime.GetNSObject<NSDictionary> (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selHttpHeadersHandle));
				}
			}
			set {
				// Null is rejected here, before any message is sent.
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					global::ApiDefinition.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetHttpHeaders_Handle, value.Handle);
				} else {
					global::ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetHttpHeaders_Handle, value.Handle);
				}
			}
		}
		/// <summary>
		/// The returned native array is converted element by element into a managed array typed
		/// only as NSObject.
		/// </summary>
		[Export ("items", ArgumentSemantic.Copy)]
		public virtual NSObject [] Items {
			get {
				if (IsDirectBinding) {
					return NSArray.ArrayFromHandle<NSObject> (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, selItemsHandle));
				} else {
					return NSArray.ArrayFromHandle<NSObject> (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selItemsHandle));
				}
			}
		}
		/// <summary>
		/// The string is converted to and from a native string on every get and set.
		/// </summary>
		[Export ("userAgentString")]
		public virtual string UserAgentString {
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, selUserAgentStringHandle));
				} else {
					return NSString.FromHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selUserAgentStringHandle));
				}
			}
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				// A temporary native string is created for the call and released once the message
				// has been sent.
				var nsstr = NSString.CreateNative (value);
				if (IsDirectBinding) {
					global::ApiDefinition.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetUserAgentString_Handle, nsstr);
				} else {
					global::ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetUserAgentString_Handle, nsstr);
				}
				NSString.ReleaseNative (nsstr);
			}
		}
	}
}
