using System;

namespace CALDATRO.Global
{
	/// <summary>
	/// Const values are copied into callers at compile time, so rebuild them after a change.
	/// </summary>
	public static class Constants
	{
		// Empty rule text: the reference type engine reads the reference data built into CALDATRO.Engine
		public const string CONNECTION_STRING = "";
	}
}
