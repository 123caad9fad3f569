using Foundation;

namespace CALDATRO.Mac
{
	[Register ("RefTypeDisplayView")]
	partial class RefTypeDisplayView
	{
	}
}
