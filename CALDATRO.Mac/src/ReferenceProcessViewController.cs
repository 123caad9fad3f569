/*
 * Hosts the three-step reference wizard for a paper. The constructor records which step to show
 * along with the paper, type, reference and edit flag. When the view loads, ProcessData sets the
 * step's indicator image and accessibility label and embeds that step's child controller view in
 * RefContentHolder. Only the child's view is added, and the child controller object is not stored.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    [Register ("ReferenceProcessViewController")]
    public class ReferenceProcessViewController : NSViewController
    {
        #region Constructors

		private Paper _paper;
		private ReferenceType _type;
		private SelectedRefTab _tab;
		private Reference _reference;
		private bool _isEdit;

        // Called when created from unmanaged code
        public ReferenceProcessViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public ReferenceProcessViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Call to load from the XIB/NIB file
        public ReferenceProcessViewController(Paper paper, ReferenceType type = null, 
		                                      Reference reference = null, SelectedRefTab tab = SelectedRefTab.Type, bool isEdit = false) : base ("ReferenceProcessView", NSBundle.MainBundle)
        {
			// The values are stored before Initialize, because Initialize reads View and loading
			// the view runs ProcessData, which reads them.
			_paper = paper;
			_type = type;
			_tab = tab;
			_reference = reference;
			_isEdit = isEdit;
			Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {
			View.SetNSViewBackgroundColor(NSColor.White);
        }

        #endregion

        public override void ViewDidLoad()
        {
			base.ViewDidLoad();
			ProcessData();
        }

        public new ReferenceProcessView View
        {
            get
            {
                return (ReferenceProcessView)base.View;
            }
        }

        /// <summary>
        /// The wizard steps, numbered 1 to 3. Type is the constructor's default.
        /// </summary>
        public enum SelectedRefTab { Type = 1, Data = 2, Confirm = 3 };

		/// <summary>
		/// Any value outside the three cases sets no image and adds no content.
		/// </summary>
		private void ProcessData()
		{
			switch(_tab)
			{
				case SelectedRefTab.Type:
					btnRefTab.Image = NSImage.ImageNamed("refWizard_Type");
					AccessibilityHelper.SetAccessibilityLabel(btnRefTab, "Reference Wizard Step 1");
					// Step 1 uses only the paper and opens on the most common reference types. The
					// stored type and reference are not passed to it.
					RefContentHolder.AddSubview(new ReferenceTypeViewController(_paper, MainWindowController.ReferenceTypeTabView.MostCommon).View);
				break;
				case SelectedRefTab.Data:
					btnRefTab.Image = NSImage.ImageNamed("refWizard_Data");
					AccessibilityHelper.SetAccessibilityLabel(btnRefTab, "Reference Wizard Step 2");
					RefContentHolder.AddSubview(new ReferenceWizardViewController(_type, _paper, _reference).View);
				break;
				case SelectedRefTab.Confirm:
					btnRefTab.Image = NSImage.ImageNamed("refWizard_Confirm");
					AccessibilityHelper.SetAccessibilityLabel(btnRefTab, "Reference Wizard Step 3");
					// Only the confirm step receives the edit flag, which decides between creating
					// and updating the reference.
					RefContentHolder.AddSubview(new ReferenceConfirmViewController(_paper, _reference, _type, _isEdit).View);
				break;
			}
		}

		[Outlet]
		NSButton btnRefTab { get; set; }

		[Outlet]
		NSTextField lblConfirm { get; set; }

		[Outlet]
		NSTextField lblRefData { get; set; }

		[Outlet]
		NSTextField lblRefType { get; set; }

		[Outlet]
		NSView RefContentHolder { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (btnRefTab != null)
			{
				btnRefTab.Dispose();
				btnRefTab = null;
			}

			if (lblConfirm != null)
			{
				lblConfirm.Dispose();
				lblConfirm = null;
			}

			if (lblRefData != null)
			{
				lblRefData.Dispose();
				lblRefData = null;
			}

			if (lblRefType != null)
			{
				lblRefType.Dispose();
				lblRefType = null;
			}

			if (RefContentHolder != null)
			{
				RefContentHolder.Dispose();
				RefContentHolder = null;
			}
		}
    }
}
