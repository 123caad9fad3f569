using System;
using CoreGraphics;

using Foundation;
using AppKit;


using CALDATRO.Model;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
    /// <summary>
    /// Delegate for the paper table in the reference detail pane. It shows each paper's DisplayName
    /// as an underlined line, and selecting a row opens that paper.
    /// </summary>
    public class ReferenceDetailPaperDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "ReferenceCell";
		private nint? _selectedRow;
        private tblPaperDataSource DataSource;

        public ReferenceDetailPaperDelegate(tblPaperDataSource datasource)
        {
			DataSource = datasource;
        }

		//CREATE THE CELL VIEW
		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// This pattern allows you reuse existing views when they are no-longer in use.
			// If the returned view is null, you instance up a new view
			// If a non-null view is returned, you modify it enough to reflect the new data

			// Get a new view with default Identifier
			NSTextField view = (NSTextField)tableView.MakeView(CellIdentifier, this);
			if (view == null)
			{
				view = new NSTextField(new CGRect(0, 0, 237, 32));
				view.Identifier = CellIdentifier;
				view.BackgroundColor = NSColor.Clear;
				view.Bordered = false;
				view.Selectable = false;
				view.Editable = false;
				view.LineBreakMode = NSLineBreakMode.ByWordWrapping;
				view.AutoresizingMask = NSViewResizingMask.WidthSizable;
				view.Tag = row;
			}

			// Setup view based on the column selected
			switch (tableColumn.Title)
			{
				// Only the "Paper" column is filled, matched on the column title.
				case "Paper":
					view.AttributedStringValue = fancyString ((int)row, MiscDelegate.TextDisplay.Black);
					view.Tag = (int)row;
					view.AllowsEditingTextAttributes = true;
					break;
			}

			return view;
		}

		/// <summary>
		/// Selection is always allowed and opens the paper through the main window controller.
		/// </summary>
		public override bool ShouldSelectRow (NSTableView tableView, nint row)
		{
			var rowItem = DataSource.Papers[(int)row];
			PlatformExtensions.App.Context.MainWindowController.ShowPapers(rowItem);
			return true;
		}

		public override nfloat GetRowHeight (NSTableView tableView, nint row)
		{
			Paper paper = DataSource.Papers[(int)row];
            // Papers with a DisplayName longer than 38 characters grow by 16 points per full 38
            // characters. For example, 80 characters gives 80 / 38 = 2, so 32 extra points. A null
            // entry keeps the base height.
            if (paper != null && paper.DisplayName.Length > 38)
            {
				return tableView.RowHeight + GetHeight(paper);
            }
            else
            {
                return tableView.RowHeight;
            }
		}

        private nfloat GetHeight(Paper p)
        {
            nfloat height = 0;
            if (p.DisplayName.Length > 38 && p.DisplayName.Length > 38)
            {
                height = ((p.DisplayName.Length / 38) * 16);
            }
            return height;
        }

		//DEFINE TEXT IN TABLE
		private NSAttributedString fancyString (int row, MiscDelegate.TextDisplay textDisplay)
		{
			string value = DataSource.Papers [row].DisplayName;
            NSMutableAttributedString text = new NSMutableAttributedString();
			//HTML used to set font of row sources
			switch (textDisplay)
			{
				case MiscDelegate.TextDisplay.Black:
					text = PlatformExtensions.GetAttributedStringFromHtml("<u><a style=\"font-size:12px;font-family:Times New Roman,Times,serif\">" + value + "</a></u>") as NSMutableAttributedString;
					break;
				case MiscDelegate.TextDisplay.White:
					//HTML used to set font of row sources
                    text = PlatformExtensions.GetAttributedStringFromHtml("<u><a style=\"font-size:12px;font-family:Times New Roman,Times,serif;color:rgb(255,255,255)\">" + value + "</a></u>") as NSMutableAttributedString;
					break;
			}

			return text;


		}
    }
}
