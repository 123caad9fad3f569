/*
 * Supplies the cells, row heights and selection highlighting for a one-column table over
 * DataSource.References, where each cell shows a reference's text over its type. Cells are reused
 * through MakeView when one is returned, and only the "Name" column gets content. ShouldSelectRow
 * keeps _selectedRow so the previously highlighted row's text can go from white back to black when
 * another row is chosen. Rows whose text is longer than 75 characters are made taller in steps of
 * 20 points.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using CALDATRO;
using ObjCRuntime;

namespace CALDATRO.Mac
{
    public class ReferenceTableDelegate : NSTableViewDelegate
    {

        private const string CellIdentifier = "ReferenceCell";

        /// <summary>
        /// Row whose text is currently drawn white; it is null until the first selection.
        /// </summary>
        private nint? _selectedRow;

        private tblReferenceDataSource DataSource;
        private MyReferencesViewController Controller;

        public ReferenceTableDelegate(MyReferencesViewController controller, tblReferenceDataSource datasource)
        {
            DataSource = datasource;
            Controller = controller;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {

            // A cell is reused when MakeView returns one for CellIdentifier; otherwise a new one
            // is built below.
            var view = (NSTableCellView)tableView.MakeView(CellIdentifier, this);

            if (view == null)
            {
                view = new NSTableCellView();

                // The text field starts 7 points in and, with WidthSizable set on it and on the
                // cell, stretches with the column.
                view.TextField = new NSTextField(new CGRect(7f, 0, 500f, 36f));
                view.TextField.Identifier = CellIdentifier;
                view.TextField.BackgroundColor = NSColor.Clear;
                view.TextField.Bordered = false;
                view.TextField.Selectable = false;
                view.TextField.Editable = false;
                view.TextField.LineBreakMode = NSLineBreakMode.ByWordWrapping;
                view.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;

                view.TextField.Tag = row;

                view.AutoresizingMask = NSViewResizingMask.WidthSizable;

                view.AddSubview(view.TextField);
            }

            // Only the "Name" column gets text; any other column returns the cell with whatever it
            // already holds.
            var columnTitle = tableColumn.Title;
            switch (columnTitle)
            {
                case "Name":
                    view.TextField.AttributedStringValue = fancyString((int)row, MiscDelegate.TextDisplay.Black);
                    view.TextField.Tag = row;
                    view.TextField.AllowsEditingTextAttributes = true;
                    break;
            }

            return view;

        }

        /// <summary>
        /// The previously highlighted row is redrawn black and the new row white, and true is
        /// returned, so any row can be selected.
        /// </summary>
        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            var view = new NSTableCellView();
            if (_selectedRow.HasValue)
            {
                // Column index 0 is restyled; GetView returns null for rows that are not on
                // screen, so those rows are skipped.
                view = tableView.GetView(0, _selectedRow.Value, false) as NSTableCellView;
                if (view != null && view.TextField != null)
                    view.TextField.AttributedStringValue = fancyString((int)_selectedRow.Value, MiscDelegate.TextDisplay.Black);

            }

            _selectedRow = row;

            view = tableView.GetView(0, row, false) as NSTableCellView;
            if (view != null && view.TextField != null)
            {
                view.TextField.AttributedStringValue = fancyString((int)row, MiscDelegate.TextDisplay.White);
                view.TextField.Tag = row;
            }

            return true;
        }

        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            var r = DataSource.References[(int)row];
            nfloat h = tableView.RowHeight;
            // Text longer than 75 characters gets the base row height plus GetHeight; shorter or
            // null entries keep the default height.
            if (r != null && r.ValueWithoutFormatting.Length > 75)
                h = tableView.RowHeight + GetHeight(r);
            return h;
        }

        private nfloat GetHeight(Reference r)
        {
            nfloat height = 0;
            // Integer division gives 20-point steps, e.g. 160 characters gives 160 / 75 = 2, so 40
            // extra points. Lengths of 76 and 77 give 0.
            if (r.ValueWithoutFormatting.Length > 75 && r.ValueWithoutFormatting.Length > 77)
                height = r.ValueWithoutFormatting.Length / 75 * 20;
            return height;
        }

        /// <summary>
        /// Builds the title and type text in one of two styles: Black keeps the default title
        /// colour with a grey type line, and White makes both lines white for the highlighted row.
        /// </summary>
        private NSAttributedString fancyString(int row, MiscDelegate.TextDisplay textDisplay)
        {
            var title = DataSource.References[row].Value;
            var type = DataSource.References[row].ReferenceType;
            NSMutableAttributedString s = new NSMutableAttributedString();
            switch (textDisplay)
            {
                case MiscDelegate.TextDisplay.Black:
                    // The leading break puts an empty line above the title in both styles, which
                    // pushes the text down inside the 36-point field.
                    s = PlatformExtensions.GetAttributedStringFromHtml(string.Format("{0}{1}{2}", "</br><a style=\"font-size:14px;font-family:Times New Roman,Times,serif\">" + title + "</a>", "</br>", "<a style=\"font-size:11px;font-family:HelveticaNeue-Light, Helvetica Neue Light, Helvetica Neue, Helvetica, Arial, Lucida Grande, sans-serif;color:rgb(155,155,155)\">" + type + "</a>" )) as NSMutableAttributedString;
                    break;
                case MiscDelegate.TextDisplay.White:
                    s = PlatformExtensions.GetAttributedStringFromHtml(string.Format("{0}{1}{2}", "</br><a style=\"font-size:14px;font-family:Times New Roman,Times,serif;color:rgb(255,255,255)\">" + title + "</a>", "</br>", "<a style=\"font-size:11px;font-family:HelveticaNeue-Light, Helvetica Neue Light, Helvetica Neue, Helvetica, Arial, Lucida Grande, sans-serif;color:rgb(255,255,255)\">" + type + "</a>")) as NSMutableAttributedString;
                    break;

            }
            // If textDisplay is neither Black nor White, the empty attributed string created above
            // is returned.
            return s;
        }

    }

}
