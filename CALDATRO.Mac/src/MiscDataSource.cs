/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using AppKit;
using Foundation;
using CALDATRO.Engine;

namespace CALDATRO.Mac
{
	public class MiscDataSource
	{
		public MiscDataSource()
		{
		}

	}
}
