/*
 * Lets native code and managed code call each other through an Objective-C block that takes one
 * NSError. Native code calls the cdecl function pointer SDActionArity1V0.Handler, which finds the
 * managed Action<NSError> held in the block and passes it the wrapped error. NIDActionArity1V0
 * works the other way, calling a native block through its invoker with the error's handle.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using Foundation;

namespace ObjCRuntime {
	// This class contains the delegates used to invoke the managed callbacks from native code.
	internal static partial class Trampolines {

		#region Block callbacks
		/// <summary>
		/// Imported here so the native block wrappers can manage the reference counts of the blocks
		/// they hold.
		/// </summary>
		[DllImport ("/usr/lib/libobjc.dylib")]
		static extern IntPtr _Block_copy (IntPtr ptr);

		[DllImport ("/usr/lib/libobjc.dylib")]
		static extern void _Block_release (IntPtr ptr);

		static internal partial class SDActionArity1V0 {
			static DActionArity1V0 a;
			/// <summary>
			/// Kept in a static readonly field so this delegate object stays referenced for as long
			/// as native code may hold its function pointer.
			/// </summary>
			internal readonly static DActionArity1V0 Handler = (DActionArity1V0) Invoke;

			/// <summary>
			/// Marks the method as a callback that native code may enter under Mono's ahead-of-time
			/// compilation.
			/// </summary>
			[MonoPInvokeCallback (typeof (DActionArity1V0))]
			static unsafe void Invoke (IntPtr block, IntPtr obj) {
				// Gets null when the block has no managed target, and then the callback does
				// nothing.
				var del = BlockLiteral.GetTarget<global::System.Action<NSError>> (block);
				if (del != null)
					del (Runtime.GetNSObject<NSError> (obj));
			}
		}

		internal unsafe class NIDActionArity1V0 {
			IntPtr blockPtr;
			DActionArity1V0 invoker;

			[Preserve (Conditional = true)]
			~NIDActionArity1V0 ()
			{
				// Releases this wrapper's reference to the native block when the wrapper is
				// finalized.
				_Block_release (blockPtr);
			}

			[Preserve (Conditional = true)]
			void Invoke (NSError obj)
			{
				// A null error is passed to native code as a zero pointer.
				invoker (blockPtr, (obj == null ? IntPtr.Zero : obj.Handle));
			}
		}

		// Used by NIDActionArity1V0
		[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
		internal unsafe delegate void DActionArity1V0 (IntPtr block, /* NSError* */ IntPtr obj);
#endregion
	}
}
