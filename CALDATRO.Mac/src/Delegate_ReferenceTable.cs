using System;
using CoreGraphics;

using Foundation;
using AppKit;

using CALDATRO.Model;

namespace CALDATRO.Mac
{
    /// <summary>
    /// Table delegate for the references list. It builds the text cells and sizes each row by
    /// reference length. It also paints the selected row's text white and repaints the previously
    /// selected row black.
    /// </summary>
    public class Delegate_ReferenceTable : NSTableViewDelegate
    {
        private const string CellIdentifier = "ReferenceCell";
		/// <summary>
		/// Holds the last row passed to ShouldSelectRow and stays null until the first selection.
		/// It tells the next selection which row to repaint black.
		/// </summary>
		private nint? _selectedRow;
        private tblReferenceDataSource _dataSource;
        private MyReferencesViewController _controller;

        public Delegate_ReferenceTable(MyReferencesViewController controller, tblReferenceDataSource datasource)
        {
			_dataSource = datasource;
            _controller = controller;
        }

        //CREATE THE CELL VIEW
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// This pattern allows you reuse existing views when they are no-longer in use.
			// If the returned view is null, you instance up a new view
			// If a non-null view is returned, you modify it enough to reflect the new data

			// Get a new view with default Identifier
			NSTextField view = (NSTextField)tableView.MakeView(CellIdentifier, this);
			if (view == null)
			{
                //If view was null, make a text field
                view = new NSTextField();

                //Define dimensions of text field
                view = new NSTextField(new CGRect(7, 0, 500, 36));

                //Set background of the text field (cell)
                view.Identifier = CellIdentifier;
				view.BackgroundColor = NSColor.Clear;

                //Define the field appearance
				view.Bordered = false;
				view.Selectable = false;
				view.Editable = false;

                //What to do when text overlaps
				view.LineBreakMode = NSLineBreakMode.ByWordWrapping;

                //What to do if text expands
				view.AutoresizingMask = NSViewResizingMask.WidthSizable;

                //Set the tag to the row number so that we know which record it is
                view.Tag = row;
			}

			// Setup view based on the column selected
			switch (tableColumn.Title)
			{
				// Only the "Name" column gets text, and the match is on the column title, so the
				// title must equal the designer's column title. A cell for any other column is
				// returned without text.
				case "Name":
                    //For a name column, define the attributed text which allows the formatting of font inside the string
					view.AttributedStringValue = fancyString ((int)row, MiscDelegate.TextDisplay.Black);
					view.Tag = (int)row;
					view.AllowsEditingTextAttributes = true; //Needed for the fancy string
					break;
			}

			return view;
		}

		public override bool ShouldSelectRow (NSTableView tableView, nint row)
		{
            
            //If a row was prev selected use the row number to grab a cell then reset it to black text
			NSTextField cell = new NSTextField();

            if (_selectedRow.HasValue)
            {
                // Passing false means no view is made for a row that is not on screen. A null
                // result is skipped, and that row is drawn afresh by GetViewForItem when it
                // reappears.
                cell = tableView.GetView(1, (nint)_selectedRow, false) as NSTextField; //VIEW 1 comes from the column order
                if (cell != null)
                {
                    cell.AttributedStringValue = fancyString((int)_selectedRow, MiscDelegate.TextDisplay.Black);
                }
            }

            //Set the selected row value to the current row and set the selected text to white.
            _selectedRow = row;
            cell = tableView.GetView(1, row, false) as NSTextField; //VIEW 1 comes from the column order
			if (cell != null)
			{
                cell.AttributedStringValue = fancyString((int)row, MiscDelegate.TextDisplay.White);
                cell.Tag = (int)row;
			}

            //Set the show records according to selection
            _controller.RowSelected(tableView, _dataSource.References, (int)row);
            return true;

		}

        /// <summary>
        /// Row height is the table's base height plus one band per full 75 characters of
        /// unformatted text. A null entry or a short reference keeps the base height.
        /// </summary>
        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            Reference reference = _dataSource.References[(int)row];
            nfloat height = tableView.RowHeight;
            if (reference != null && reference.ValueWithoutFormatting.Length > 75)
            {
                height = tableView.RowHeight + GetHeight(reference);
            }

            return height;
        }

        /// <summary>
        /// Repaints the text of every row that currently has a view in black, clearing the white
        /// selection colour. Rows without a live view are skipped.
        /// </summary>
        public void ResetFont(NSTableView tableView)
        {
            NSTextField cell = new NSTextField();
            for (int i = 0; i < (int)tableView.RowCount; i++)
            {
                cell = tableView.GetView(1, i, false) as NSTextField; //View 1 is the column number
                if (cell != null)
                {
                    cell.AttributedStringValue = fancyString(i, MiscDelegate.TextDisplay.Black);
                }
            }
        }

        private nfloat GetHeight(Reference r)
        {
            nfloat height = 0;
            if(r.ValueWithoutFormatting.Length > 75 && r.ValueWithoutFormatting.Length > 77)
            {
                // Integer division, 20 points per full 75 characters: 160 characters gives 160 /
                // 75 = 2, so 40 extra points. Lengths of 76 and 77 add nothing because of the
                // check above.
                height = ((r.ValueWithoutFormatting.Length / 75) * 20);
            }
            return height;
        }

        /// <summary>
        /// Builds the two-line cell text from HTML: the reference Value in 14px Times, then its
        /// ReferenceType in smaller grey Helvetica. The White variant paints both lines white for
        /// the selected row.
        /// </summary>
        private NSAttributedString fancyString(int row, MiscDelegate.TextDisplay textDisplay)
        {
			string col1 = _dataSource.References [row].Value;
			string col2 = _dataSource.References [row].ReferenceType;
            NSMutableAttributedString text = new NSMutableAttributedString();


            switch (textDisplay)
            {
                case MiscDelegate.TextDisplay.Black:
                    text = PlatformExtensions.GetAttributedStringFromHtml($"{"</br><a style=\"font-size:14px;font-family:Times New Roman,Times,serif\">" + col1 + "</a>"}{"</br>"}{"<a style=\"font-size:11px;font-family:HelveticaNeue-Light, Helvetica Neue Light, Helvetica Neue, Helvetica, Arial, Lucida Grande, sans-serif;color:rgb(155,155,155)\">" + col2 + "</a>"}") as NSMutableAttributedString;
                    break;
                case MiscDelegate.TextDisplay.White:
                    text = PlatformExtensions.GetAttributedStringFromHtml($"{"</br><a style=\"font-size:14px;font-family:Times New Roman,Times,serif;color:rgb(255,255,255)\">" + col1 + "</a>"}{"</br>"}{"<a style=\"font-size:11px;font-family:HelveticaNeue-Light, Helvetica Neue Light, Helvetica Neue, Helvetica, Arial, Lucida Grande, sans-serif;color:rgb(255,255,255)\">" + col2 + "</a>"}") as NSMutableAttributedString;
                    break;
            }
            // The `as` cast yields null if the parsed HTML is not mutable. Any TextDisplay other
            // than Black or White returns the empty string made above.
            return text;
        }
    }
}
