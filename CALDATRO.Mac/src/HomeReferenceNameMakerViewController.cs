/*
 * Shows an editable list of name rows (first, middle and last name) for one reference rule inside
 * the wizard. It keeps the visible rows, the rule's Names list and the wizard controller in step.
 * Row 0 is the set of fields from the nib, and each further row is built in code below it. Four
 * parallel lists hold every row's controls, so a list index, a control's Tag and a Names index all
 * refer to the same row. Each added or removed row grows or shrinks the view and box by one row
 * height and reports the change to the wizard with this item's counter. Removing any row takes
 * away the bottom row's controls and then rewrites every remaining row from Names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AppKit;
using CoreGraphics;
using Foundation;

namespace CALDATRO.Mac
{
    [Register("HomeReferenceNameMakerViewController")]
    public class HomeReferenceNameMakerViewController : NSViewController, IHomeReferenceWizardItemViewController
    {
        /// <summary>
        /// The rule whose Names list is edited in place. ViewDidLoad reads it, and only the
        /// constructor that takes a rule sets it.
        /// </summary>
        private ReferenceRule _rule;
        private HomeReferenceWizardViewController _wizardController;
        /// <summary>
        /// Passed back to the wizard with every NameAdded and NameRemoved call, so it knows which
        /// item changed height.
        /// </summary>
        private int _itemCounter = 0;
        /// <summary>
        /// Number of name rows on screen, starting at 1 for the nib row. It is also the list index
        /// and Tag that the next added row will get.
        /// </summary>
        private int _nameControlCount = 1;
        /// <summary>
        /// Height of one name row in points. Every resize of the view and box moves by exactly this
        /// amount.
        /// </summary>
        private int _newRowHeight = 25;

        /// <summary>
        /// The entry that row 0's edit handlers write into. ResetNameValues points it at Names[0]
        /// after any removal.
        /// </summary>
        private ReferenceRuleDataName _intialDataName = new ReferenceRuleDataName();
        /// <summary>
        /// These four lists run in parallel: index i holds row i's first, middle and last fields
        /// and its remove button, and index 0 holds the nib outlets.
        /// </summary>
        List<NSTextField> firstNameControls = new List<NSTextField>();
        List<NSTextField> middleNameControls = new List<NSTextField>();
        List<NSTextField> lastNameControls = new List<NSTextField>();
        List<NSButton> removeButtons = new List<NSButton>();

        #region Constructors

        // Called when created from unmanaged code
        public HomeReferenceNameMakerViewController(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public HomeReferenceNameMakerViewController(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        // Call to load from the XIB/NIB file
        public HomeReferenceNameMakerViewController(ReferenceRule rule, HomeReferenceWizardViewController wizardController, int itemCounter) : base("HomeReferenceNameMakerView", NSBundle.MainBundle)
        {
            _rule = rule;
            _wizardController = wizardController;
            _itemCounter = itemCounter;

            // Must come after the field assignments. Initialize reads View, which loads the nib
            // and runs ViewDidLoad, and that method reads _rule.
            this.Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
            View.SetNSViewBackgroundColor(NSColor.White);
        }
        #endregion

        public ReferenceRule Rule { get { return _rule; } }

        /// <summary>
        /// Set in ViewDidLoad to row 0's first-name field.
        /// </summary>
        public NSView InitialView { get; set; }

        /// <summary>
        /// Set in ViewDidLoad to the add-another-name button.
        /// </summary>
        public NSView LastView { get; set; }

        //strongly typed view accessor
        public new HomeReferenceNameMakerView View
        {
            get
            {
                // Casts the loaded root view, so the nib's view must be a
                // HomeReferenceNameMakerView.
                return (HomeReferenceNameMakerView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            
            lblTitle.StringValue = _rule.PromptText;
            vwNameMaker.SetNSViewBackgroundColor(NSColor.White);

            InitialView = txtFirstName;
            LastView = btnAddAnotherName;

            // An empty rule gets _intialDataName as its only entry. That guarantees Names[0]
            // exists for the lines below and that row 0 edits land in the rule's data.
            bool _namesExist = true;
            if (_rule.Names.Count == 0)
            {
                _namesExist = false;
                _rule.Names.Add(_intialDataName);
            }

            // The nib fields are registered as row 0 before any extra rows are built, so added
            // rows take indices from 1 upwards.
            firstNameControls.Add(txtFirstName);
            middleNameControls.Add(txtMiddleName);
            lastNameControls.Add(txtLastName);

            // Row 0's remove button stays hidden. It goes into the list only so that its index
            // lines up with the other lists.
            btnRemoveName.Hidden = true;
            removeButtons.Add(btnRemoveName);

            txtFirstName.StringValue = _rule.Names[0].FirstName;
            txtMiddleName.StringValue = _rule.Names[0].MiddleName;
            txtLastName.StringValue = _rule.Names[0].LastName;

            // Row 0 edits go to _intialDataName and to the wizard as row 0, with field codes 0, 1
            // and 2 for first, middle and last name. Rows added later use the Tag-based handlers
            // further down instead.
            txtFirstName.Changed += delegate (object sender, EventArgs e) {
                _intialDataName.FirstName = this.txtFirstName.StringValue;
                _wizardController.UpdateName(_rule, 0, 0, this.txtFirstName.StringValue);
            };

            txtMiddleName.Changed += delegate (object sender, EventArgs e)
            {
                _intialDataName.MiddleName = this.txtMiddleName.StringValue;
                _wizardController.UpdateName(_rule, 0, 1, this.txtMiddleName.StringValue);
            };

            txtLastName.Changed += delegate (object sender, EventArgs e)
            {
                _intialDataName.LastName = this.txtLastName.StringValue;
                _wizardController.UpdateName(_rule, 0, 2, this.txtLastName.StringValue);
            };

            // Builds one extra row for each stored name after the first. Passing the existing
            // entry means AddAnotherNameControl does not append it to Names a second time.
            if (_namesExist && _rule.Names.Count > 1)
            {
                for (int i = 1; i < _rule.Names.Count; i++)
                {
                    AddAnotherNameControl(_rule.Names[i]);
                }
            }
        }

        /// <summary>
        /// Removes one name by always taking away the bottom row's controls, then letting
        /// ResetNameValues rewrite the remaining rows from Names so the text shifts up to fill the
        /// gap. For example, with rows A, B and C and B removed, row 2's controls go, Names becomes
        /// A and C, and rows 0 and 1 show A and C. The field arguments are used only when isFirst
        /// is set and a single row is left.
        /// </summary>
        private void RemoveNameControl(NSTextField firstNameField, NSTextField middleNameField, NSTextField lastNameField, NSButton removeButton, ReferenceRuleDataName dataName, bool isFirst = false)
        {
            if (isFirst)
            {
                // With more than one row, dropping Names[0] moves the second name up into the nib
                // fields. With a single row the else branch only blanks it, so at least one row
                // stays on screen.
                if (_nameControlCount > 1)
                {
                    firstNameControls[firstNameControls.Count - 1].RemoveFromSuperview();
                    middleNameControls[middleNameControls.Count - 1].RemoveFromSuperview();
                    lastNameControls[lastNameControls.Count - 1].RemoveFromSuperview();
                    removeButtons[removeButtons.Count - 1].RemoveFromSuperview();

                    firstNameControls.RemoveAt(firstNameControls.Count - 1);
                    middleNameControls.RemoveAt(middleNameControls.Count - 1);
                    lastNameControls.RemoveAt(lastNameControls.Count - 1);
                    removeButtons.RemoveAt(removeButtons.Count - 1);

                    _rule.Names.RemoveAt(0);
                    ResetNameValues();

                    // Raising Y by the amount the height drops keeps the view's top edge in place
                    // in AppKit's bottom-left-origin coordinates. AddAnotherNameControl does the
                    // reverse.
                    View.Frame = new CGRect(View.Frame.X, View.Frame.Y + _newRowHeight, View.Frame.Width, View.Frame.Height - _newRowHeight);
                    // Reports the one-row shrink and this item's counter to the wizard.
                    _wizardController.NameRemoved(_newRowHeight, _itemCounter);
                    NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, NameMakerBox.Frame.Y + _newRowHeight, NameMakerBox.Frame.Width, NameMakerBox.Frame.Height - _newRowHeight);
                    // Drops together with the list removals, so the count, the list lengths and
                    // the next row's Tag stay equal.
                    _nameControlCount--;
                }
                else
                {
                    // The only row is cleared instead of removed, and focus returns to its first
                    // field.
                    firstNameField.StringValue = "";
                    middleNameField.StringValue = "";
                    lastNameField.StringValue = "";

                    _intialDataName.FirstName = "";
                    _intialDataName.MiddleName = "";
                    _intialDataName.LastName = "";

                    firstNameField.BecomeFirstResponder();
                }
            }
            else
            {
                firstNameControls[firstNameControls.Count - 1].RemoveFromSuperview();
                middleNameControls[middleNameControls.Count - 1].RemoveFromSuperview();
                lastNameControls[lastNameControls.Count - 1].RemoveFromSuperview();
                removeButtons[removeButtons.Count - 1].RemoveFromSuperview();

                firstNameControls.RemoveAt(firstNameControls.Count - 1);
                middleNameControls.RemoveAt(middleNameControls.Count - 1);
                lastNameControls.RemoveAt(lastNameControls.Count - 1);
                removeButtons.RemoveAt(removeButtons.Count - 1);

                // Removed by reference rather than by index, so the entry taken out is the one
                // tied to the clicked row.
                _rule.Names.Remove(dataName);
                ResetNameValues();

                View.Frame = new CGRect(View.Frame.X, View.Frame.Y + _newRowHeight, View.Frame.Width, View.Frame.Height - _newRowHeight);
                _wizardController.NameRemoved(_newRowHeight, _itemCounter);

                NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, NameMakerBox.Frame.Y + _newRowHeight, NameMakerBox.Frame.Width, NameMakerBox.Frame.Height - _newRowHeight);

                _nameControlCount--;
            }
        }

        /// <summary>
        /// Copies Names back onto the rows after a removal. Row 0 and _intialDataName take
        /// Names[0], and row j takes Names[j] and gets Tag j, so the change and remove handlers
        /// keep addressing the right entry. Names must be non-empty and have no more entries than
        /// there are rows; both removal paths shrink Names and the lists by one first.
        /// </summary>
        private void ResetNameValues()
        {
            _intialDataName = _rule.Names[0];
            // A null or empty name part is shown as an empty string.
            txtFirstName.StringValue = string.IsNullOrEmpty(_intialDataName.FirstName) ? "" : _intialDataName.FirstName;
            txtMiddleName.StringValue = string.IsNullOrEmpty(_intialDataName.MiddleName) ? "" : _intialDataName.MiddleName;
            txtLastName.StringValue = string.IsNullOrEmpty(_intialDataName.LastName) ? "" : _intialDataName.LastName;

            int j = 0;
            foreach (ReferenceRuleDataName dataName in _rule.Names)
            {
                // Index 0 is skipped because the nib row was filled above and its handlers do not
                // use Tags.
                if (j > 0)
                {
                    NSTextField firstField = firstNameControls[j];
                    NSTextField middleField = middleNameControls[j];
                    NSTextField lastField = lastNameControls[j];
                    NSButton rButton = removeButtons[j];

                    firstField.StringValue = string.IsNullOrEmpty(dataName.FirstName) ? "" : dataName.FirstName;
                    middleField.StringValue = string.IsNullOrEmpty(dataName.MiddleName) ? "" : dataName.MiddleName;
                    lastField.StringValue = string.IsNullOrEmpty(dataName.LastName) ? "" : dataName.LastName;

                    rButton.Tag = j;
                    firstField.Tag = j;
                    middleField.Tag = j;
                    lastField.Tag = j;
                }
                j++;
            }
        }

        /// <summary>
        /// The Tag is the row index, kept current by ResetNameValues, and it picks both the
        /// controls and the Names entry to remove. By the time the wizard is told the removed
        /// index, Names is already one entry shorter.
        /// </summary>
        private void RemoveButton_Clicked(object sender, EventArgs args)
        {
            nint tag = ((NSButton)sender).Tag;
            RemoveNameControl(firstNameControls[(int)tag], middleNameControls[(int)tag], lastNameControls[(int)tag], (NSButton)sender, _rule.Names[(int)tag]);
            _wizardController.RemoveName(_rule, (int)tag);
        }

        /// <summary>
        /// Handler for added rows. The sending field's Tag gives the row index, and 0 marks the
        /// first-name field. Empty text is sent as an empty string.
        /// </summary>
        private void FirstName_Changed(object sender, EventArgs args)
        {
            // The sender is treated as the change notification, whose Object is the edited field.
            nint tag = ((sender as NSNotification).Object as NSTextField).Tag;
            var val = string.IsNullOrEmpty(firstNameControls[(int)tag].StringValue) ? "" : firstNameControls[(int)tag].StringValue;
            _wizardController.UpdateName(_rule, (int)tag, 0, val);
        }

        /// <summary>
        /// Same as FirstName_Changed, with field code 1 for the middle name.
        /// </summary>
        private void MiddleName_Changed(object sender, EventArgs args)
        {
            nint tag = ((sender as NSNotification).Object as NSTextField).Tag;
            var val = string.IsNullOrEmpty(middleNameControls[(int)tag].StringValue) ? "" : middleNameControls[(int)tag].StringValue;
            _wizardController.UpdateName(_rule, (int)tag, 1, val);
        }

        /// <summary>
        /// Same as FirstName_Changed, with field code 2 for the last name.
        /// </summary>
        private void LastName_Changed(object sender, EventArgs args)
        {
            nint tag = ((sender as NSNotification).Object as NSTextField).Tag;
            var val = string.IsNullOrEmpty(lastNameControls[(int)tag].StringValue) ? "" : lastNameControls[(int)tag].StringValue;
            _wizardController.UpdateName(_rule, (int)tag, 2, val);
        }

        /// <summary>
        /// Appends one row below the existing ones. The offset is one row height for each row
        /// already shown: with one row the new row sits 25 points below row 0, and with three rows
        /// it sits 75 points below. With no dataName a blank entry is appended to Names; an
        /// existing entry is only displayed.
        /// </summary>
        private void AddAnotherNameControl(ReferenceRuleDataName dataName = null)
        {
            //reposition new control based on existing fields
            nfloat newRowOffset = _newRowHeight * _nameControlCount;

            //reposition the parent to account for new rows
            View.Frame = new CGRect(View.Frame.X, View.Frame.Y - _newRowHeight, View.Frame.Width, View.Frame.Height + _newRowHeight);
            _wizardController.NameAdded(_newRowHeight, _itemCounter);

            // The box grows the same way, so the new row, placed below the old bottom row, falls
            // inside it.
            NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, NameMakerBox.Frame.Y - _newRowHeight, NameMakerBox.Frame.Width, NameMakerBox.Frame.Height + _newRowHeight);

            //create new fields based on location of first name/last name
            //add new fields for firstname, middle name, lastname, and delete

            NSTextField txtFirst = new NSTextField(
                new CGRect(txtFirstName.Frame.X, txtFirstName.Frame.Y - newRowOffset, txtFirstName.Frame.Width, txtFirstName.Frame.Height));
            NSTextField txtMiddle = new NSTextField(
                new CGRect(txtMiddleName.Frame.X, txtMiddleName.Frame.Y - newRowOffset, txtMiddleName.Frame.Width, txtMiddleName.Frame.Height));
            NSTextField txtLast = new NSTextField(
                new CGRect(txtLastName.Frame.X, txtLastName.Frame.Y - newRowOffset, txtLastName.Frame.Width, txtLastName.Frame.Height));

            NSButton btnRemove = new NSButton(
                new CGRect(btnRemoveName.Frame.X, btnRemoveName.Frame.Y - newRowOffset, btnRemoveName.Frame.Width, btnRemoveName.Frame.Height));

            // The button type is set again to MomentaryPushIn further down, and that later call is
            // the one in effect.
            btnRemove.SetButtonType(NSButtonType.MomentaryLight);
            btnRemove.Bordered = false;
            btnRemove.Image = NSImage.ImageNamed("delete.png");
            btnRemove.Image.Size = new CGSize(16, 16);

            if (dataName == null)
            {
                dataName = new ReferenceRuleDataName();
                _rule.Names.Add(dataName);
            }
            txtFirst.StringValue = dataName.FirstName;
            txtMiddle.StringValue = dataName.MiddleName;
            txtLast.StringValue = dataName.LastName;

            btnRemove.SetButtonType(NSButtonType.MomentaryPushIn);
            btnRemove.BezelStyle = NSBezelStyle.Rounded;

            btnRemove.Activated += RemoveButton_Clicked;
            // Every control in the row gets the current row count as its Tag, which equals the
            // list index it is about to take.
            btnRemove.Tag = _nameControlCount;

            txtFirst.Changed += FirstName_Changed;
            txtFirst.Tag = _nameControlCount;

            txtMiddle.Changed += MiddleName_Changed;
            txtMiddle.Tag = _nameControlCount;

            txtLast.Changed += LastName_Changed;
            txtLast.Tag = _nameControlCount;

            // Widths and side margins resize with the box, and the bottom margin is flexible, so
            // the row keeps its distance from the box's top edge.
            txtFirst.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
            txtMiddle.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
            txtLast.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
            btnRemove.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;

            //add views to parent
            NameMakerBox.AddSubview(txtFirst);
            NameMakerBox.AddSubview(txtMiddle);
            NameMakerBox.AddSubview(txtLast);
            NameMakerBox.AddSubview(btnRemove);

            //reset key view next chain
            txtFirst.BecomeFirstResponder();

            // Tabbing runs through the new row's three fields and then to the add button.
            txtFirst.NextKeyView = txtMiddle;
            txtMiddle.NextKeyView = txtLast;
            txtLast.NextKeyView = btnAddAnotherName;

            firstNameControls.Add(txtFirst);
            middleNameControls.Add(txtMiddle);
            lastNameControls.Add(txtLast);
            removeButtons.Add(btnRemove);

            // Incremented last, so the Tags set above used the count from before the add.
            _nameControlCount++;
        }

        #region Actions

        /// <summary>
        /// Adds a blank row, which also appends an empty entry to the rule's Names.
        /// </summary>
        [Action("AddAnotherName:")]
        void AddAnotherName(NSObject sender)
        {
            AddAnotherNameControl();
        }

        /// <summary>
        /// Acts on the nib row: removes it when other rows exist, and otherwise blanks it.
        /// </summary>
        [Action("RemoveName:")]
        void RemoveName(NSObject sender)
        {
            RemoveNameControl(txtFirstName, txtMiddleName, txtLastName, btnRemoveName, _intialDataName, true);
        }

        #endregion

        #region Outlets

        [Outlet]
        NSButton btnAddAnotherName { get; set; }

        /// <summary>
        /// Row 0's remove button, hidden on load. Its frame positions each added row's remove
        /// button.
        /// </summary>
        [Outlet]
        NSButton btnRemoveName { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        /// <summary>
        /// Container that added rows are placed in. It grows or shrinks by one row height with each
        /// change.
        /// </summary>
        [Outlet]
        NSBox NameMakerBox { get; set; }

        /// <summary>
        /// Row 0's first-name field. Its frame, like those of the middle and last fields, is the
        /// template for each added row's position.
        /// </summary>
        [Outlet]
        NSTextField txtFirstName { get; set; }

        [Outlet]
        NSTextField txtHelpText { get; set; }

        [Outlet]
        NSTextField txtLastName { get; set; }

        [Outlet]
        NSTextField txtMiddleName { get; set; }

        [Outlet]
        NSView vwNameMaker { get; set; }

        /// <summary>
        /// Disposes each designer outlet that is set and clears the property.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnRemoveName != null)
            {
                btnRemoveName.Dispose();
                btnRemoveName = null;
            }

            if (vwNameMaker != null)
            {
                vwNameMaker.Dispose();
                vwNameMaker = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (txtMiddleName != null)
            {
                txtMiddleName.Dispose();
                txtMiddleName = null;
            }

            if (btnAddAnotherName != null)
            {
                btnAddAnotherName.Dispose();
                btnAddAnotherName = null;
            }

            if (txtHelpText != null)
            {
                txtHelpText.Dispose();
                txtHelpText = null;
            }

            if (txtLastName != null)
            {
                txtLastName.Dispose();
                txtLastName = null;
            }

            if (txtFirstName != null)
            {
                txtFirstName.Dispose();
                txtFirstName = null;
            }

            if (NameMakerBox != null)
            {
                NameMakerBox.Dispose();
                NameMakerBox = null;
            }
        }

        #endregion
    }
}
