/*
 * Supplies the cells, row heights and selection highlighting for a table over
 * DataSource.References, where each row shows the reference text and its type beside a checkbox. A
 * checkbox is ticked and locked when the reference is already in _paperRefs, and ticked but
 * changeable when it is in _selectedRefs. Toggling a checkbox calls the controller's
 * AddReferenceToList or RemoveReferenceFromList. GetRowHeight and GetViewForItem both add
 * GetHeight for text over 55 characters, so the text field is as tall as its row. ShouldSelectRow
 * remembers the highlighted row, so it can turn that row's white text back to black when another
 * row is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using AppKit;
using CALDATRO;
using ObjCRuntime;

namespace CALDATRO.Mac
{
    public class ReferenceLibraryTableDelegate : NSTableViewDelegate
    {

        /// <summary>
        /// References already attached to the paper; matching rows get a ticked, disabled checkbox.
        /// </summary>
        private List<Reference> _paperRefs;
        /// <summary>
        /// References picked so far in this session; matching rows get a ticked checkbox that can
        /// still be changed.
        /// </summary>
        private List<Reference> _selectedRefs;

        private const string CellIdentifier = "ReferenceCell";

        private tblReferenceDataSource DataSource;
        private AddReferenceFromLibraryViewController Controller;
        /// <summary>
        /// Row whose text is currently drawn white; it is null until the first selection.
        /// </summary>
        private nint? _selectedRow;
        public ReferenceLibraryTableDelegate(AddReferenceFromLibraryViewController controller, tblReferenceDataSource datasource, List<Reference> paperRefs, List<Reference> selectedRefs)
        {
            DataSource = datasource;
            Controller = controller;
            _paperRefs = paperRefs;
            _selectedRefs = selectedRefs;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {

            // The row index is taken as a direct index into DataSource.References, so the table's
            // row count must match that list.
            var myReference = DataSource.References[(int)row];

            bool linked = false;
            bool selected = false;
            // This repeats the height rule from GetRowHeight so the text field's frame fills the
            // row; a change to one must be made in the other.
            nfloat h = tableView.RowHeight;
            if (myReference != null && myReference.ValueWithoutFormatting.Length > 55)
                h = tableView.RowHeight + GetHeight(myReference);

            // Matching is by LocalReferenceID, not by object identity, so a different Reference
            // instance with the same ID still counts as linked.
            if (_paperRefs.Any(x => x.LocalReferenceID == myReference.LocalReferenceID))
            {
                linked = true;
            }

            if (_selectedRefs.Any(x => x.LocalReferenceID == myReference.LocalReferenceID))
            {
                selected = true;
            }

            var view = (NSTableCellView)tableView.MakeView(tableColumn.Title, this);

            view = new NSTableCellView();
            view.Identifier = tableColumn.Title;
            switch (tableColumn.Title)
            {
                case "Reference":
                    // The text field is 350 wide and h tall, so long references wrap inside the
                    // extra height that GetRowHeight provides.
                    view.TextField = new NSTextField(new CGRect(0, 0, 350f, h));
                    view.TextField.LineBreakMode = NSLineBreakMode.ByWordWrapping;
                    view.TextField.BackgroundColor = NSColor.Clear;
                    view.TextField.Bordered = false;
                    view.TextField.Selectable = false;
                    view.TextField.Editable = false;
                    view.AddSubview(view.TextField);
                    break;
                case "Check":
                    // The vertical offset scales with row height, e.g. h = 50 gives y = 17 and h =
                    // 90 gives y = 30.6.
                    var button = new NSButton(new CGRect(0, 17f * (h / 50), 20, h));
                    button.SetButtonType(NSButtonType.Switch);
                    button.Title = string.Empty;
                    button.ImagePosition = NSCellImagePosition.ImageOnly;
                    // The row is stored on the button so the click handler can look up the
                    // reference in DataSource.References at click time.
                    button.Tag = row;
                    // A linked reference is shown ticked and disabled, so the user cannot detach
                    // it from this screen.
                    if (linked)
                    {
                        button.State = NSCellStateValue.On;
                        button.Enabled = false;
                    }
                    if (selected)
                        button.State = NSCellStateValue.On;
                    // State has already flipped when Activated fires, so On means the user just
                    // ticked the box and Off means they cleared it.
                    button.Activated += (sender, e) =>
                    {
                        if (button.State == NSCellStateValue.On)
                            Controller.AddReferenceToList(DataSource.References[(int)button.Tag]);
                        else
                            Controller.RemoveReferenceFromList(DataSource.References[(int)button.Tag]);
                    };
                    view.AddSubview(button);
                    break;
            }

            switch (tableColumn.Title)
            {
                case "Reference":
                    var title = DataSource.References[(int)row].Value;
                    var type = DataSource.References[(int)row].ReferenceType;
                    // An empty type is shown as "Not Found" so the second line of the cell is
                    // never blank.
                    if (type.Length == 0)
                        type = "Not Found";
                    // Title and type are joined as HTML and converted to an attributed string: the
                    // title in 14px serif, then a line break, then the type in 11px sans-serif.
                    var s = PlatformExtensions.GetAttributedStringFromHtml(string.Format("{0}{1}{2}", "<a style=\"font-size:14px;font-family:Times New Roman,Times,serif;\">" + title + "</a>", "</br>", "<a style=\"font-size:11px;font-family:HelveticaNeue-Light, Helvetica Neue Light, Helvetica Neue, Helvetica, Arial, Lucida Grande, sans-serif;\">" + type)) as NSMutableAttributedString;
                    view.TextField.AttributedStringValue = s;
                    view.TextField.Tag = row;
                    view.TextField.AllowsEditingTextAttributes = true;
                    break;
                case "Check":
                    // Each button in the cell is reset to Off and enabled, then linked and
                    // selected are applied, so a linked row ends ticked and locked and a selected
                    // row ends ticked.
                    foreach (var v in view.Subviews)
                    {
                        var button1 = v as NSButton;
                        if (button1 != null)
                        {
                            button1.State = NSCellStateValue.Off;
                            button1.Enabled = true;
                            button1.Tag = row;
                            if (linked)
                            {
                                button1.State = NSCellStateValue.On;
                                button1.Enabled = false;
                            }
                            if (selected)
                                button1.State = NSCellStateValue.On;
                        }
                    }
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
                // Column index 1 is the column whose text is restyled; GetView returns null for
                // rows that are not on screen, and those are skipped.
                view = tableView.GetView(1, _selectedRow.Value, false) as NSTableCellView;
                if (view != null)
                    view.TextField.AttributedStringValue = fancyString((int)_selectedRow.Value, MiscDelegate.TextDisplay.Black);
            }

            _selectedRow = row;

            view = tableView.GetView(1, row, false) as NSTableCellView;
            if (view != null)
            {
                view.TextField.AttributedStringValue = fancyString((int)row, MiscDelegate.TextDisplay.White);
                view.TextField.Tag = row;
            }

            return true;
        }

        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            var r = DataSource.References[(int)row];
            // Text longer than 55 characters gets the base row height plus GetHeight; shorter or
            // null entries keep the table's default height.
            if (r != null && r.ValueWithoutFormatting.Length > 55)
                return tableView.RowHeight + GetHeight(r);
            else
                return tableView.RowHeight;
            
        }

        private nfloat GetHeight(Reference r)
        {
            nfloat height = 0;
            // Integer division makes the height step in 20-point bands, e.g. 120 characters gives
            // 120 / 55 = 2, so 40 extra points. Lengths of 56 and 57 give 0.
            if (r.ValueWithoutFormatting.Length > 55 && r.ValueWithoutFormatting.Length > 57)
                height = r.ValueWithoutFormatting.Length / 55 * 20;
            return height;
        }

        /// <summary>
        /// Builds the two-line cell text in one of two styles: Black keeps the default title colour
        /// with a grey type line, and White makes both lines white for the highlighted row.
        /// </summary>
        private NSAttributedString fancyString(int row, MiscDelegate.TextDisplay textDisplay)
        {
            var title = DataSource.References[row].Value;
            var type = DataSource.References[row].ReferenceType;
            NSMutableAttributedString s = new NSMutableAttributedString();
            switch (textDisplay)
            {
                case MiscDelegate.TextDisplay.Black:
                    s = PlatformExtensions.GetAttributedStringFromHtml(string.Format("{0}{1}{2}", "<a style=\"font-size:14px;font-family:Times New Roman,Times,serif\">" + title + "</a>", "</br>", "<a style=\"font-size:11px;font-family:HelveticaNeue-Light, Helvetica Neue Light, Helvetica Neue, Helvetica, Arial, Lucida Grande, sans-serif;color:rgb(155,155,155)\">" + type + "</a>")) as NSMutableAttributedString;
                    break;
                case MiscDelegate.TextDisplay.White:
                    s = PlatformExtensions.GetAttributedStringFromHtml(string.Format("{0}{1}{2}", "<a style=\"font-size:14px;font-family:Times New Roman,Times,serif;color:rgb(255,255,255)\">" + title + "</a>", "</br>", "<a style=\"font-size:11px;font-family:HelveticaNeue-Light, Helvetica Neue Light, Helvetica Neue, Helvetica, Arial, Lucida Grande, sans-serif;color:rgb(255,255,255)\">" + type + "</a>")) as NSMutableAttributedString;
                    break;

            }
            // If textDisplay is neither Black nor White, the empty attributed string created above
            // is returned.
            return s;
        }


    }

}
