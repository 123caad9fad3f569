/*
 * Serves as the outline view delegate for a list whose rows are reference or citation view models.
 * GetView builds every cell from scratch: the column titled "Reference" gets a wrapping text
 * label, and the other column gets small icon buttons that call main window actions. Label text is
 * drawn as HTML by SetFont, and the raw value and citation count are kept in the label's
 * PlaceholderString, joined by the "PERRLABREAK" marker. SelectionIsChanging and ShouldSelectItem
 * read that stored text back to repaint rows black, or white for the clicked row. GetView and
 * GetRowHeight both size rows through GetHeight.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using CoreGraphics;
using CALDATRO.Client;
using Mindscape.Raygun4Net;
using Enums = CALDATRO.Model.Enums;

namespace CALDATRO.Mac
{
	public class ReferenceOutlineDelegate : NSOutlineViewDelegate
	{
		/// <summary>
		/// Paper the rows belong to; passed to both delete actions together with the row's
		/// reference or citation.
		/// </summary>
		Paper _paper;
		/// <summary>
		/// Passed to ShowRefData by the edit button of reference rows; defaults to true.
		/// </summary>
		bool _isDoc;
		private const string CellIdentifier = "RefDataCell";
		private tblReferenceOutlineDataSource _dataSource;

		public ReferenceOutlineDelegate(tblReferenceOutlineDataSource datasource, Paper paper, bool isDoc = true)
		{
			_dataSource = datasource;
			_paper = paper;
			_isDoc = isDoc;
		}

		public override NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			ReferenceOutlineViewModel refData = item as ReferenceOutlineViewModel;
			CitationOutlineViewModel citData = item as CitationOutlineViewModel;

			// Starts at the outline's row height and becomes a multiple of it when the text is
			// long: more than 50 characters of Reference.Value, or more than 43 of Citation.Value.
			// The multiplier itself comes from GetHeight, which counts a reference's
			// ValueWithoutFormatting.
			nfloat rowHeight = outlineView.RowHeight;
			if (refData != null)
			{
				if (refData.Reference.Value.Length > 50)
				{
					rowHeight = (outlineView.RowHeight * GetHeight(refData, null));
				}
			}
			else
			{
				if (citData.Citation.Value.Length > 43)
				{
					rowHeight = (outlineView.RowHeight * GetHeight(null, citData));
				}
			}

			// All three buttons are made for every cell but are attached only in the
			// non-"Reference" column, at x 0, 20 and 40, each 16 points wide and a full row high.
			NSButton createCitationButton = new NSButton(new CGRect(0, 0, 16, rowHeight));
			createCitationButton.SetButtonType(NSButtonType.MomentaryLightButton);
			createCitationButton.Image = NSImage.ImageNamed ("citation_create.png");						
			createCitationButton.Bordered = false;
			createCitationButton.Image.Size = new CGSize (16f, 16f);

			NSButton editButton = new NSButton(new CGRect(20, 0, 16, rowHeight));
			editButton.Title = "edit";
			editButton.SetButtonType(NSButtonType.MomentaryLightButton);
			editButton.Image = NSImage.ImageNamed ("edit.png");						
			editButton.Bordered = false;
			editButton.Image.Size = new CGSize (16f, 16f);


			NSButton deleteButton = new NSButton(new CGRect(40, 0, 16, rowHeight));
			deleteButton.Title = "delete";
			deleteButton.SetButtonType(NSButtonType.MomentaryLightButton);
			deleteButton.Image = NSImage.ImageNamed ("delete.png");			
			deleteButton.Bordered = false;
			deleteButton.Image.Size = new CGSize (16f, 16f);

			NSTableCellView View = (NSTableCellView)outlineView.MakeView (tableColumn.Title, this);
			// A new NSTableCellView is built on every call, so no cell content carries over from
			// one row to another.
			View = new NSTableCellView ();
			AccessibilityHelper.SetAccessibilityLabel(View, "");

			// Reference labels are 325 points wide and citation labels 300.
			if (tableColumn.Title == "Reference") 
			{
				if (refData != null)
				{
					View.TextField = new NSTextField(new CGRect(0, 0, 325, rowHeight));
				}
				else
				{
					View.TextField = new NSTextField (new CGRect (0, 0, 300, rowHeight));
				}

				// Character wrapping lets long values spread over the extra height that GetHeight
				// adds to the row.
				View.TextField.LineBreakMode = NSLineBreakMode.CharWrapping;
				View.TextField.BackgroundColor = NSColor.Clear;
				View.TextField.Bordered = false;
				View.TextField.Selectable = false;
				View.TextField.Editable = false;
				View.AddSubview (View.TextField);       
			}
			else {

				// Reference rows get three buttons and citation rows two; SetButtonImage relies on
				// this count to tell the row types apart.
				if (refData != null)
				{
					View.AddSubview (createCitationButton);
					AccessibilityHelper.SetAccessibilityLabel(createCitationButton, "Create Citation");
					AccessibilityHelper.SetAccessibilityLabel(editButton, "Edit Reference");
					AccessibilityHelper.SetAccessibilityLabel(deleteButton, "Delete Reference");
				}
				else
				{
					AccessibilityHelper.SetAccessibilityLabel(editButton, "Edit Citation");
					AccessibilityHelper.SetAccessibilityLabel(deleteButton, "Delete Citation");
				}
				// Citation rows keep edit and delete buttons, but without images.
				if (citData != null)
				{
					editButton.Image = null;
					deleteButton.Image = null;
				}
				View.AddSubview (editButton);
				View.AddSubview(deleteButton);
			}
				
			View.Identifier = tableColumn.Title;

			// The handlers capture this row's refData and citData; the create-citation button is
			// attached only on reference rows, so refData is set whenever its handler runs.
			createCitationButton.Activated += (object sender, EventArgs e) => {
				PlatformExtensions.App.Context.MainWindowController.ShowCreateCitation (refData.Reference, null);
			};

			editButton.Activated += (object sender, EventArgs e) => {			
				if (refData != null)
				{
					PlatformExtensions.App.Context.MainWindowController.ShowRefData(_isDoc, null, refData.Reference);
				}
				if (citData != null)
				{
					// A citation carries only its reference's local ID, so the reference is loaded
					// first and the citation editor opens with both.
					Reference r = new ReferenceService(PlatformExtensions.App.Context).GetReference(citData.Citation.LocalReferenceID);
					PlatformExtensions.App.Context.MainWindowController.ShowCreateCitation(r, citData.Citation);
				}
			};

			deleteButton.Activated += (object sender, EventArgs e) => {
				if (refData != null)
				{
					PlatformExtensions.App.Context.MainWindowController.RemoveReferencePrompt(refData.Reference, _paper);
				}
				if (citData != null)
				{
					PlatformExtensions.App.Context.MainWindowController.RemoveCitationFromPaper(citData.Citation, _paper);
				}
			};

			if (View.TextField != null)
			{
				// The tag records the row index at the moment the cell was built.
				View.TextField.Tag = outlineView.RowForItem(item);
			}

			if (refData != null)
			{
				switch (tableColumn.Title) 
				{
				case "Reference":						
					// For example, a reference "Smith 2010" with 3 citations shows "Smith 2010
					// (3)" with a grey count and stores "Smith 2010PERRLABREAK3" as its
					// placeholder.
					NSAttributedString attStr = SetFont(refData.Reference.Value, MiscDelegate.TextDisplay.Black, refData.Reference.Citations.Count.ToString());
					View.TextField.AttributedStringValue = attStr;
					View.TextField.AllowsEditingTextAttributes = true;
					View.TextField.PlaceholderString = string.Format("{0}" + "PERRLABREAK" + "{1}", refData.Reference.Value, refData.Reference.Citations.Count.ToString());								
					break;
				}
			}
			else 
			{
				switch (tableColumn.Title) 
				{
				case "Reference":						
					// Citation placeholders hold the plain value with no marker, so splitting them
					// later yields one piece and no count.
					View.TextField.AttributedStringValue = SetFont(citData.Citation.Value, MiscDelegate.TextDisplay.Black);
					View.TextField.PlaceholderString = citData.Citation.Value;														
					break;
				}
			}


			if (citData != null)
			{
				// Passing false returns the row view only if it already exists. The count check
				// adds the mouse enter and exit tracking area once per row view, even when GetView
				// runs again for that row; the row view owns the area and gets its events.
				NSTableRowView cellView = outlineView.GetRowView (outlineView.RowForItem (item), false);
				if (cellView != null && cellView.TrackingAreas().Count() == 0)
				{
					var trackingArea = new NSTrackingArea (new CGRect (0, 0, cellView.Frame.Width, cellView.Frame.Height), NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways, cellView, null);
					cellView.AddTrackingArea (trackingArea); 
				}			
			}
			return View;		
		}

		/// <summary>
		/// When the selection is cleared, every loaded row's label and buttons go back to the black
		/// style; column 0 is read as the label and column 1 as the buttons.
		/// </summary>
		public override void SelectionIsChanging (NSNotification notification)
		{			
			var table = notification.Object as NSOutlineView;
			if (table != null)
			{
				if (table.SelectedRow == -1)
				{
					string placeholderString = null;
					string placeholderStringForCount = null;
					string[] breakStr = new string[] {"PERRLABREAK"};
					NSTableCellView cellView = new NSTableCellView(); 
					for (int tMapping = 0; tMapping < table.RowCount; tMapping++)
					{
						placeholderString = null;
						placeholderStringForCount = null;
						// With false, GetView returns only views that already exist, so rows not
						// currently loaded are skipped.
						cellView = table.GetView(0, tMapping, false) as NSTableCellView;
						if (cellView != null)
						{
							// "Smith 2010PERRLABREAK3" splits into "Smith 2010" and "3"; a
							// citation value without the marker yields one piece, so first equals
							// last and the count becomes null.
							string[] split = cellView.TextField.PlaceholderString.Split(breakStr, StringSplitOptions.None);
							placeholderString = split[0];  
							placeholderStringForCount = split.Last();		
							if (placeholderStringForCount == placeholderString)
							{
								placeholderStringForCount = null;
							}           
							cellView.TextField.AttributedStringValue = SetFont(placeholderString, MiscDelegate.TextDisplay.Black, placeholderStringForCount);            
							NSView cellViewButtonHolder = table.GetView(1, tMapping, false);	
							SetButtonImage(cellViewButtonHolder, MiscDelegate.TextDisplay.Black);
						}
					}
				}
			}
		}

		/// <summary>
		/// Refuses the selection when no row was clicked (ClickedRow is -1). Otherwise every loaded
		/// row is repainted black, and then the clicked row is repainted white, leaving a single
		/// row in the white style.
		/// </summary>
		public override bool ShouldSelectItem (NSOutlineView outlineView, NSObject item)
		{		
			if (outlineView.ClickedRow == -1)
			{
				return false;
			}

			string placeholderString = null;
			string placeholderStringForCount = null;
			string[] breakStr = new string[] {"PERRLABREAK"};
			NSTableCellView cellView = new NSTableCellView();
			for (int tMapping = 0; tMapping < outlineView.RowCount; tMapping++)
			{
				placeholderString = null;
				placeholderStringForCount = null;
				cellView = outlineView.GetView(0, tMapping, false) as NSTableCellView;
				if (cellView != null) 
				{
					string[] split = cellView.TextField.PlaceholderString.Split(breakStr, StringSplitOptions.None);
					placeholderString = split[0];  
					placeholderStringForCount = split.Last();
					if (placeholderStringForCount == placeholderString)
					{
						placeholderStringForCount = null;
					}
					cellView.TextField.AttributedStringValue = SetFont(placeholderString, MiscDelegate.TextDisplay.Black, placeholderStringForCount);
					NSView cellViewButtonHolder = outlineView.GetView(1, tMapping, false);	
					SetButtonImage(cellViewButtonHolder, MiscDelegate.TextDisplay.Black);
				}
			}

			// Rebuilds the clicked row's label from its stored placeholder, with the same split,
			// in the white style.
			cellView = outlineView.GetView(0, outlineView.ClickedRow, false) as NSTableCellView;
			if (cellView != null)
			{
				string[] split = cellView.TextField.PlaceholderString.Split(breakStr, StringSplitOptions.None);
				placeholderString = split[0];  
				placeholderStringForCount = split.Last();
				if (placeholderStringForCount == placeholderString)
				{
					placeholderStringForCount = null;
				}
				cellView.TextField.AttributedStringValue = SetFont(placeholderString, MiscDelegate.TextDisplay.White, placeholderStringForCount);
			}
			NSView cellViewButton = outlineView.GetView(1, outlineView.ClickedRow, false);	
			SetButtonImage(cellViewButton, MiscDelegate.TextDisplay.White);
			return true;
		}

		/// <summary>
		/// Uses the same thresholds as GetView, 50 characters for references and 43 for citations,
		/// so a row's height matches its cell frames; shorter rows keep the outline's default
		/// height.
		/// </summary>
		public override nfloat GetRowHeight (NSOutlineView outlineView, NSObject item)
		{
			ReferenceOutlineViewModel refData = item as ReferenceOutlineViewModel;
			CitationOutlineViewModel citData = item as CitationOutlineViewModel;
			if (refData != null)
			{
				if (refData.Reference.ValueWithoutFormatting.Length > 50)
				{
					return (outlineView.RowHeight * GetHeight(refData, null));
				}
			}
			else
			{
				if (citData.Citation.Value.Length > 43)
				{
					return (outlineView.RowHeight * GetHeight(null, citData));
				}
			}
			return outlineView.RowHeight;

		}

		/// <summary>
		/// Tells row types apart by their button count, 3 for references and 2 for citations. Index
		/// i follows the order in which GetView added the buttons. A continue inside the switches
		/// moves on to the next button in the for loop.
		/// </summary>
		private void SetButtonImage (NSView myView, MiscDelegate.TextDisplay textDisplay)
		{		
			if (myView.Subviews.Count() == 3) // reference
			{				
				for (int i = 0; i < (myView.Subviews.Count()); i++)
				{
					NSButton myButton = myView.Subviews[i] as NSButton;			
					if (myButton != null)
					{
						switch (textDisplay)
						{
						case MiscDelegate.TextDisplay.Black:
							switch (i)
							{
							case 0:
								myButton.Image = NSImage.ImageNamed ("citation_create.png");
								myButton.Image.Size = new CGSize (16f, 16f);
								continue;
							case 1:
								myButton.Image = NSImage.ImageNamed ("edit.png");
								myButton.Image.Size = new CGSize (16f, 16f);
								continue;
							case 2:
								myButton.Image = NSImage.ImageNamed ("delete.png");
								myButton.Image.Size = new CGSize (16f, 16f);
								continue;
							}
							continue;
						case MiscDelegate.TextDisplay.White:
							switch (i)
							{
							case 0:
								myButton.Image = NSImage.ImageNamed ("citation_create_white.png");
								myButton.Image.Size = new CGSize (16f, 16f);
								continue;
							case 1:
								myButton.Image = NSImage.ImageNamed ("edit_white.png");
								myButton.Image.Size = new CGSize (16f, 16f);
								continue;
							case 2:
								myButton.Image = NSImage.ImageNamed ("delete_white.png");
								myButton.Image.Size = new CGSize (16f, 16f);
								continue;
							}
							continue;
						}
					}	
				}
			}
			else if (myView.Subviews.Count() == 2) // citation
			{
				for (int i = 0; i < (myView.Subviews.Count()); i++)
				{
					NSButton myButton = myView.Subviews[i] as NSButton;			
					if (myButton != null)
					{
						switch (textDisplay)
						{
						case MiscDelegate.TextDisplay.Black:
							switch (i)
							{
							case 0:
								// Citation buttons lost their images in GetView, so this check
								// leaves them blank in both styles.
								if (myButton.Image != null)
								{
									myButton.Image = NSImage.ImageNamed ("edit.png");
									myButton.Image.Size = new CGSize (16f, 16f);
								}
								continue;
							case 1:
								if (myButton.Image != null)
								{
									myButton.Image = NSImage.ImageNamed ("delete.png");
									myButton.Image.Size = new CGSize (16f, 16f);
								}
								continue;
							}
							continue;
						case MiscDelegate.TextDisplay.White:
							switch (i)
							{
							case 0:
								if (myButton.Image != null)
								{
									myButton.Image = NSImage.ImageNamed ("edit_white.png");
									myButton.Image.Size = new CGSize (16f, 16f);
								}
								continue;
							case 1:
								if (myButton.Image != null)
								{
									myButton.Image = NSImage.ImageNamed ("delete_white.png");
									myButton.Image.Size = new CGSize (16f, 16f);
								}
								continue;
							}
							continue;
						}
					}	
				}
			}
		}

		/// <summary>
		/// Returns a line count: integer division plus one. A reference with 120 unformatted
		/// characters gives 120/50 = 2, plus 1 = 3; a citation of 90 characters gives 90/43 = 2,
		/// plus 1 = 3; text at or under the threshold keeps 1.
		/// </summary>
		private nfloat GetHeight(ReferenceOutlineViewModel r, CitationOutlineViewModel c)
		{
			nfloat iHeight = 1;
			if (r != null)
			{
				if (r.Reference.ValueWithoutFormatting.Length > 50)
				{
					iHeight =  (r.Reference.ValueWithoutFormatting.Length / 50) + 1;
				}
			}
			else
			{
				if (c.Citation.Value.Length > 43)
				{
					iHeight =  (c.Citation.Value.Length / 43) + 1;
				}
			}
			return iHeight;
		}

		/// <summary>
		/// A count of "3" is appended as " (3)", and null appends nothing. Black draws the value in
		/// 14px Times with the count grey in a separate anchor; White draws value and count
		/// together in white, followed by a break tag. Any other display value returns the plain,
		/// unstyled string.
		/// </summary>
		NSAttributedString SetFont(string s, MiscDelegate.TextDisplay textDisplay, string count = null)
		{
			if (count == null) 
			{
				count = string.Empty;
			} 
			else 
			{
				count = " (" + count + ")";
			}

			NSMutableAttributedString attributedStr = new NSMutableAttributedString(s);
			switch (textDisplay)
			{
			case MiscDelegate.TextDisplay.Black:					
				attributedStr = PlatformExtensions.GetAttributedStringFromHtml("<a style=\"font-size:14px;font-family:Times New Roman,Times,serif\">" + s 
					+ "</a>" + "<a style=\"font-size:14px;font-family:Times New Roman,Times,serif;color:rgb(155,155,155)\">" + count + "</a>") as NSMutableAttributedString;
				break;
			case MiscDelegate.TextDisplay.White:
				attributedStr = PlatformExtensions.GetAttributedStringFromHtml(string.Format("{0}{1}", "<a style=\"font-size:14px;font-family:Times New Roman,Times,serif;color:rgb(255,255,255)\">" + s + count + "</a>", "</br>")) as NSMutableAttributedString;				
				break;
			}
			return attributedStr;
		}
	}
}
