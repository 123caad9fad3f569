/*
 * Declares a nested enum with two text display values, Black and White.
 */
using AppKit;
using Foundation;
using CoreGraphics;

namespace CALDATRO.Mac
{
	public class MiscDelegate
	{
		public enum TextDisplay
		{
			Black = 1,
			White = 2,
		}
	}
}
