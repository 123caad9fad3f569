/*
 * Shows a loading panel whose visible label depends on whether a document is being opened or
 * built. The code constructor stores the mode before the view loads. ViewDidLoad hides both labels
 * and then shows only the one that matches that mode.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using CALDATRO.Mac.AppleScripts;
using CALDATRO.Client;
using CALDATRO.Model;
using ObjCRuntime;

namespace CALDATRO.Mac
{
    public partial class DocumentLoadingViewController : NSViewController
    {
        LoadingType _loadingType;

        public enum LoadingType
        {
            Open,
            Build
        }

        #region Constructors

        // Called when created from unmanaged code
        public DocumentLoadingViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public DocumentLoadingViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public DocumentLoadingViewController(LoadingType loadingType) : base("DocumentLoadingView", NSBundle.MainBundle)
        {
            // This must be set before Initialize, because Initialize reads View. Reading View
            // loads the nib and runs ViewDidLoad, and ViewDidLoad reads this field.
            _loadingType = loadingType;
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
            View.SetNSViewBackgroundColor(NSColor.White);
        }

        #endregion

        //strongly typed view accessor
        public new DocumentLoadingView View
        {
            get
            {
                return (DocumentLoadingView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Both labels start hidden so that only the matching one is shown. The handle and
            // coder constructors leave the field at its enum default, Open, so those paths show
            // the open label.
            lblOpen.Hidden = true;
            lblBuild.Hidden = true;
            switch (_loadingType)
            {
                case LoadingType.Open:
                    lblOpen.Hidden = false;
                    break;
                case LoadingType.Build:
                    lblBuild.Hidden = false;
                    break;
            }
        }
    }
}
