/*
 * Declares P/Invoke bindings into the Objective-C runtime library so managed code can send
 * messages to native objects. Each extern binds the same native objc_msgSend or objc_msgSendSuper
 * function under a different managed signature. The signatures vary by return type (pointer or
 * none) and by number of pointer arguments (zero to two), and the caller picks the one matching
 * the method being sent.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace ApiDefinition {
	
	
	#region binding helper stuff
	internal class Messaging {
		
		/// <summary>
		/// Absolute path of the runtime library that every import below resolves against.
		/// </summary>
		private const string LIBOBJC_DYLIB = "/usr/lib/libobjc.dylib";
		
		/// <summary>
		/// The selector argument is a runtime selector handle, not a string, and the managed
		/// signature must match the target method's real argument and return types.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern System.IntPtr IntPtr_objc_msgSend(System.IntPtr receiever, System.IntPtr selector) ;
		
		/// <summary>
		/// objc_msgSendSuper takes a pointer to an objc_super structure (receiver plus lookup
		/// class) as its first argument, not the bare receiver.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern System.IntPtr IntPtr_objc_msgSendSuper(System.IntPtr receiever, System.IntPtr selector) ;
		
		[System.Runtime.InteropServices.DllImportAttribute(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern System.IntPtr IntPtr_objc_msgSend_IntPtr(System.IntPtr receiever, System.IntPtr selector, System.IntPtr arg1) ;
		
		[System.Runtime.InteropServices.DllImportAttribute(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern System.IntPtr IntPtr_objc_msgSendSuper_IntPtr(System.IntPtr receiever, System.IntPtr selector, System.IntPtr arg1) ;
		
		[System.Runtime.InteropServices.DllImportAttribute(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern System.IntPtr IntPtr_objc_msgSend_IntPtr_IntPtr(System.IntPtr receiever, System.IntPtr selector, System.IntPtr arg1, System.IntPtr arg2) ;
		
		[System.Runtime.InteropServices.DllImportAttribute(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern void void_objc_msgSend(System.IntPtr receiever, System.IntPtr selector) ;
		
		[System.Runtime.InteropServices.DllImportAttribute(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper(System.IntPtr receiever, System.IntPtr selector) ;
		
		[System.Runtime.InteropServices.DllImportAttribute(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern void void_objc_msgSend_IntPtr(System.IntPtr receiever, System.IntPtr selector, System.IntPtr arg1) ;
		
		[System.Runtime.InteropServices.DllImportAttribute(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_IntPtr(System.IntPtr receiever, System.IntPtr selector, System.IntPtr arg1) ;
		/// <summary>
		/// Holds the assembly that contains these bindings.
		/// </summary>
		internal static Assembly this_assembly = typeof(Messaging).Assembly;
	}
	#endregion
}
