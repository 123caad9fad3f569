/*
 * Binds a native Objective-C protocol whose single required method takes two version strings by
 * reference, so an implementation can rewrite both in place before they are shown.
 */
using System;

using Foundation;
using ObjCRuntime;

namespace Sparkle {
	/// <summary>
	/// ParameterByRef marks both strings as in-out, matching the native pointer-to-NSString
	/// parameters, so values assigned by a managed implementation are passed back to the native
	/// caller.
	/// </summary>
	[Protocol (Name = "SUVersionDisplay", WrapperType = typeof (SUVersionDisplayWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "FormatVersion", Selector = "formatVersion:andVersion:", ParameterType = new Type [] { typeof (string), typeof (string) }, ParameterByRef = new bool [] { true, true })]
	public interface ISUVersionDisplay : INativeObject, IDisposable {

		// @required -(void)formatVersion:(NSString * _Nonnull * _Nonnull)inOutVersionA andVersion:(NSString * _Nonnull * _Nonnull)inOutVersionB;
		[Preserve (Conditional = true)]
		[Export ("formatVersion:andVersion:")]
		void FormatVersion (ref string inOutVersionA, ref string inOutVersionB);
	}
}
