/*
 * Supplies the table and outline delegates that build the cells of the papers list and the
 * reference type picker. Delegate_PaperTable builds a fresh cell for each row from its data
 * source's Papers list: a two-line attributed title for the text column and an open button or a
 * missing-paper popup for the untitled column. Its selection handling repaints the previous row's
 * text black and the new row's white, then passes the row to MyPapersViewController.
 * Delegate_ReferenceType builds outline cells that are either plain title rows or taller button
 * rows holding a RefTypeDisplayViewController. It sends selections to whichever of its two
 * controller types it was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using CoreText;
using CoreGraphics;
using static CALDATRO.Model.Enums;

namespace CALDATRO.Mac
{
    #region My Active Papers
    /// <summary>
    /// Cells are chosen by column title. The last selected row is kept so that its text can be set
    /// back to black when another row is selected.
    /// </summary>
    public class Delegate_PaperTable : NSTableViewDelegate
    {
        #region Private Variables
        const string CellIdentifier = "PaperCell";
        /// <summary>
        /// Indexed directly by table row in every cell builder and in fancyString, so the table's
        /// row count has to match Papers.Count.
        /// </summary>
        private tblPaperDataSource _dataSource;
        private MyPapersViewController _controller;
        /// <summary>
        /// The row whose text was last painted white; it stays null until the first selection.
        /// </summary>
        private nint? _selectedRow;
        /// <summary>
        /// When true, every open button reads "Resume"; otherwise _openPapers decides this for each
        /// paper.
        /// </summary>
        private bool _forOpenPapers;
        private List<Paper> _openPapers;
        #endregion

        #region Constructors
        public Delegate_PaperTable(MyPapersViewController controller, tblPaperDataSource datasource, bool forOpenPapers = false, List<Paper> openPapers = null)
        {
            this._dataSource = datasource;
            this._controller = controller;
            this._forOpenPapers = forOpenPapers;
            this._openPapers = openPapers;
            // A null list becomes an empty one, so the later Any lookup by LocalPaperID needs no
            // null check.
            if (this._openPapers == null)
            {
                this._openPapers = new List<Paper>();
            }
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// A new cell is created on each call. The first switch builds the controls for the column:
        /// the "My Recent Papers" column gets a wrapping, read-only, borderless text field, the
        /// untitled column gets an action control, and any other column gets an empty cell. The
        /// second switch then fills in text and writes the row into the tags.
        /// </summary>
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            NSTableCellView view = (NSTableCellView)tableView.MakeView(tableColumn.Title, this);
            view = new NSTableCellView();
            // The paper is captured here, and both control handlers below close over it, so each
            // cell acts on the paper of the row it was built for.
            var paper = _dataSource.Papers[(int)row];
            view.Identifier = tableColumn.Title;
            switch (tableColumn.Title)
            {
                case "My Recent Papers":
                    view.TextField = new NSTextField(new CGRect(7, 0, 500, 36));
                    view.TextField.Identifier = CellIdentifier;
                    view.TextField.BackgroundColor = NSColor.Clear;
                    view.TextField.Bordered = false;
                    view.TextField.Selectable = false;
                    view.TextField.Editable = false;
                    view.TextField.LineBreakMode = NSLineBreakMode.ByWordWrapping;
                    view.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
                    view.AddSubview(view.TextField);
                    view.TextField.Tag = row;
                    break;
                // The action column has an empty title. Both controls are created here, but only
                // one is added to the cell, chosen by paper.FileExists further down.
                case "":
                    NSButton btnOpen = new NSButton(new CGRect(0, 9, 97, 27));
                    NSPopUpButton popOpenIssue = new NSPopUpButton(new CGRect(0, 0, 120, 27), true);

                    // In open-papers mode the button is always styled as the green "Resume". Which
                    // control is shown still depends on FileExists.
                    if (_forOpenPapers)
                    {
                        btnOpen.BezelStyle = NSBezelStyle.AccessoryBar;
                        btnOpen.Image = NSImage.ImageNamed("btnGreen");
                        btnOpen.ImagePosition = NSCellImagePosition.Right;
                        btnOpen.Bordered = false;
                        btnOpen.Cell.ImagePosition = NSCellImagePosition.Right;
                        btnOpen.Cell.BezelStyle = NSBezelStyle.AccessoryBar;
                        btnOpen.Cell.ImageScale = NSImageScale.AxesIndependently;
                        btnOpen.Cell.Image = NSImage.ImageNamed("btnGreen");
                        btnOpen.SetButtonType(NSButtonType.MomentaryPushIn);
                        btnOpen.Title = "Resume";
                    }
                    else if (paper.FileExists)
                    {
                        btnOpen.BezelStyle = NSBezelStyle.AccessoryBar;
                        btnOpen.ImagePosition = NSCellImagePosition.Right;
                        btnOpen.Bordered = false;
                        btnOpen.Cell.ImagePosition = NSCellImagePosition.Right;
                        btnOpen.Cell.BezelStyle = NSBezelStyle.AccessoryBar;
                        btnOpen.Cell.ImageScale = NSImageScale.AxesIndependently;
                        btnOpen.SetButtonType(NSButtonType.MomentaryPushIn);
                        // A paper whose LocalPaperID matches one in _openPapers gets the green
                        // "Resume" button. Any other paper gets the blue "Open in Word" button.
                        if (_openPapers.Any(x => x.LocalPaperID == paper.LocalPaperID))
                        {
                            btnOpen.Image = NSImage.ImageNamed("btnGreen");
                            btnOpen.Cell.Image = NSImage.ImageNamed("btnGreen");
                            btnOpen.Title = "Resume";
                        }
                        else
                        {
                            btnOpen.Image = NSImage.ImageNamed("btnBlue");
                            btnOpen.Cell.Image = NSImage.ImageNamed("btnBlue");
                            btnOpen.Title = "Open in Word";
                        }
                    }
                    else
                    {
                        // For a paper whose file is missing, the popup gets a red background and a
                        // centered white 14pt title, and its menu offers the recovery actions.
                        popOpenIssue.Bordered = false;
                        popOpenIssue.SetButtonType(NSButtonType.MomentaryPushIn);
                        string missingPaper = "Missing Paper";
                        var missingPaperString = new NSMutableAttributedString(missingPaper);
                        missingPaperString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(255, 255, 255), new NSRange(0, missingPaper.Length));
                        missingPaperString.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14f), new NSRange(0, missingPaper.Length));
                        NSMutableParagraphStyle pStyle = new NSMutableParagraphStyle();
                        pStyle.Alignment = NSTextAlignment.Center;
                        missingPaperString.AddAttribute(NSStringAttributeKey.ParagraphStyle, pStyle, new NSRange(0, missingPaper.Length));
                        var warningColor = NSColor.FromRgb(245, 23, 0);
                        popOpenIssue.SetNSViewBackgroundColor(warningColor);
                        popOpenIssue.AttributedTitle = missingPaperString;
                        NSMenu missingPaperMenu = new NSMenu();
                        NSMenuItem menuItem;
                        // The first item is hidden and left with the default tag of 0. It only
                        // serves as the popup's face once it is selected below.
                        menuItem = new NSMenuItem();
                        menuItem.Title = "Missing Paper";
                        menuItem.Enabled = true;
                        menuItem.Hidden = true;
                        missingPaperMenu.AddItem(menuItem);

                        menuItem = new NSMenuItem();
                        menuItem.Title = "Find My Paper";
                        menuItem.Enabled = true;
                        // The Activated handler reads tags 1 and 2 to decide between browsing for
                        // the file and removing the paper.
                        menuItem.Tag = 1;
                        missingPaperMenu.AddItem(menuItem);

                        menuItem = new NSMenuItem();
                        menuItem.Title = "Remove From CALDATRO";
                        menuItem.Enabled = true;
                        menuItem.Tag = 2;
                        missingPaperMenu.AddItem(menuItem);

                        popOpenIssue.Cell.Menu = missingPaperMenu;
                        // Items() is read after the menu is assigned, so items[0] to items[2] are
                        // the three menu items in the order they were added. The styled titles are
                        // applied to them next.
                        var items = popOpenIssue.Items();

                        string findMyPaper = "Find My Paper";
                        var findString = new NSMutableAttributedString(findMyPaper);
                        findString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(57, 57, 57), new NSRange(0, findMyPaper.Length));
                        findString.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14f), new NSRange(0, findMyPaper.Length));
                        NSMutableParagraphStyle findStyle = new NSMutableParagraphStyle();
                        findStyle.Alignment = NSTextAlignment.Left;
                        findString.AddAttribute(NSStringAttributeKey.ParagraphStyle, findStyle, new NSRange(0, findMyPaper.Length));
                        items[1].AttributedTitle = findString;

                        string removePaper = "Remove From CALDATRO";
                        var removeString = new NSMutableAttributedString(removePaper);
                        removeString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(57, 57, 57), new NSRange(0, removePaper.Length));
                        removeString.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14f), new NSRange(0, removePaper.Length));
                        removeString.AddAttribute(NSStringAttributeKey.ParagraphStyle, findStyle, new NSRange(0, removePaper.Length));
                        items[2].AttributedTitle = removeString;
                        items[0].AttributedTitle = missingPaperString;
                        // Selecting the hidden first item keeps "Missing Paper" as the visible
                        // popup title after the menu is built.
                        popOpenIssue.SelectItem(items[0]);
                    }
                    // The white 14pt styling covers the whole title. This step also runs when the
                    // popup is shown, and then the styled button is never added to the cell.
                    var btnOpenAttributedString = new NSMutableAttributedString(btnOpen.AttributedTitle);
                    btnOpenAttributedString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(255, 255, 255), new NSRange(0, btnOpen.Title.Length));
                    btnOpenAttributedString.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14f), new NSRange(0, btnOpen.Title.Length));
                    btnOpen.AttributedTitle = btnOpenAttributedString;
                    btnOpen.Tag = row;
                    // If the file exists, the paper opens through the main window controller.
                    // Otherwise the controller's BrowseDirectory is asked to locate it.
                    btnOpen.Activated += delegate (object sender, EventArgs e)
                    {
                        if (paper.FileExists)
                        {
                            OpenPaper(paper);
                        }
                        else
                        {
                            this._controller.BrowseDirectory(paper);
                        }
                    };

                    // Tag 1 ("Find My Paper") browses for the file. Any other selected tag,
                    // normally 2, opens the main window's delete prompt for the paper. A sender
                    // that isn't a popup only writes a debug log line.
                    popOpenIssue.Activated += delegate (object sender, EventArgs e)
                    {
                        var btn = sender as NSPopUpButton;
                        if (btn != null)
                        {
                            if (btn.SelectedItem.Tag == 1)
                            {
                                this._controller.BrowseDirectory(paper);
                            }
                            else
                            {
                                PlatformExtensions.App.Context.MainWindowController.DeletePaperPrompt(paper);
                            }
                        }
                        else
                        {
                            PlatformExtensions.App.Context.DebugLog.LogMessage($"ScreenView: Remove Missing Paper");
                        }
                    };

                    // Exactly one of the two controls becomes a subview. The one that isn't added
                    // is dropped along with its handler.
                    if (paper.FileExists)
                    {
                        view.AddSubview(btnOpen);
                    }
                    else
                    {
                        view.AddSubview(popOpenIssue);
                    }
                    break;
                default:
                    break;
            }

            // This second pass sets the text content and records the row index on the controls so
            // that they can be mapped back to their paper.
            switch (tableColumn.Title)
            {
                case "My Recent Papers":
                    view.TextField.AttributedStringValue = fancyString((int)row, MiscDelegate.TextDisplay.Black);
                    view.TextField.Tag = row;
                    break;
                case "":
                    // Every NSButton subview gets the row as its tag. NSPopUpButton derives from
                    // NSButton, so the popup is tagged as well.
                    foreach (var v in view.Subviews)
                    {
                        var b = v as NSButton;
                        if (b != null)
                        {
                            b.Tag = row;
                        }
                    }
                    break;
            }
            return view;
        }

        /// <summary>
        /// Selection swaps the text colors: the previous row is repainted black, the new row white,
        /// and then the controller receives the row and the full Papers list. It always returns
        /// true. Only column 0 is touched, and with makeIfNecessary set to false, rows that aren't
        /// on screen return null and are skipped.
        /// </summary>
        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            var textCell = new NSTableCellView();

            if (_selectedRow != null)
            {
                textCell = tableView.GetView(0, (int)_selectedRow, false) as NSTableCellView;
                if (textCell != null)
                {
                    textCell.TextField.AttributedStringValue = fancyString((int)_selectedRow, MiscDelegate.TextDisplay.Black);
                }
            }

            // The selected row is recorded before the new row is painted, so the next selection
            // knows which row to restore.
            _selectedRow = row;
            textCell = tableView.GetView(0, row, false) as NSTableCellView;

            if (textCell != null)
            {
                textCell.TextField.AttributedStringValue = fancyString((int)row, MiscDelegate.TextDisplay.White);
                textCell.TextField.Tag = row;
            }
            _controller.RowSelected(tableView, this._dataSource.Papers, (int)row);
            return true;
        }

        /// <summary>
        /// Repaints every row of column 0 black, skipping rows without a live view. _selectedRow is
        /// not cleared, so the next selection repaints that row black again, which is harmless.
        /// </summary>
        public void ResetFont(NSTableView tableView)
        {
            var textCell = new NSTableCellView();

            for (int i = 0; i < tableView.RowCount; i++)
            {
                textCell = tableView.GetView(0, i, false) as NSTableCellView;
                if (textCell != null)
                {
                    textCell.TextField.AttributedStringValue = fancyString(i, MiscDelegate.TextDisplay.Black);
                }
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Opens the paper on the body tab of the edit view. The false argument is passed through
        /// unchanged to the main window controller.
        /// </summary>
        private void OpenPaper(Paper myPaper)
        {
            PlatformExtensions.App.Context.MainWindowController.OpenPaper(myPaper, EditPaperViewController.PaperTabView.Body, false);
        }

        /// <summary>
        /// Builds the cell text as two lines: the display name, then the paper type, space padding
        /// and "Last Modified: " followed by the date. The title is 14pt and everything after it is
        /// 11pt.
        /// </summary>
        private NSAttributedString fancyString(int row, MiscDelegate.TextDisplay textDisplay)
        {
            var pTitle = this._dataSource.Papers[row].DisplayName;
            string pType = this._dataSource.Papers[row].PaperTypeString;
            // "N/A" is shown when there is no LastModifiedDate.
            string mDate = "N/A";


            if (this._dataSource.Papers[row].LastModifiedDate != null)
            {
                var date = this._dataSource.Papers[row].LastModifiedDate.Value;
                // Both sides are shifted by seven days, so the test reduces to the date being
                // earlier than now. Such dates show the weekday name before the month-day pattern
                // ("m"), and dates not earlier than now show only the month-day pattern.
                if (date.AddDays(-7) < DateTime.Now.AddDays(-7))
                {
                    mDate = $"{date.DayOfWeek}, {date.ToString("m")}";
                }
                else
                {
                    mDate = date.ToString("m");
                }
            }

            // Both branches pad to 35 minus the length of the date text, whatever the paper type.
            // For example, "N/A" has 3 characters and gives 32 spaces, which roughly right-aligns
            // the date on the second line.
            string s = String.Empty;
            switch (this._dataSource.Papers[row].PaperType)
            {
                case PaperType.DOC:
                    s = s.PadLeft(35 - mDate.Length);
                    break;
                default:
                    s = s.PadLeft(35 - mDate.Length);
                    break;
            }

            NSAttributedString notUsed = new NSAttributedString($"{pTitle}{Environment.NewLine}{pType}{s}Last Modified: {mDate}");

            CTStringAttributes titleStringAttributes = new CTStringAttributes
            {
                Font = new CTFont("HelveticaNeue", 14)
            };

            CTStringAttributes StringAttributes = new CTStringAttributes
            {
                Font = new CTFont("HelveticaNeue", 11)
            };

            // A mutable copy of the plain text. The attributes are split at pTitle.Length, so the
            // line break and everything after it fall into the 11pt range.
            Foundation.NSMutableAttributedString attrString = new NSMutableAttributedString(notUsed.Value);
            attrString.SetAttributes(titleStringAttributes, new NSRange(0, pTitle.Length));
            attrString.SetAttributes(StringAttributes, new NSRange(pTitle.Length, attrString.Length - pTitle.Length));

            // Black draws the title in black and the rest in gray for normal rows. White draws the
            // whole string white for the selected row. Any other value leaves the color unset.
            switch (textDisplay)
            {
                case MiscDelegate.TextDisplay.Black:
                    attrString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Black, new NSRange(0, pTitle.Length));
                    attrString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Gray, new NSRange(pTitle.Length, attrString.Length - pTitle.Length));
                    break;
                case MiscDelegate.TextDisplay.White:
                    attrString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, new NSRange(0, attrString.Length));
                    break;
                default:
                    break;
            }

            return attrString;
        }
        #endregion
    }
    #endregion

    #region Reference Types
    #region Most Common References Table Delegate
    /// <summary>
    /// Each outline node is either a title row or a button row (IsButton). A button row shows the
    /// type's help and a "Use This Reference Type" button inside a RefTypeDisplayViewController.
    /// </summary>
    public class Delegate_ReferenceType : NSOutlineViewDelegate
    {
        #region Private Variables
        const string CellIdentifier = "MostCommonCell";
        private bool _isDoc;
        private tblReferenceTypesDataSource DataSource;
        private ReferenceTypeViewController _refController;
        private HomeReferenceTypeViewController _homeRefController;
        private nint? _selectedRow;
        private MainWindowController.ReferenceTypeTabView _tabView;
        #endregion
        #region Constructors
        /// <summary>
        /// The controller is cast to both types and at most one cast succeeds. ShouldSelectItem
        /// uses _refController when it is set and otherwise the home controller, so passing any
        /// other controller type leaves both null.
        /// </summary>
        public Delegate_ReferenceType(NSViewController controller, tblReferenceTypesDataSource datasource, MainWindowController.ReferenceTypeTabView tabView, bool isDoc = true)
        {
            this.DataSource = datasource;
            this._refController = controller as ReferenceTypeViewController;
            this._homeRefController = controller as HomeReferenceTypeViewController;
            this._isDoc = isDoc;
            this._tabView = tabView;
        }
        #endregion
        #region Override Methods
        /// <summary>
        /// Cells are reused by column title through MakeView. New cells get initial content, and
        /// then every call rebuilds the content for the current node, because a reused cell may
        /// have held the other kind of row.
        /// </summary>
        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, Foundation.NSObject item)
        {
            var node = item as ReferenceTypeViewModel;
            NSButton btnUseType = new NSButton();
            NSButton btnUseTypeButton = new NSButton();
            NSTableCellView textBox = (NSTableCellView)outlineView.MakeView(tableColumn.Title, this);

            if (textBox == null)
            {
                textBox = new NSTableCellView();
                switch (tableColumn.Title)
                {
                    case "ReferenceType":
                        if (!node.IsButton)
                        {
                            AddTitleField(textBox);
                        }
                        else
                        {
                            // A new button cell is first built with empty help text. The second
                            // switch below replaces its contents with a display that uses
                            // DisplayHelp.
                            string helpText = String.Empty;
                            btnUseType = new NSButton(new CGRect(0, 0, 200, 20));
                            btnUseType.SetButtonType(NSButtonType.MomentaryPushIn);
                            btnUseType.Title = "Use This Reference Type";
                            btnUseType = PlatformExtensions.App.Context.MainWindowController.FormatButton(btnUseType, MainWindowController.ButtonFormatType.General);
                            // The button's tag is the row index from RowForItem, so a click can be
                            // traced back to its outline row.
                            btnUseType.Tag = outlineView.RowForItem(item);
                            var vwRefTypeDisplay = new RefTypeDisplayViewController(helpText, btnUseType, node.ReferenceType, this._isDoc);
                            textBox.AddSubview(vwRefTypeDisplay.View);
                        }
                        break;
                    default:
                        break;
                }
                textBox.Identifier = tableColumn.Title;
            }

            if (textBox.TextField != null)
            {
                textBox.TextField.Tag = outlineView.RowForItem(item);
            }

            var title = node.ReferenceType.DisplayName;
            switch (tableColumn.Title)
            {
                case "ReferenceType":
                    if (!node.IsButton)
                    {
                        // A reused cell that last held a button display has no title field of its
                        // own under it. Its subviews are cleared and a new title field is added
                        // and tagged.
                        if (textBox.TextField == null || textBox.TextField.Superview != textBox)
                        {
                            foreach (var v in textBox.Subviews)
                            {
                                v.RemoveFromSuperview();
                            }
                            AddTitleField(textBox);
                            textBox.TextField.Tag = outlineView.RowForItem(item);
                        }
                        if (textBox.TextField != null)
                        {
                            // Both the styled text and the placeholder hold the display name.
                            textBox.TextField.AttributedStringValue = this.SetFont(title, MiscDelegate.TextDisplay.Black);
                            textBox.TextField.PlaceholderString = title;
                        }
                    }
                    else
                    {
                        var helpText = node.ReferenceType.DisplayHelp;
                        btnUseType = new NSButton(new CGRect(0, 0, 200, 20));

                        btnUseType.SetButtonType(NSButtonType.MomentaryPushIn);
                        btnUseType.Title = "Use This Reference Type";
                        btnUseType = PlatformExtensions.App.Context.MainWindowController.FormatButton(btnUseType, MainWindowController.ButtonFormatType.General);
                        btnUseType.Tag = outlineView.RowForItem(item);
                        var vwRefTypeDisplay = new RefTypeDisplayViewController(helpText, btnUseType, node.ReferenceType, this._isDoc);
                        // The old subviews are removed first, so displays don't pile up when the
                        // cell is reused.
                        foreach (var v in textBox.Subviews)
                        {
                            v.RemoveFromSuperview();
                        }
                        textBox.AddSubview(vwRefTypeDisplay.View);
                    }
                    break;
                default:
                    break;
            }

            return textBox;
        }

        /// <summary>
        /// Button rows can't be selected. Title rows are passed to the controller's
        /// ProcessNodeForTable with the tab view. Any exception thrown there is caught, and the
        /// selection still goes ahead.
        /// </summary>
        public override bool ShouldSelectItem(NSOutlineView outlineView, Foundation.NSObject item)
        {
            if ((item as ReferenceTypeViewModel).IsButton)
            {
                return false;
            }

            try
            {
                if (_refController != null)
                {
                    this._refController.ProcessNodeForTable(outlineView, item, _tabView);
                }
                else
                {
                    this._homeRefController.ProcessNodeForTable(outlineView, item, _tabView);
                }
            }
            catch (Exception)
            {

            }
            return true;
        }

        /// <summary>
        /// Button rows are five times the outline's RowHeight, and title rows use RowHeight as it
        /// is. DisplayHelp is read for every row, so it must not be null.
        /// </summary>
        public override nfloat GetRowHeight(NSOutlineView outlineView, Foundation.NSObject item)
        {
            var model = item as ReferenceTypeViewModel;

            var stringLength = ((nfloat)(item as ReferenceTypeViewModel).ReferenceType.DisplayHelp.Length);

            var numberOfLines = stringLength / 55;
            var remainder = stringLength % 55;

            if (model.IsButton)
            {
                numberOfLines += 1;
                if (remainder > 0)
                {
                    numberOfLines += 1;
                }

                return outlineView.RowHeight * 5;
            }
            return outlineView.RowHeight;
        }

        /// <summary>
        /// Creates a transparent, borderless, read-only 400x16 field that stretches with the cell
        /// width, and installs it as the cell's TextField.
        /// </summary>
        private void AddTitleField(NSTableCellView textBox)
        {
            textBox.TextField = new NSTextField(new CGRect(0, 0, 400, 16));
            textBox.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
            textBox.AddSubview(textBox.TextField);
            textBox.TextField.BackgroundColor = NSColor.Clear;
            textBox.TextField.Bordered = false;
            textBox.TextField.Selectable = false;
            textBox.TextField.Editable = false;
        }

        /// <summary>
        /// Applies 14pt HelveticaNeue to the whole string, then colors it black or white. Any other
        /// TextDisplay value leaves the default color.
        /// </summary>
        private NSAttributedString SetFont(string s, MiscDelegate.TextDisplay textDisplay)
        {
            CTStringAttributes stringAttributes = new CTStringAttributes
            {
                Font = new CTFont("HelveticaNeue", 14F)
            };
            NSMutableAttributedString attrString = new NSMutableAttributedString(s);
            attrString.SetAttributes(stringAttributes, new NSRange(0, attrString.Length));

            switch (textDisplay)
            {
                case MiscDelegate.TextDisplay.Black:
                    attrString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Black, new NSRange(0, s.Length));
                    break;
                case MiscDelegate.TextDisplay.White:
                    attrString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, new NSRange(0, s.Length));
                    break;
                default:
                    break;
            }
            return attrString;
        }

        #endregion
    }
    #endregion
    #endregion
}
