/*
 * Pairs a nib-backed view with a controller that loads the MostCommonReferencesView nib from the
 * main bundle. Every constructor reaches only the empty Initialize hook, and ViewDidLoad only
 * calls the base class; the designer outlet tblMostCommonTypes is not filled in this code.
 */
using System;
using Foundation;
using AppKit;
using CALDATRO.Engine;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
	public partial class MostCommonReferencesView : NSView
	{
		public MostCommonReferencesView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public MostCommonReferencesView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{

		}
	}

	public partial class MostCommonReferencesViewController : NSViewController
	{
		#region Constructors

		public MostCommonReferencesViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public MostCommonReferencesViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public MostCommonReferencesViewController() : base("MostCommonReferencesView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize()
		{

		}
		#endregion

		#region Events

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

		}

		#endregion

		#region Properties

		/// <summary>
		/// Retypes the base View as MostCommonReferencesView; the cast assumes the nib's root view
		/// has that class.
		/// </summary>
		public new MostCommonReferencesView View
		{
			get{ return (MostCommonReferencesView)base.View; }
		}

        #endregion
    }
}
