/*
 * Drives one wizard step where the user edits the name entries (first, middle, last, identifier)
 * of a ReferenceRule. The first row comes from the nib and is bound straight to Names[0]. Each
 * further row is built in code, placed 25 points lower, and tagged with its index so the shared
 * change and remove handlers can find its controls and its entry in Names. Five parallel lists
 * hold each row's controls, and a row's list index, its controls' Tag and its position in
 * _rule.Names are kept aligned. Each row added or removed resizes the view and box and reports the
 * height change to the wizard controller, and edits in added rows are sent to it through
 * UpdateName.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    [Register("HomeReferenceIdentifierNameMakerViewController")]
    public class HomeReferenceIdentifierNameMakerViewController : NSViewController, IHomeReferenceWizardItemViewController
    {
        /// <summary>
        /// Rule being edited; this controller reads and changes its Names list directly.
        /// </summary>
        ReferenceRule _rule;
        HomeReferenceWizardViewController _wizardController;

        /// <summary>
        /// Number of name rows on screen, counting the nib row; it also equals the list index and
        /// Tag the next added row will get.
        /// </summary>
        int _nameControlCount = 1;
        /// <summary>
        /// Vertical spacing between rows in points, and the amount the view and box grow or shrink
        /// per row.
        /// </summary>
        int _newRowHeight = 25;
        /// <summary>
        /// Passed back unchanged with every NameAdded and NameRemoved call to the wizard
        /// controller.
        /// </summary>
        int _itemCounter = 0;

        /// <summary>
        /// Entry shown in the nib row. ViewDidLoad and ResetNameValues rebind it to _rule.Names[0],
        /// and the nib row's Changed lambdas write into whichever object it refers to at that
        /// moment.
        /// </summary>
        ReferenceRuleDataName _intialDataName = new ReferenceRuleDataName();
        /// <summary>
        /// Per-row control lists: index 0 is the nib row, which is never removed, and index i
        /// belongs to _rule.Names[i].
        /// </summary>
        List<NSTextField> firstNameControls = new List<NSTextField>();
        List<NSTextField> middleNameControls = new List<NSTextField>();
        List<NSTextField> lastNameControls = new List<NSTextField>();
        List<NSTextField> identifierControls = new List<NSTextField>();
        List<NSButton> removeButtons = new List<NSButton>();

        public NSView InitialView { get; set; }
        public NSView LastView { get; set; }
        public ReferenceRule Rule
        {
            get
            {
                return _rule;
            }
        }

        #region Constructors

        // Called when created from unmanaged code
        public HomeReferenceIdentifierNameMakerViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public HomeReferenceIdentifierNameMakerViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the nib named HomeReferenceIdentifierNameMakerView from the main bundle; rule must
        /// be non-null because ViewDidLoad reads its Names, and wizardController is called whenever
        /// a row is added or removed.
        /// </summary>
        public HomeReferenceIdentifierNameMakerViewController(ReferenceRule rule, HomeReferenceWizardViewController wizardController, int itemCounter) : base("HomeReferenceIdentifierNameMakerView", NSBundle.MainBundle)
        {
            _rule = rule;
            _wizardController = wizardController;
            _itemCounter = itemCounter;
            Initialize();
        }

        void Initialize()
        {
            
        }
        #endregion

        #region LifeCycle

        // Called when the view controller's view has been loaded
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.InitialView = txtFirstName;
            this.LastView = btnAddAnotherName;

            bool hasNameData = true;
            // A rule with no names gets the default empty entry, so the nib row always has an
            // entry to edit at index 0.
            if (_rule.Names.Count == 0)
            {
                hasNameData = false;
                _rule.Names.Add(_intialDataName);
            }
            // Rebinds to whatever entry is first, so when names already existed the default
            // instance from the field initializer is dropped.
            _intialDataName = _rule.Names[0];

            // The nib row becomes index 0 of every control list, ahead of any added row.
            firstNameControls.Add(txtFirstName);
            middleNameControls.Add(txtMiddleName);
            lastNameControls.Add(txtLastName);
            identifierControls.Add(txtIdentifier);
            removeButtons.Add(btnRemoveName);

            txtFirstName.StringValue = _rule.Names[0].FirstName;
            txtMiddleName.StringValue = _rule.Names[0].MiddleName;
            txtLastName.StringValue = _rule.Names[0].LastName;
            txtIdentifier.StringValue = _rule.Names[0].Identifier;

            // The nib row writes straight into its entry instead of calling the wizard's
            // UpdateName. The lambdas read the _intialDataName field when they run, so they follow
            // it after ResetNameValues rebinds it.
            txtFirstName.Changed += (sender, e) => { _intialDataName.FirstName = txtFirstName.StringValue; };
            txtMiddleName.Changed += (sender, e) => { _intialDataName.MiddleName = txtMiddleName.StringValue; };
            txtLastName.Changed += (sender, e) => { _intialDataName.LastName = txtLastName.StringValue; };
            txtIdentifier.Changed += (sender, e) => { _intialDataName.Identifier = txtIdentifier.StringValue; };

            // Rebuilds one row per additional entry and passes the existing entry so nothing new
            // is appended; e.g. three stored names give two added rows tagged 1 and 2.
            if(hasNameData && _rule.Names.Count > 1)
            {
                for (int i = 1; i < _rule.Names.Count; i++)
                {
                    AddAnotherNameControl(_rule.Names[i]);
                }
            }

        }

        /// <summary>
        /// Adds one row below the existing ones. With no argument it appends a fresh entry to
        /// _rule.Names; with an entry it only displays that entry. The view must already be loaded,
        /// because the nib controls serve as layout templates.
        /// </summary>
        void AddAnotherNameControl(ReferenceRuleDataName dataName = null)
        {
            // Offset from the nib row: with only the nib row (_nameControlCount 1) the new row
            // sits 25 points below it, and the next one sits 50 below.
            var newRowPosition = _newRowHeight * _nameControlCount;

            // Adds one row to the height and lowers the origin by the same amount, so in AppKit's
            // bottom-up coordinates the top edge stays put and the view grows downward; the wizard
            // is told the same 25 points.
            this.View.Frame = new CGRect(this.View.Frame.X, this.View.Frame.Y - _newRowHeight, this.View.Frame.Width, this.View.Frame.Height + _newRowHeight);
            _wizardController.NameAdded(_newRowHeight, _itemCounter);

            // The box grows the same way so the new row, placed by copying each template control's
            // X, width and height and shifting only Y, falls inside it.
            NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, NameMakerBox.Frame.Y - _newRowHeight, NameMakerBox.Frame.Width, NameMakerBox.Frame.Height + _newRowHeight);

            // 1st
            var firstNameField = new NSTextField(new CGRect(txtFirstName.Frame.X, txtFirstName.Frame.Y - newRowPosition, txtFirstName.Frame.Width, txtFirstName.Frame.Height));
            // 2nd
            var middleNameField = new NSTextField(new CGRect(txtMiddleName.Frame.X, txtMiddleName.Frame.Y - newRowPosition, txtMiddleName.Frame.Width, txtMiddleName.Frame.Height));
            // 3rd
            var lastNameField = new NSTextField(new CGRect(txtLastName.Frame.X, txtLastName.Frame.Y - newRowPosition, txtLastName.Frame.Width, txtLastName.Frame.Height));
            // 4th
            var identifierField = new NSTextField(new CGRect(txtIdentifier.Frame.X, txtIdentifier.Frame.Y - newRowPosition, txtIdentifier.Frame.Width, txtIdentifier.Frame.Height));
            // 5th
            var removeButton = new NSButton(new CGRect(btnRemoveName.Frame.X, btnRemoveName.Frame.Y - newRowPosition, btnRemoveName.Frame.Width, btnRemoveName.Frame.Height));

            firstNameField.StringValue = "";
            middleNameField.StringValue = "";
            lastNameField.StringValue = "";
            identifierField.StringValue = "";
            removeButton.SetButtonType(NSButtonType.MomentaryPushIn);
            removeButton.BezelStyle = NSBezelStyle.Rounded;
            removeButton.Title = "Remove";

            // Appending here keeps the new entry's position in Names equal to the row index
            // assigned as Tag below.
            if (dataName == null)
            {
                dataName = new ReferenceRuleDataName();
                _rule.Names.Add(dataName);
            }

            firstNameField.StringValue = dataName.FirstName;
            middleNameField.StringValue = dataName.MiddleName;
            lastNameField.StringValue =  dataName.LastName;
            identifierField.StringValue = dataName.Identifier;

            // Tag carries the row index the shared handlers use to find the matching controls and
            // the entry in _rule.Names.
            removeButton.Activated += RemoveButton_Clicked;
            removeButton.Tag = _nameControlCount;
            firstNameField.Changed += FirstName_Changed;
            firstNameField.Tag = _nameControlCount;
            middleNameField.Changed += MiddleName_Changed;
            middleNameField.Tag = _nameControlCount;
            lastNameField.Changed += LastName_Changed;
            lastNameField.Tag = _nameControlCount;
            identifierField.Changed += Identifier_Changed;
            identifierField.Tag = _nameControlCount;

            // A flexible bottom margin keeps each row at a fixed distance from the top of the box
            // as the box is resized, while width and side margins stretch together.
            firstNameField.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin);
            middleNameField.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin);
            lastNameField.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin);
            identifierField.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin);
            removeButton.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin);

            NameMakerBox.AddSubview(firstNameField);
            NameMakerBox.AddSubview(middleNameField);
            NameMakerBox.AddSubview(lastNameField);
            NameMakerBox.AddSubview(identifierField);
            NameMakerBox.AddSubview(removeButton);

            firstNameField.BecomeFirstResponder();

            // Tab order runs across the new row and then to the add button.
            firstNameField.NextKeyView = middleNameField;
            middleNameField.NextKeyView = lastNameField;
            lastNameField.NextKeyView = identifierField;
            identifierField.NextKeyView = btnAddAnotherName;

            // Appended at index _nameControlCount, which matches the Tag just set.
            firstNameControls.Add(firstNameField);
            middleNameControls.Add(middleNameField);
            lastNameControls.Add(lastNameField);
            identifierControls.Add(identifierField);
            removeButtons.Add(removeButton);

            // Keeps the count equal to the length of every control list.
            _nameControlCount = _nameControlCount + 1;
        }

        /// <summary>
        /// Removes a row. The controls taken off screen are always those of the last row.
        /// ResetNameValues then refills the remaining rows from _rule.Names, so later entries shift
        /// up; e.g. with rows A, B, C, removing B drops row 2's controls, Names becomes A, C, and
        /// row 1 is refilled with C. The control arguments are read only when the sole remaining
        /// row is cleared.
        /// </summary>
        void RemoveNameControl(NSTextField firstNameField, NSTextField middleNameField, NSTextField lastNameField, NSTextField identifierField, NSButton removeButton, ReferenceRuleDataName dataName, bool isFirst = false)
        {

            if (!isFirst)
            {
                firstNameControls[firstNameControls.Count - 1].RemoveFromSuperview();
                middleNameControls[middleNameControls.Count - 1].RemoveFromSuperview();
                lastNameControls[lastNameControls.Count - 1].RemoveFromSuperview();
                identifierControls[identifierControls.Count - 1].RemoveFromSuperview();
                removeButtons[removeButtons.Count - 1].RemoveFromSuperview();

                firstNameControls.RemoveAt(firstNameControls.Count - 1);
                middleNameControls.RemoveAt(middleNameControls.Count - 1);
                lastNameControls.RemoveAt(lastNameControls.Count - 1);
                identifierControls.RemoveAt(identifierControls.Count - 1);
                removeButtons.RemoveAt(removeButtons.Count - 1);

                // Drops the clicked row's entry before the refill, so the remaining entries line
                // up with the remaining rows.
                _rule.Names.Remove(dataName);
                ResetNameValues();

                // Reverses the growth from AddAnotherNameControl: the origin moves up and the
                // height shrinks by one row, and the wizard is told of the 25 points.
                this.View.Frame = new CGRect(this.View.Frame.X, this.View.Frame.Y + _newRowHeight, this.View.Frame.Width, this.View.Frame.Height - _newRowHeight);
                _wizardController.NameRemoved(_newRowHeight, _itemCounter);

                NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, NameMakerBox.Frame.Y + _newRowHeight, NameMakerBox.Frame.Width, NameMakerBox.Frame.Height - _newRowHeight);

                _nameControlCount = _nameControlCount - 1;
            } else
            {
                // If other rows exist, the first entry is dropped and ResetNameValues moves the
                // second entry into the nib row; e.g. names A, B become B, the added row's
                // controls go away, and the nib row shows B.
                if(_nameControlCount > 1)
                {
                    firstNameControls[firstNameControls.Count - 1].RemoveFromSuperview();
                    middleNameControls[middleNameControls.Count - 1].RemoveFromSuperview();
                    lastNameControls[lastNameControls.Count - 1].RemoveFromSuperview();
                    identifierControls[identifierControls.Count - 1].RemoveFromSuperview();
                    removeButtons[removeButtons.Count - 1].RemoveFromSuperview();

                    firstNameControls.RemoveAt(firstNameControls.Count - 1);
                    middleNameControls.RemoveAt(middleNameControls.Count - 1);
                    lastNameControls.RemoveAt(lastNameControls.Count - 1);
                    identifierControls.RemoveAt(identifierControls.Count - 1);
                    removeButtons.RemoveAt(removeButtons.Count - 1);

                    _rule.Names.Remove(_intialDataName);
                    ResetNameValues();

                    this.View.Frame = new CGRect(this.View.Frame.X, this.View.Frame.Y + _newRowHeight, this.View.Frame.Width, this.View.Frame.Height - _newRowHeight);
                    _wizardController.NameRemoved(_newRowHeight, _itemCounter);

                    NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, NameMakerBox.Frame.Y + _newRowHeight, NameMakerBox.Frame.Width, NameMakerBox.Frame.Height - _newRowHeight);

                    _nameControlCount = _nameControlCount - 1;
                } else
                {
                    // Only the nib row is left, so instead of being removed its fields and entry
                    // are cleared, which leaves one empty entry in Names.
                    firstNameField.StringValue = "";
                    middleNameField.StringValue = "";
                    lastNameField.StringValue = "";
                    identifierField.StringValue = "";
                    _intialDataName.FirstName = "";
                    _intialDataName.MiddleName = "";
                    _intialDataName.LastName = "";
                    _intialDataName.Identifier = "";

                    firstNameField.BecomeFirstResponder();
                }
            }
        }

        /// <summary>
        /// Re-syncs the display after a removal. It rebinds _intialDataName to Names[0], writes
        /// each entry into the row at the same index, and renumbers the Tags of added rows to that
        /// index. Names must be non-empty and each control list must have at least as many rows as
        /// Names; null or empty fields show as empty text.
        /// </summary>
        void ResetNameValues()
        {
            _intialDataName = _rule.Names[0];
            txtFirstName.StringValue = string.IsNullOrEmpty(_intialDataName.FirstName) ? "" : _intialDataName.FirstName;
            txtMiddleName.StringValue = string.IsNullOrEmpty(_intialDataName.MiddleName) ? "" : _intialDataName.MiddleName;
            txtLastName.StringValue = string.IsNullOrEmpty(_intialDataName.LastName) ? "" : _intialDataName.LastName;
            txtIdentifier.StringValue = string.IsNullOrEmpty(_intialDataName.Identifier) ? "" : _intialDataName.Identifier;

            int index = 0;
            foreach (var dataName in _rule.Names)
            {
                // Index 0 is the nib row, already filled above; its controls use lambdas, not
                // Tags.
                if(index > 0)
                {
                    var firstNameField = firstNameControls[index];
                    var middleNameField = middleNameControls[index];
                    var lastNameField = lastNameControls[index];
                    var identifierField = identifierControls[index];
                    var removeButton = removeButtons[index];

                    firstNameField.StringValue = string.IsNullOrEmpty(dataName.FirstName) ? "" : dataName.FirstName;
                    middleNameField.StringValue = string.IsNullOrEmpty(dataName.MiddleName) ? "" : dataName.MiddleName;
                    lastNameField.StringValue = string.IsNullOrEmpty(dataName.LastName) ? "" : dataName.LastName;
                    identifierField.StringValue = string.IsNullOrEmpty(dataName.Identifier) ? "" : dataName.Identifier;

                    removeButton.Tag = index;
                    firstNameField.Tag = index;
                    middleNameField.Tag = index;
                    lastNameField.Tag = index;
                    identifierField.Tag = index;
                }

                index++;
            }

        }

        void RemoveButton_Clicked(object sender, EventArgs args)
        {
            // The button's Tag is its row index, set by AddAnotherNameControl or ResetNameValues,
            // and it selects both the controls and the entry to remove.
            nint index = (sender as NSButton).Tag;
            RemoveNameControl(firstNameControls[(int)index], middleNameControls[(int)index], lastNameControls[(int)index], identifierControls[(int)index], (sender as NSButton), _rule.Names[(int)index]);
        }

        void FirstName_Changed(object sender, EventArgs args)
        {
            // Changed delivers an NSNotification whose Object is the edited field, and its Tag
            // gives the row; the text is read from the control list at that index, null becomes
            // empty, and the wizard controller receives it with the part that changed.
            nint index = ((sender as NSNotification).Object as NSTextField).Tag;
            var value = string.IsNullOrEmpty(firstNameControls[(int)index].StringValue) ? "" : firstNameControls[(int)index].StringValue;
            _wizardController.UpdateName(_rule, (int)index, NameMakerPart.FIRST, value);
        }

        void MiddleName_Changed(object sender, EventArgs args)
        {
            nint index = ((sender as NSNotification).Object as NSTextField).Tag;
            var value = string.IsNullOrEmpty(middleNameControls[(int)index].StringValue) ? "" : middleNameControls[(int)index].StringValue;
            _wizardController.UpdateName(_rule, (int)index, NameMakerPart.MIDDLE, value);
        }

        void LastName_Changed(object sender, EventArgs args)
        {
            nint index = ((sender as NSNotification).Object as NSTextField).Tag;
            var value = string.IsNullOrEmpty(lastNameControls[(int)index].StringValue) ? "" : lastNameControls[(int)index].StringValue;
            _wizardController.UpdateName(_rule, (int)index, NameMakerPart.LAST, value);
        }
        void Identifier_Changed(object sender, EventArgs args)
        {
            nint index = ((sender as NSNotification).Object as NSTextField).Tag;
            // Unlike the other handlers, this one also stores the identifier in the entry itself
            // before sending it to the wizard.
            var value = _rule.Names[(int)index].Identifier = string.IsNullOrEmpty(identifierControls[(int)index].StringValue) ? "" : identifierControls[(int)index].StringValue;
            _wizardController.UpdateName(_rule, (int)index, NameMakerPart.ID, value);
        }
        #endregion

        // Returns the XIB's view
        public new HomeReferenceIdentifierNameMakerView View
        {
            get
            {
                // Casts the base view to the nib's view class; the cast throws
                // InvalidCastException if the loaded view is of another type.
                return (HomeReferenceIdentifierNameMakerView)base.View;
            }
        }

        [Outlet]
        NSButton btnAddAnotherName { get; set; }

        [Outlet]
        NSButton btnRemoveName { get; set; }

        [Outlet]
        NSBox NameMakerBox { get; set; }

        [Outlet]
        NSTextField txtFirstName { get; set; }

        [Outlet]
        NSTextField txtHelpText { get; set; }

        [Outlet]
        NSTextField txtIdentifier { get; set; }

        [Outlet]
        NSTextField txtLastName { get; set; }

        [Outlet]
        NSTextField txtMiddleName { get; set; }

        [Action("AddAnotherName:")]
        void AddAnotherName(NSObject sender)
        {
            AddAnotherNameControl();
        }

        [Action("RemoveName:")]
        void RemoveName(NSObject sender)
        {
            // The nib row's Remove button takes the isFirst path, which never takes the nib
            // controls themselves off screen.
            RemoveNameControl(txtFirstName, txtMiddleName, txtLastName, txtIdentifier, btnRemoveName, _intialDataName, true);
        }

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks let this run even when some
        /// outlets were never connected.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnRemoveName != null)
            {
                btnRemoveName.Dispose();
                btnRemoveName = null;
            }
            if (txtHelpText != null)
            {
                txtHelpText.Dispose();
                txtHelpText = null;
            }
            if (txtIdentifier != null)
            {
                txtIdentifier.Dispose();
                txtIdentifier = null;
            }
            if (btnAddAnotherName != null)
            {
                btnAddAnotherName.Dispose();
                btnAddAnotherName = null;
            }
            if (txtFirstName != null)
            {
                txtFirstName.Dispose();
                txtFirstName = null;
            }
            if (txtLastName != null)
            {
                txtLastName.Dispose();
                txtLastName = null;
            }
            if (txtMiddleName != null)
            {
                txtMiddleName.Dispose();
                txtMiddleName = null;
            }
            if (NameMakerBox != null)
            {
                NameMakerBox.Dispose();
                NameMakerBox = null;
            }
        }
    }
}
