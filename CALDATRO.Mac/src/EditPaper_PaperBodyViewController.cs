/*
 * Drives the paper body editing panel: the style buttons apply the paper template's named styles
 * through PaperOperations, and two collapsible sections insert a table or a figure through
 * PaperService. ViewDidLoad wires every handler, saves the figure success label's nib text and
 * color, and collapses both sections; SetTableDetail and SetFigureDetail expand a section, and
 * HideTableDetail and HideFigureDetail collapse it. The table size lives in _tableRows and
 * _tableColumns, which the steppers and text fields both write. A figure's image comes from
 * _imageFilePath or the general pasteboard. After an insert, a background task waits three
 * seconds, then hides the success label and shows the insert button again on the main thread.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using CALDATRO.Client;
using static CALDATRO.Model.Enums;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
	[Register("EditPaper_PaperBodyViewController")]
	public class EditPaper_PaperBodyViewController : NSViewController
	{
		/// <summary>
		/// Paper being edited: PaperFormatID chooses the MLA button labels and the Format of new
		/// tables and figures, and PaperTemplate supplies the style names the style buttons apply.
		/// </summary>
		private Paper _paper;
		/// <summary>
		/// Saved from lblFigureSuccess in ViewDidLoad so InsertFigure can restore the text after a
		/// failure message has replaced it.
		/// </summary>
		private string _figureSuccessText;
		/// <summary>
		/// Saved with _figureSuccessText so a successful insert can undo the red color a failed one
		/// set.
		/// </summary>
		private NSColor _figureSuccessColor;
		/// <summary>
		/// Default of 5 rows; SetTableDetail resets to this each time the table section opens.
		/// </summary>
		private int _tableRows = 5;
		private int _tableColumns = 4;
		/// <summary>
		/// Y of boxFigures while the table section is collapsed; SetTableDetail moves the box to 0
		/// while the section is open.
		/// </summary>
		private nfloat _defaulBoxY=62;
		/// <summary>
		/// Empty means no file was chosen, which makes InsertFigure take its image from the
		/// pasteboard instead.
		/// </summary>
		private string _imageFilePath=string.Empty;
		/// <summary>
		/// Title given back to btnFigureFile after a figure insert or cancel, replacing the
		/// shortened file name.
		/// </summary>
		private string _chooseFigureText = "Choose File";


		#region Constructors
		// Called when created from unmanaged code
		public EditPaper_PaperBodyViewController(IntPtr handle) : base (handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public EditPaper_PaperBodyViewController(NSCoder coder) : base (coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public EditPaper_PaperBodyViewController(Paper myPaper) : base ("EditPaper_PaperBodyView", NSBundle.MainBundle)
		{
			// Assigned before Initialize because reading View there loads the view and runs
			// ViewDidLoad, which reads _paper.
			_paper = myPaper;
			Initialize();
		}

		// Shared initialization code
		void Initialize ()
		{
			View.SetNSViewBackgroundColor(NSColor.White);
		}
		#endregion
		
		public new EditPaper_PaperBodyView View {
			get {return (EditPaper_PaperBodyView)base.View; }
		}
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// Only the MLA format relabels and restyles the heading buttons; every other format
			// keeps the titles and styling from the nib.
			if (_paper.PaperFormatID == (int)Enums.PaperFormatType.MLA) {
				btnAPA.Title = "MLA";
				btnBlockQuote.Title = "MLA Block Quote";
				btnHeading1.Title = "MLA Heading 1";
				btnHeading1.Alignment = NSTextAlignment.Left;
				btnHeading2.Title = "MLA Heading 2";
				// Built from the title just set, so the Title.Length ranges cover the whole label
				// when the font and italic trait are applied.
				var attrH2 = new NSMutableAttributedString (btnHeading2.AttributedTitle);
				attrH2.AddAttribute (NSStringAttributeKey.Font, NSFont.FromFontName("Times New Roman",14), new NSRange (0,btnHeading2.Title.Length));
				attrH2.ApplyFontTraits (NSFontTraitMask.Italic, new NSRange (0,btnHeading2.Title.Length));
				btnHeading2.AttributedTitle = attrH2;
				btnHeading3.Title = "MLA Heading 3";
				btnHeading3.Alignment = NSTextAlignment.Center;
				btnHeading4.Title = "MLA Heading 4";
				var attrH4 = new NSMutableAttributedString (btnHeading4.AttributedTitle);
				attrH4.AddAttribute (NSStringAttributeKey.Font, NSFont.FromFontName("Times New Roman",14), new NSRange (0,btnHeading4.Title.Length));
				var mutableParagraphStyle = new NSMutableParagraphStyle ();
				mutableParagraphStyle.Alignment =NSTextAlignment.Center;
				attrH4.AddAttribute (NSStringAttributeKey.ParagraphStyle, mutableParagraphStyle, new NSRange (0,btnHeading4.Title.Length));	
				attrH4.ApplyFontTraits (NSFontTraitMask.Italic, new NSRange (0,btnHeading4.Title.Length));
				btnHeading4.AttributedTitle = attrH4;
				btnHeading5.Title = "MLA Heading 5";
				var attrH5 = new NSMutableAttributedString (btnHeading5.AttributedTitle);
				attrH5.AddAttribute (NSStringAttributeKey.Font, NSFont.FromFontName("Times New Roman",14), new NSRange (0,btnHeading5.Title.Length));
				// An underline style value of 1 is a single underline, so the Heading 5 button
				// shows underlined text.
				attrH5.AddAttribute (NSStringAttributeKey.UnderlineStyle, NSNumber.FromInt32 (1), new NSRange (0,btnHeading5.Title.Length));
				btnHeading5.AttributedTitle = attrH5;
			}
			// Each click creates a new PaperOperations and applies the template's style name, so
			// the buttons carry no format-specific logic of their own.
			btnAPA.Activated += (a, c) => { var po = new PaperOperations();po.SetStyle(_paper,_paper.PaperTemplate.DefaultStyleName); };
			btnBlockQuote.Activated += (a, c) => { var po = new PaperOperations();po.SetStyle(_paper,_paper.PaperTemplate.BlockQuoteStyleName); };
			btnHeading1.Activated += (a, c) => { var po = new PaperOperations();po.SetStyle(_paper,_paper.PaperTemplate.Heading1StyleName); };
			btnHeading2.Activated += (a, c) => { var po = new PaperOperations();po.SetStyle(_paper,_paper.PaperTemplate.Heading2StyleName); };
			btnHeading3.Activated += (a, c) => { var po = new PaperOperations();po.SetStyle(_paper,_paper.PaperTemplate.Heading3StyleName); };
			btnHeading4.Activated += (a, c) => { var po = new PaperOperations();po.SetStyle(_paper,_paper.PaperTemplate.Heading4StyleName); };
			btnHeading5.Activated += (a, c) => { var po = new PaperOperations();po.SetStyle(_paper,_paper.PaperTemplate.Heading5StyleName); };
			btnInsertTable.StyleButton(NSColor.FromRgb(255, 255, 255),"HelveticaNeue", 14);
			btnInsertNewTable.StyleButton(NSColor.FromRgb(255, 255, 255),"HelveticaNeue", 14);
			btnCancelTable.StyleButton(NSColor.FromRgb(245, 23, 0),"HelveticaNeue", 14);
			btnInsertFigure.StyleButton(NSColor.FromRgb(255, 255, 255),"HelveticaNeue", 14);
			btnInsertNewFigure.StyleButton(NSColor.FromRgb(255, 255, 255),"HelveticaNeue", 14);
			btnCancelFigure.StyleButton(NSColor.FromRgb(245, 23, 0),"HelveticaNeue", 14);
			// Read before any insert changes the label, so these are the nib's original text and
			// color.
			_figureSuccessText=lblFigureSuccess.StringValue;
			_figureSuccessColor = lblFigureSuccess.TextColor;
			// Both sections start collapsed; this also sets boxFigures to its default Y.
			HideTableDetail();
			HideFigureDetail();

			btnInsertTable.Activated += (object sender, EventArgs e) => { SetTableDetail(); };
			// HideTableDetail shows btnInsertTable, so it is hidden again here until the
			// three-second task in InsertTable shows it along with hiding the success label.
			btnInsertNewTable.Activated += (object sender, EventArgs e) => { 
				HideTableDetail(); 
				btnInsertTable.Hidden = true;
				InsertTable();				
			};
			btnCancelTable.Activated += (object sender, EventArgs e) => { HideTableDetail(); };
			btnInsertFigure.Activated += (object sender, EventArgs e) => { 
				// Clears any file from an earlier insert and re-enables the file button that the
				// clipboard checkbox may have disabled.
				_imageFilePath = string.Empty;
				btnFigureFile.Enabled=true;
				SetFigureDetail();
			};
			btnInsertNewFigure.Activated += (object sender, EventArgs e) => { 
				HideFigureDetail(); 
				btnInsertFigure.Hidden = true;
				InsertFigure();
				btnFigureFile.Title=_chooseFigureText;
			};
			btnFigureFile.Activated += (object sender, EventArgs e) => { 
				// If the dialog is cancelled the path is empty, GetFileName returns an empty
				// string, and the button title becomes empty.
				_imageFilePath = BrowseForImage();
				var base_name = Path.GetFileName(_imageFilePath);
				// Names longer than 12 characters are cut and given an ellipsis, e.g.
				// "holiday_photo_large.png" becomes "holiday_phot...".
				var truncated_base_name = base_name.Length > 12 ? string.Format("{0}...", base_name.Substring(0, 12)) : base_name;
				btnFigureFile.Title=truncated_base_name;
			};
			btnCancelFigure.Activated += (object sender, EventArgs e) => { HideFigureDetail();btnFigureFile.Title=_chooseFigureText; };
			stpTableRows.Activated += (object sender, EventArgs e) => { 
				var stepper = sender as NSStepper;
				// The stepper's own value becomes the stored size, and the text field is rewritten
				// to match.
				_tableRows=stepper.IntValue;
				tbTableRows.StringValue =_tableRows.ToString(); 
			};
			stpTableColumns.Activated += (object sender, EventArgs e) => { 
				var stepper = sender as NSStepper;
				_tableColumns=stepper.IntValue;
				tbTableColumns.StringValue =_tableColumns.ToString(); 
			};
			// An empty field leaves _tableRows unchanged, text that is not an integer is replaced
			// with the last stored value, and any integer is stored as is, including 0 or a
			// negative. Typing does not update the stepper, so its next click continues from the
			// stepper's own value.
			tbTableRows.Changed +=(a, c) => { if (tbTableRows.StringValue.Length > 0) {int e;if (!int.TryParse(tbTableRows.StringValue, out e)){tbTableRows.StringValue =_tableRows.ToString();return;}_tableRows = e;} };
			tbTableColumns.Changed +=(a, c) => { if (tbTableColumns.StringValue.Length > 0) {int e;if (!int.TryParse(tbTableColumns.StringValue, out e)){tbTableColumns.StringValue =_tableColumns.ToString();return;}_tableColumns = e;} };
			chkImageClipboard.Activated += (object sender, EventArgs e) => { 
				// With the clipboard as the source no file is needed, so the file button is
				// disabled and the insert button shown; unchecking hides the insert button again
				// until BrowseForImage picks a file.
				if (chkImageClipboard.State==NSCellStateValue.On) { btnFigureFile.Enabled=false;btnInsertNewFigure.Hidden = false;} 
				else {btnFigureFile.Enabled=true;btnInsertNewFigure.Hidden = true;
				}
			};

		}
		/// <summary>
		/// Collapses the table section back to its single insert button and returns boxFigures to
		/// its default position.
		/// </summary>
		private void HideTableDetail (){
			btnInsertTable.Hidden = false;
			lblTableDirections.Hidden=true;
			lblTableRows.Hidden=true;
			lblTableColumns.Hidden=true;
			lnTable.Hidden=true;
			tbTableRows.Hidden=true;
			tbTableColumns.Hidden=true;
			stpTableRows.Hidden=true;
			stpTableColumns.Hidden=true;
			chkTableNotes.Hidden=true;
			btnCancelTable.Hidden=true;
			btnInsertNewTable.Hidden=true;
			lblTableSuccess.Hidden=true;
			// CGRect is a struct, so the frame is copied, changed and assigned back for the move
			// to take effect.
			CGRect frame = boxFigures.Frame;
			frame.Y = _defaulBoxY;
			boxFigures.Frame  = frame;
		}
		private void HideFigureDetail (){
			btnInsertFigure.Hidden = false;
			lblFigureDirections.Hidden=true;
			lblImageInstruct.Hidden=true;
			lnFigure.Hidden=true;
			chkImageClipboard.Hidden=true;
			btnCancelFigure.Hidden=true;
			btnInsertNewFigure.Hidden=true;
			btnFigureFile.Hidden = true;
			lblFigureSuccess.Hidden = true;
		}
		/// <summary>
		/// Expands the table section and resets the size to 5 rows by 4 columns, syncing steppers
		/// and fields so all three agree.
		/// </summary>
		private void SetTableDetail(){
			btnInsertTable.Hidden = true;
			lblTableDirections.Hidden=false;
			lblTableRows.Hidden=false;
			lblTableColumns.Hidden=false;
			lnTable.Hidden=false;
			tbTableRows.Hidden=false;
			tbTableColumns.Hidden=false;
			stpTableRows.Hidden=false;
			stpTableColumns.Hidden=false;
			chkTableNotes.Hidden=false;
			btnCancelTable.Hidden=false;
			btnInsertNewTable.Hidden=false;
			lblTableSuccess.Hidden=true;
			_tableRows = 5;
			_tableColumns = 4;
			stpTableRows.IntValue=_tableRows;
			stpTableColumns.IntValue=_tableColumns;
			tbTableRows.StringValue = _tableRows.ToString();
			tbTableColumns.StringValue = _tableColumns.ToString();
			CGRect frame = boxFigures.Frame;
			// Moves boxFigures to Y 0 while the table controls are shown.
			frame.Y = 0;
			boxFigures.Frame  = frame;
		}
		/// <summary>
		/// Expands the figure section; the insert button stays hidden until a file is chosen or the
		/// clipboard checkbox is turned on.
		/// </summary>
		private void SetFigureDetail(){
			btnInsertFigure.Hidden = true;
			lblFigureDirections.Hidden=false;
			lblImageInstruct.Hidden=false;
			lnFigure.Hidden=false;
			chkImageClipboard.Hidden=false;
			btnCancelFigure.Hidden=false;
			btnInsertNewFigure.Hidden=true;
			btnFigureFile.Hidden = false;
			lblFigureSuccess.Hidden = true;
			chkImageClipboard.State = NSCellStateValue.Off;
		}
		/// <summary>
		/// Builds a table from the stored size and the notes checkbox and adds it to the paper; the
		/// title and any note are placeholder text.
		/// </summary>
		private void InsertTable (){
			var newTable=new Table();
			newTable.Format = (PaperFormatType)_paper.PaperFormatID;
			newTable.Note = "";
			if (chkTableNotes.State == NSCellStateValue.On) {newTable.Note = "Note. Type your note here.";}
			newTable.NumberOfColumns=_tableColumns;
			newTable.NumberOfRows=_tableRows;
			newTable.Title = "Table Title here";
			var paperService=new PaperService((PlatformExtensions.App.Context));
			paperService.AddTable(_paper,newTable);
			lblTableSuccess.Hidden = false;
			// The wait runs off the main thread and the view changes go back through
			// InvokeOnMainThread, since AppKit views are updated on the main thread.
			Task.Factory.StartNew (() => { Thread.Sleep (3000);InvokeOnMainThread(() => {lblTableSuccess.Hidden = true;btnInsertTable.Hidden = false;});});
		}			
		/// <summary>
		/// Decides whether an image is ready on the general pasteboard, adds a figure with a
		/// placeholder caption only if so, and otherwise shows a red error.
		/// </summary>
		private void InsertFigure(){
			var newFigure=new Figure();
			newFigure.Format = (PaperFormatType)_paper.PaperFormatID;
			newFigure.Caption = "Type your caption here.";
			var clipboard = NSPasteboard.GeneralPasteboard;
			Class[] classArray={new Class("NSImage")};
			// True when the pasteboard holds something that can be read as an NSImage; this
			// starting value decides the clipboard case.
			var pasteBoardObjects = clipboard.CanReadObjectForClasses (classArray, null);
			// No file chosen, so the image must already be on the pasteboard.
			if (_imageFilePath==string.Empty){
				if (pasteBoardObjects)
				{
					// When the copied item is a file URL, the image is loaded from that URL and
					// written back to the pasteboard in place of the URL.
					var fileDataIdentifier = clipboard.GetDataForType("public.file-url");
					
					if (fileDataIdentifier != null)
					{
						var fileUrl = NSUrl.FromString((NSString.FromData(fileDataIdentifier,NSStringEncoding.UTF8)));
						try {
							var image = new NSImage (fileUrl);
							clipboard.ClearContents();
							clipboard.WriteObjects (new [] { image});	
						} catch (Exception) {
							pasteBoardObjects = false;
						}
					}else{
						pasteBoardObjects = true;
					}
				}
			}else{
				// A chosen file replaces the pasteboard contents with its image, whatever the
				// pasteboard held before.
				try {
					var image = new NSImage (_imageFilePath);
					clipboard.ClearContents();
					clipboard.WriteObjects (new [] { image});
					pasteBoardObjects = true;
				} catch (Exception) {
					pasteBoardObjects = false;
				}
			}
			// Success restores the text and color saved in ViewDidLoad, since an earlier failure
			// may have overwritten both.
			if (pasteBoardObjects) {
				var paperService=new PaperService((PlatformExtensions.App.Context));
				paperService.AddFigure(_paper,newFigure);
				lblFigureSuccess.StringValue=_figureSuccessText;
				lblFigureSuccess.TextColor = _figureSuccessColor;
			}else{
				lblFigureSuccess.StringValue="The last item you copied wasn't an image. Please copy an image and try again.";
				lblFigureSuccess.TextColor = NSColor.FromRgb(245, 23, 0);
			}
			lblFigureSuccess.Hidden = false;
			// Same three-second delayed reset as InsertTable, run on the main thread.
			Task.Factory.StartNew (() => { Thread.Sleep (3000);InvokeOnMainThread(() => {lblFigureSuccess.Hidden = true;btnInsertFigure.Hidden = false;});});
		}	
		/// <summary>
		/// Shows a modal open panel limited to png, jpg and tif files and returns the chosen path,
		/// or an empty string on cancel.
		/// </summary>
		private string BrowseForImage(){

			var dlg = new NSOpenPanel{
				Prompt = "Select",
				CanChooseFiles = true,
				CanChooseDirectories = false,
				AllowedFileTypes = new string[] { "png", "jpg", "tif" }
			};

			var result = dlg.RunModal();
			var path=string.Empty;
			// A result of 1 is the OK response; only then is the path taken and the insert button
			// shown, since a figure source now exists.
			if (result == 1) {
				path = dlg.Filename;
				btnInsertNewFigure.Hidden = false;
			}
			return path;
		}

		/// <summary>
		/// Outlets are set from the nib when the view loads; every handler in ViewDidLoad relies on
		/// them.
		/// </summary>
		[Outlet]
		NSBox boxFigures { get; set; }

		[Outlet]
		NSButton btnAPA { get; set; }

		[Outlet]
		NSButton btnBlockQuote { get; set; }

		[Outlet]
		NSButton btnCancelFigure { get; set; }

		[Outlet]
		NSButton btnCancelTable { get; set; }

		[Outlet]
		NSButton btnFigureFile { get; set; }

		[Outlet]
		NSButton btnHeading1 { get; set; }

		[Outlet]
		NSButton btnHeading2 { get; set; }

		[Outlet]
		NSButton btnHeading3 { get; set; }

		[Outlet]
		NSButton btnHeading4 { get; set; }

		[Outlet]
		NSButton btnHeading5 { get; set; }

		[Outlet]
		NSButton btnInsertFigure { get; set; }

		[Outlet]
		NSButton btnInsertNewFigure { get; set; }

		[Outlet]
		NSButton btnInsertNewTable { get; set; }

		[Outlet]
		NSButton btnInsertTable { get; set; }

		[Outlet]
		NSButton chkImageClipboard { get; set; }

		[Outlet]
		NSButton chkTableNotes { get; set; }

		[Outlet]
		NSView cvTableSection { get; set; }

		[Outlet]
		NSTextField lblFigureDirections { get; set; }

		[Outlet]
		NSTextField lblFigures { get; set; }

		[Outlet]
		NSTextField lblFigureSuccess { get; set; }

		[Outlet]
		NSTextField lblImageInstruct { get; set; }

		[Outlet]
		NSTextField lblTableColumns { get; set; }

		[Outlet]
		NSTextField lblTableDirections { get; set; }

		[Outlet]
		NSTextField lblTableRows { get; set; }

		[Outlet]
		NSTextField lblTableSuccess { get; set; }

		[Outlet]
		NSBox lnFigure { get; set; }

		[Outlet]
		NSBox lnTable { get; set; }

		[Outlet]
		NSStepper stpTableColumns { get; set; }

		[Outlet]
		NSStepper stpTableRows { get; set; }

		[Outlet]
		NSTextField tbTableColumns { get; set; }

		[Outlet]
		NSTextField tbTableRows { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and clears its property, so no outlet keeps its native
		/// view alive.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (boxFigures != null) {
				boxFigures.Dispose ();
				boxFigures = null;
			}
			if (btnAPA != null) {
				btnAPA.Dispose ();
				btnAPA = null;
			}
			if (btnBlockQuote != null) {
				btnBlockQuote.Dispose ();
				btnBlockQuote = null;
			}
			if (btnCancelFigure != null) {
				btnCancelFigure.Dispose ();
				btnCancelFigure = null;
			}
			if (btnCancelTable != null) {
				btnCancelTable.Dispose ();
				btnCancelTable = null;
			}
			if (btnFigureFile != null) {
				btnFigureFile.Dispose ();
				btnFigureFile = null;
			}
			if (btnHeading1 != null) {
				btnHeading1.Dispose ();
				btnHeading1 = null;
			}
			if (btnHeading2 != null) {
				btnHeading2.Dispose ();
				btnHeading2 = null;
			}
			if (btnHeading3 != null) {
				btnHeading3.Dispose ();
				btnHeading3 = null;
			}
			if (btnHeading4 != null) {
				btnHeading4.Dispose ();
				btnHeading4 = null;
			}
			if (btnHeading5 != null) {
				btnHeading5.Dispose ();
				btnHeading5 = null;
			}
			if (btnInsertFigure != null) {
				btnInsertFigure.Dispose ();
				btnInsertFigure = null;
			}
			if (btnInsertNewFigure != null) {
				btnInsertNewFigure.Dispose ();
				btnInsertNewFigure = null;
			}
			if (btnInsertNewTable != null) {
				btnInsertNewTable.Dispose ();
				btnInsertNewTable = null;
			}
			if (btnInsertTable != null) {
				btnInsertTable.Dispose ();
				btnInsertTable = null;
			}
			if (chkImageClipboard != null) {
				chkImageClipboard.Dispose ();
				chkImageClipboard = null;
			}
			if (chkTableNotes != null) {
				chkTableNotes.Dispose ();
				chkTableNotes = null;
			}
			if (cvTableSection != null) {
				cvTableSection.Dispose ();
				cvTableSection = null;
			}
			if (lblFigureDirections != null) {
				lblFigureDirections.Dispose ();
				lblFigureDirections = null;
			}
			if (lblFigures != null) {
				lblFigures.Dispose ();
				lblFigures = null;
			}
			if (lblFigureSuccess != null) {
				lblFigureSuccess.Dispose ();
				lblFigureSuccess = null;
			}
			if (lblImageInstruct != null) {
				lblImageInstruct.Dispose ();
				lblImageInstruct = null;
			}
			if (lblTableColumns != null) {
				lblTableColumns.Dispose ();
				lblTableColumns = null;
			}
			if (lblTableDirections != null) {
				lblTableDirections.Dispose ();
				lblTableDirections = null;
			}
			if (lblTableRows != null) {
				lblTableRows.Dispose ();
				lblTableRows = null;
			}
			if (lblTableSuccess != null) {
				lblTableSuccess.Dispose ();
				lblTableSuccess = null;
			}
			if (lnFigure != null) {
				lnFigure.Dispose ();
				lnFigure = null;
			}
			if (lnTable != null) {
				lnTable.Dispose ();
				lnTable = null;
			}
			if (stpTableColumns != null) {
				stpTableColumns.Dispose ();
				stpTableColumns = null;
			}
			if (stpTableRows != null) {
				stpTableRows.Dispose ();
				stpTableRows = null;
			}
			if (tbTableColumns != null) {
				tbTableColumns.Dispose ();
				tbTableColumns = null;
			}
			if (tbTableRows != null) {
				tbTableRows.Dispose ();
				tbTableRows = null;
			}
		}
	}
}
