/*
 * Declares Sparkle's version-comparison protocol as a managed interface, so that managed types can
 * answer the native compareVersion:toVersion: message and return an NSComparisonResult.
 */
using System;

using Foundation;
using ObjCRuntime;

namespace Sparkle {
	/// <summary>
	/// SUVersionComparisonWrapper is the type named to wrap native objects that conform to this
	/// protocol.
	/// </summary>
	[Protocol (Name = "SUVersionComparison", WrapperType = typeof (SUVersionComparisonWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "CompareVersion", Selector = "compareVersion:toVersion:", ReturnType = typeof (NSComparisonResult), ParameterType = new Type [] { typeof (string), typeof (string) }, ParameterByRef = new bool [] { false, false })]
	public interface ISUVersionComparison : INativeObject, IDisposable {

		// @required -(NSComparisonResult)compareVersion:(NSString *)versionA toVersion:(NSString *)versionB;
		[Preserve (Conditional = true)]
		[Export ("compareVersion:toVersion:")]
		NSComparisonResult CompareVersion (string versionA, string versionB);
	}
}
