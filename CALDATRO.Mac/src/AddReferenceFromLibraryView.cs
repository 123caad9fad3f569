using System;
using System.Linq;
using Foundation;
using AppKit;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
    [Register("AddReferenceFromLibraryView")]
    public partial class AddReferenceFromLibraryView : NSView
	{
		#region Variables
		#endregion

		#region Constructors
		// Called when created from unmanaged code
		public AddReferenceFromLibraryView (IntPtr handle) : base (handle)
		{
			// Both constructors call Initialize, so setup added there runs whether the view comes
			// from native code or from a nib.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AddReferenceFromLibraryView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		#endregion
	
		#region Private Methods
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
	}
}
