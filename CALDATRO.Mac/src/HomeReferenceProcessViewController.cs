/*
 * Hosts one step of a three-step reference wizard. The constructor fixes the format, type,
 * reference and the step to show, and ViewDidLoad calls ProcessData once. ProcessData sets the
 * header, swaps the step image on btnRefTab, builds the child controller for that step and adds
 * its view to vwRefContentHolder. The child controller receives the same format, type and
 * reference this controller was given.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Engine;
using CALDATRO.Client;
using CALDATRO.Model;
using Newtonsoft.Json;
using System.Linq;
using CoreGraphics;

namespace CALDATRO.Mac
{
    public partial class HomeReferenceProcessViewController : NSViewController
    {
        /// <summary>
        /// Steps in wizard order; a value outside these three makes ProcessData add no child view.
        /// </summary>
        public enum SelectedRefTab
        {
            Type = 1,
            Data = 2,
            Confirm = 3
        }

        ReferenceType _type;
        SelectedRefTab _tab;
        Reference _reference;
        MainWindowController.ReferenceTypeSelection _refFormat;
        /// <summary>
        /// Holds the current step's controller so it stays referenced while its view sits in
        /// vwRefContentHolder.
        /// </summary>
        NSViewController _childController;

        // Called when created from unmanaged code
        public HomeReferenceProcessViewController(IntPtr handle) : base(handle)
		{
            Initialize();
        }
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public HomeReferenceProcessViewController(NSCoder coder) : base(coder)
		{
            Initialize();
        }

        public HomeReferenceProcessViewController(MainWindowController.ReferenceTypeSelection refFormat = MainWindowController.ReferenceTypeSelection.APA, ReferenceType type = null, Reference reference = null, SelectedRefTab tab = SelectedRefTab.Type) : base("HomeReferenceProcessView", NSBundle.MainBundle)
        {
            // Fields are assigned before Initialize because reading View loads the nib and
            // triggers ViewDidLoad, which reads them.
            _type = type;
            _tab = tab;
            _refFormat = refFormat;
            _reference = reference;
            Initialize();
        }

        void Initialize ()
        {
            View.SetNSViewBackgroundColor(NSColor.White);
        }

        public override void ViewDidLoad()
        {
			base.ViewDidLoad();
            ProcessData();
		}

		// Shortcut to get the view as an HomeReferenceProcessView
		public new HomeReferenceProcessView View { get { return (HomeReferenceProcessView)base.View; } }

        void ProcessData()
        {
            // Create mode means there is no reference, or one whose LocalReferenceID is zero or
            // less; for example, an ID of 5 gives edit mode and the Edit Reference header.
            bool isCreate = true;
            if (_reference != null && _reference.LocalReferenceID > 0)
            {
                isCreate = false;
            }

            lblReferenceHeader.StringValue = "Create a New Reference";

            if (_reference != null)
            {
                if (_reference.LocalReferenceID > 0)
                {
                    lblReferenceHeader.StringValue = "Edit Reference";
                }
            }
            else
            {
                lblReferenceHeader.StringValue = "Create a New Reference";
            }

            switch (_tab)
            {
                case SelectedRefTab.Type:
                    btnRefTab.Image = NSImage.ImageNamed("Home_refWizard_Type");
                    // The type step always opens on the MostCommon tab.
                    _childController = new HomeReferenceTypeViewController(_refFormat, MainWindowController.ReferenceTypeTabView.MostCommon);
                    var viewToChangeTo1 = _childController.View;
                    vwRefContentHolder.AddSubview(viewToChangeTo1);
                    break;
                case SelectedRefTab.Data:
                    btnRefTab.Image = NSImage.ImageNamed("Home_refWizard_Data");
                    _childController = new HomeReferenceWizardViewController(_type, null, _reference);
                    var viewToChangeTo2 = _childController.View;
                    vwRefContentHolder.AddSubview(viewToChangeTo2);
                    // The resize is chosen by the same create-or-edit test as the header.
                    if (isCreate)
                    {
                        ResizeForCreate();
                    }
                    else
                    {
                        ResizeForEdit();
                    }
                    break;
                case SelectedRefTab.Confirm:
                    btnRefTab.Image = NSImage.ImageNamed("Home_refWizard_Confirm");
                    // The confirm controller reads LocalReferenceID in its constructor, so this
                    // step needs a non-null _reference.
                    _childController = new HomeReferenceConfirmViewController(_reference, _type);
                    var viewToChangeTo3 = _childController.View;
                    vwRefContentHolder.AddSubview(viewToChangeTo3);

                    if (isCreate)
                    {
                        ResizeForCreate();
                    }
                    else
                    {
                        ResizeForEdit();
                    }
                    break;
            }
        }

        void ResizeForCreate()
        {
            
        }

        void ResizeForEdit()
        {

        }
    }
}
