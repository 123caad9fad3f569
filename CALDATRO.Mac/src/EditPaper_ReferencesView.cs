using System;
using System.Linq;
using Foundation;
using AppKit;
using CALDATRO.Model;
using System.Xml.Serialization;
using Figure = CALDATRO.Model.Figure;

namespace CALDATRO.Mac
{
	/// <summary>
	/// Plain view registered so the nib can create it. EditPaper_ReferencesViewController casts its
	/// View to this type.
	/// </summary>
	[Register("EditPaper_ReferencesView")]
	public class EditPaper_ReferencesView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public EditPaper_ReferencesView(IntPtr handle) : base (handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public EditPaper_ReferencesView(NSCoder coder) : base (coder)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
	}
}
