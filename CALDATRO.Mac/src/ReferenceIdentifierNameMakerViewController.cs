/*
 * Edits the list of names on a ReferenceRule. Each name is a row of four text fields (first,
 * middle, last, identifier) plus a Remove button inside NameMakerBox. The nib supplies row 0.
 * ViewDidLoad binds row 0 to Names[0] and rebuilds any other rows from the rule, and
 * AddAnotherNameControl appends a row by copying row 0's frames one row height lower. The five
 * control lists, each added control's Tag and the index into _rule.Names stay aligned, so row i
 * shows Names[i]. Removing a row while others exist takes the last row's controls off screen, then
 * ResetNameValues refills the remaining rows from the model. Each height change is reported to the
 * wizard.
 */
using Foundation;
using System;
using System.Collections.Generic;
using Serilog;
using AppKit;
using CoreGraphics;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    /// <summary>
    /// Register exposes the controller to Objective-C under this name, so nib outlets and actions
    /// can connect to it.
    /// </summary>
    [Register("ReferenceIdentifierNameMakerViewController")]
    public class ReferenceIdentifierNameMakerViewController : NSViewController, IReferenceWizardItemViewController
    {
        /// <summary>
        /// The rule whose Names list is edited in place; Names[i] backs row i.
        /// </summary>
        private ReferenceRule _rule;
        /// <summary>
        /// The wizard that receives height changes and field edits from this item.
        /// </summary>
        private ReferenceWizardViewController _wizardController;
        /// <summary>
        /// Passed unchanged to the wizard with every NameAdded and NameRemoved call.
        /// </summary>
        private int _itemCounter;
        /// <summary>
        /// Rows on screen, counting the nib row, so it starts at 1. It is also the Tag and list
        /// index that the next added row gets: with two rows showing, the new row gets 2.
        /// </summary>
        private int _nameControlCount = 1;
        /// <summary>
        /// Vertical step in points between rows, and the amount the view and NameMakerBox grow or
        /// shrink per row.
        /// </summary>
        private int _newRowHeight = 25;
        /// <summary>
        /// Model object behind row 0. The fresh object is used only when the rule has no names.
        /// ViewDidLoad and ResetNameValues repoint it to Names[0].
        /// </summary>
        private ReferenceRuleDataName _intialDataName = new ReferenceRuleDataName();

		// UI Handles
		public NSView InitialView { get; set; }
        /// <summary>
        /// ViewDidLoad sets InitialView to the first-name field and LastView to the add button.
        /// </summary>
        public NSView LastView { get; set; }
        /// <summary>
        /// Five parallel lists. Index 0 holds the nib controls and index i holds the controls of
        /// row i, so one tag selects a whole row.
        /// </summary>
        private List<NSTextField> firstNameControls = new List<NSTextField>();
        private List<NSTextField> middleNameControls = new List<NSTextField>();
        private List<NSTextField> lastNameControls = new List<NSTextField>();
        private List<NSTextField> identifierControls = new List<NSTextField>();
        private List<NSButton> removeButtons = new List<NSButton>();

        public ReferenceRule Rule
        {
            get
            {
                return _rule;
            }
        }

        /// <summary>
        /// This constructor and the coder one leave _rule, the wizard and the counter unset, while
        /// ViewDidLoad reads _rule. The three-argument constructor supplies them.
        /// </summary>
        public ReferenceIdentifierNameMakerViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ReferenceIdentifierNameMakerViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the nib "ReferenceIdentifierNameMakerView" from the main bundle. The rule's Names
        /// list must exist, since ViewDidLoad reads and adds to it.
        /// </summary>
        public ReferenceIdentifierNameMakerViewController(ReferenceRule rule, ReferenceWizardViewController wizardController, int itemCounter) : base("ReferenceIdentifierNameMakerView", NSBundle.MainBundle)
        {
            _rule = rule;

            _wizardController = wizardController;

            _itemCounter = itemCounter;

            Initialize();
        }

        private void Initialize()
        {

		}

        /// <summary>
        /// Binds row 0 first, then recreates the extra rows. AddAnotherNameControl copies row 0's
        /// frames, so the outlets must already be loaded.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            InitialView = txtFirstName;
            LastView = btnAddAnotherName;

            bool isPrefilled = true;

            // Makes sure Names[0] exists so row 0 always has a model object to write into.
            if (_rule.Names.Count == 0)
            {
                isPrefilled = false;

                _rule.Names.Add(_intialDataName);
            }

            // From here on, _intialDataName and Names[0] are the same object, whether the rule
            // came with names or not.
            _intialDataName = _rule.Names[0];

            firstNameControls.Add(txtFirstName);
            middleNameControls.Add(txtMiddleName);
            lastNameControls.Add(txtLastName);
            identifierControls.Add(txtIdentifier);
            removeButtons.Add(btnRemoveName);

            txtFirstName.StringValue = _rule.Names[0].FirstName;
            txtMiddleName.StringValue = _rule.Names[0].MiddleName;
            txtLastName.StringValue = _rule.Names[0].LastName;
            txtIdentifier.StringValue = _rule.Names[0].Identifier;

            // The row-0 handlers write straight into _intialDataName without calling the wizard.
            // Because they read the field on each edit, they follow the object that
            // ResetNameValues points it to later.
            txtFirstName.Changed += (object sender, EventArgs e) =>
            {
                _intialDataName.FirstName = txtFirstName.StringValue;
            };
            txtMiddleName.Changed += (object sender, EventArgs e) =>
            {
                _intialDataName.MiddleName = txtMiddleName.StringValue;
            };
            txtLastName.Changed += (object sender, EventArgs e) =>
            {
                _intialDataName.LastName = txtLastName.StringValue;
            };
            txtIdentifier.Changed += (object sender, EventArgs e) =>
            {
                _intialDataName.Identifier = txtIdentifier.StringValue;
            };

            // Rows 1 and up are rebuilt only for a rule that came with names. Passing the existing
            // object stops AddAnotherNameControl from appending it to Names a second time.
            if ((isPrefilled) && (_rule.Names.Count > 1))
            {
                for (var i = 1; i < _rule.Names.Count; i++)
                {
                    AddAnotherNameControl(_rule.Names[i]);
                }
            }
        }

        /// <summary>
        /// Appends one row. It grows the view and box by one row height, tells the wizard, copies
        /// row 0's frames lower down, fills the fields from dataName (or from a new empty name it
        /// adds to the rule), and registers the controls at index _nameControlCount.
        /// </summary>
        private void AddAnotherNameControl(ReferenceRuleDataName dataName = null)
        {
            // Offset below row 0: with _nameControlCount 1 the new row sits 25 lower, and with 3
            // it sits 75 lower.
            var offset = _newRowHeight * _nameControlCount;

            // Lowering Y and raising Height by the same amount keeps Y+Height, the top edge, in
            // place while the view gains a row.
            View.Frame = new CGRect(View.Frame.X, View.Frame.Y - _newRowHeight, View.Frame.Width, View.Frame.Height + _newRowHeight);

            _wizardController.NameAdded(_newRowHeight, _itemCounter);

            // NameMakerBox grows the same way, so the new controls placed inside it fall within
            // its bounds.
            NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, NameMakerBox.Frame.Y - _newRowHeight, NameMakerBox.Frame.Width, NameMakerBox.Frame.Height + _newRowHeight);

            // Each new control copies the width, height and x of its row-0 counterpart and is
            // moved down by offset.
            var firstNameControl = new NSTextField(new CGRect(txtFirstName.Frame.X, txtFirstName.Frame.Y - offset, txtFirstName.Frame.Width, txtFirstName.Frame.Height));
            var middleNameControl = new NSTextField(new CGRect(txtMiddleName.Frame.X, txtMiddleName.Frame.Y - offset, txtMiddleName.Frame.Width, txtMiddleName.Frame.Height));
            var lastNameControl = new NSTextField(new CGRect(txtLastName.Frame.X, txtLastName.Frame.Y - offset, txtLastName.Frame.Width, txtLastName.Frame.Height));
            var identifierControl = new NSTextField(new CGRect(txtIdentifier.Frame.X, txtIdentifier.Frame.Y - offset, txtIdentifier.Frame.Width, txtIdentifier.Frame.Height));
            var removeButton = new NSButton(new CGRect(btnRemoveName.Frame.X, btnRemoveName.Frame.Y - offset, btnRemoveName.Frame.Width, btnRemoveName.Frame.Height));

            firstNameControl.StringValue = "";
            middleNameControl.StringValue = "";
            lastNameControl.StringValue = "";
            identifierControl.StringValue = "";
            removeButton.SetButtonType(NSButtonType.MomentaryPushIn);
            removeButton.BezelStyle = NSBezelStyle.Rounded;
            removeButton.Title = "Remove";

            // Null means the add button was pressed. The new empty name lands at index
            // Names.Count, which matches _nameControlCount while rows and names stay in step.
            if (dataName == null)
            {
                dataName = new ReferenceRuleDataName();
                _rule.Names.Add(dataName);
            }

            firstNameControl.StringValue = dataName.FirstName;
            middleNameControl.StringValue = dataName.MiddleName;
            lastNameControl.StringValue = dataName.LastName;
            identifierControl.StringValue = dataName.Identifier;

            removeButton.Activated += RemoveButton_Clicked;
            // The tag equals the row index. The handlers use it to pick list entries and the Names
            // entry, and ResetNameValues rewrites it after a removal.
            removeButton.Tag = _nameControlCount;

            firstNameControl.Changed += FirstName_Changed;
            firstNameControl.Tag = _nameControlCount;
            middleNameControl.Changed += MiddleName_Changed;
            middleNameControl.Tag = _nameControlCount;
            lastNameControl.Changed += LastName_Changed;
            lastNameControl.Tag = _nameControlCount;
            identifierControl.Changed += Identifier_Changed;
            identifierControl.Tag = _nameControlCount;

            // The added controls get these autoresizing flags instead of whatever row 0 has in the
            // nib.
            firstNameControl.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinXMargin;
            middleNameControl.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinXMargin;
            lastNameControl.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinXMargin;
            identifierControl.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinXMargin;
            removeButton.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinXMargin;

            NameMakerBox.AddSubview(firstNameControl);
            NameMakerBox.AddSubview(middleNameControl);
            NameMakerBox.AddSubview(lastNameControl);
            NameMakerBox.AddSubview(identifierControl);
            NameMakerBox.AddSubview(removeButton);

            // Focus moves into the new row's first-name field.
            firstNameControl.BecomeFirstResponder();
            
            // Set next key view
            firstNameControl.NextKeyView = middleNameControl;
            middleNameControl.NextKeyView = lastNameControl;
            lastNameControl.NextKeyView = identifierControl;
            // The new row's tab chain ends at the add button.
            identifierControl.NextKeyView = btnAddAnotherName;

            // Appending now puts the controls at index _nameControlCount, matching the tags set
            // above.
            firstNameControls.Add(firstNameControl);
            middleNameControls.Add(middleNameControl);
            lastNameControls.Add(lastNameControl);
            identifierControls.Add(identifierControl);
            removeButtons.Add(removeButton);

            // Incremented last, so the offsets and tags above used the count from before this row.
            _nameControlCount++;
        }

        /// <summary>
        /// Removes one name. The clicked row's controls are passed in, but whenever more than one
        /// row exists the last row's controls are the ones taken off screen. Only the model entry
        /// is removed from the clicked position, and ResetNameValues then shifts the remaining
        /// values up into the rows that are left.
        /// </summary>
        private void RemoveNameControl(NSTextField firstNameField, NSTextField middleNameField, NSTextField lastNameField, NSTextField identifierField, NSButton removeButton, ReferenceRuleDataName dataName, bool isFirst = false)
        {
            // isFirst comes only from the nib row's Remove action.
            if (isFirst)
            {
                // With other rows present, the first name is dropped. ResetNameValues then makes
                // the former Names[1] the new first and shows it in the nib fields.
                if (_nameControlCount > 1)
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

                    // Reverses the growth done in AddAnotherNameControl: Y+Height stays the same
                    // while one row height is removed.
                    View.Frame = new CGRect(View.Frame.X, View.Frame.Y + _newRowHeight, View.Frame.Width, View.Frame.Height - _newRowHeight);

                    _wizardController.NameRemoved(_newRowHeight, _itemCounter);

                    NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, NameMakerBox.Frame.Y + _newRowHeight, NameMakerBox.Frame.Width, NameMakerBox.Frame.Height - _newRowHeight);

                    _nameControlCount--;
                }
                else
                {
                    // With only one row, its fields and model values are blanked instead, so one
                    // row and Names[0] always remain.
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
            else
            {
                // Example: rows 0 to 3, Remove clicked on row 1. Names[1] is removed, row 3's
                // controls are taken off, and rows 1 and 2 then show the former Names[2] and
                // Names[3].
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
                _rule.Names.Remove(dataName);
                ResetNameValues();

                View.Frame = new CGRect(View.Frame.X, View.Frame.Y + _newRowHeight, View.Frame.Width, View.Frame.Height - _newRowHeight);

                _wizardController.NameRemoved(_newRowHeight, _itemCounter);

                NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, NameMakerBox.Frame.Y + _newRowHeight, NameMakerBox.Frame.Width, NameMakerBox.Frame.Height - _newRowHeight);

                _nameControlCount--;
            }
        }

        /// <summary>
        /// Puts the screen back in line with the model after a removal. It repoints
        /// _intialDataName, rewrites the nib fields from Names[0], then fills rows 1 and up from
        /// Names[i] and sets their tags to i. It needs at least one name and no more names than
        /// rows in the lists.
        /// </summary>
        private void ResetNameValues()
        {
            _intialDataName = _rule.Names[0];
            txtFirstName.StringValue = string.IsNullOrEmpty(_intialDataName.FirstName) ? "" : _intialDataName.FirstName;
            txtMiddleName.StringValue = string.IsNullOrEmpty(_intialDataName.MiddleName) ? "" : _intialDataName.MiddleName;
            txtLastName.StringValue = string.IsNullOrEmpty(_intialDataName.LastName) ? "" : _intialDataName.LastName;
            txtIdentifier.StringValue = string.IsNullOrEmpty(_intialDataName.Identifier) ? "" : _intialDataName.Identifier;

            // i tracks the position in Names. Index 0 is skipped in the loop because the nib
            // fields were filled just above.
            var i = 0;
            foreach (var name in _rule.Names)
            {
                if (i > 0)
                {
                    var firstName = firstNameControls[i];
                    var middleName = middleNameControls[i];
                    var lastName = lastNameControls[i];
                    var identifier = identifierControls[i];
                    var removeButton = removeButtons[i];

                    firstName.StringValue = string.IsNullOrEmpty(name.FirstName) ? "" : name.FirstName;
                    middleName.StringValue = string.IsNullOrEmpty(name.MiddleName) ? "" : name.MiddleName;
                    lastName.StringValue = string.IsNullOrEmpty(name.LastName) ? "" : name.LastName;
                    identifier.StringValue = string.IsNullOrEmpty(name.Identifier) ? "" : name.Identifier;

                    // The tags are rewritten so a later click or edit on this row addresses its
                    // new position in Names.
                    removeButton.Tag = i;

                    firstName.Tag = i;
                    middleName.Tag = i;
                    lastName.Tag = i;
                    identifier.Tag = i;
                }
                i++;
            }
        }

        /// <summary>
        /// Handles Remove on added rows. The button's tag is used as the index into the control
        /// lists and into _rule.Names.
        /// </summary>
        private void RemoveButton_Clicked(object sender, EventArgs args)
        {
            var tag = (((NSButton)sender).Tag);

            RemoveNameControl(firstNameControls[(int)tag], middleNameControls[(int)tag], lastNameControls[(int)tag], identifierControls[(int)tag], (NSButton)sender, _rule.Names[(int)tag]);
        }

        /// <summary>
        /// The handlers receive the NSNotification as sender, and its Object is the edited field,
        /// whose tag gives the row. The third UpdateName argument names the part: 0 first, 1
        /// middle, 2 last, 3 identifier.
        /// </summary>
        private void FirstName_Changed(object sender, EventArgs args)
        {
            var tag = ((sender as NSNotification).Object as NSTextField).Tag;

            var value = string.IsNullOrEmpty(firstNameControls[(int)tag].StringValue) ? "" : firstNameControls[(int)tag].StringValue;

            _wizardController.UpdateName(_rule, (int)tag, 0, value);
        }

        private void MiddleName_Changed(object sender, EventArgs args)
        {
            var tag = ((sender as NSNotification).Object as NSTextField).Tag;

            var value = string.IsNullOrEmpty(middleNameControls[(int)tag].StringValue) ? "" : middleNameControls[(int)tag].StringValue;

            _wizardController.UpdateName(_rule, (int)tag, 1, value);
        }

        private void LastName_Changed(object sender, EventArgs args)
        {
            var tag = ((sender as NSNotification).Object as NSTextField).Tag;

            var value = string.IsNullOrEmpty(lastNameControls[(int)tag].StringValue) ? "" : lastNameControls[(int)tag].StringValue;

            _wizardController.UpdateName(_rule, (int)tag, 2, value);
        }

        private void Identifier_Changed(object sender, EventArgs args)
        {
            var tag = ((sender as NSNotification).Object as NSTextField).Tag;

            // Unlike the other three handlers, this one also stores the value in Names[tag] itself
            // before passing it to the wizard.
            var value = _rule.Names[(int)tag].Identifier = (string.IsNullOrEmpty(identifierControls[(int)tag].StringValue) ? "" : identifierControls[(int)tag].StringValue);

            _wizardController.UpdateName(_rule, (int)tag, 3, value);
        }


        #region Strongly typed view accessor
        /// <summary>
        /// Hides the base View with a typed version. The cast throws InvalidCastException if the
        /// loaded view is of another class.
        /// </summary>
        public new ReferenceIdentifierNameMakerView View
        {
            get
            {
                return (ReferenceIdentifierNameMakerView)base.View;
            }
        }
        #endregion

		/// <summary>
		/// The outlets are set by the nib. btnRemoveName and the four fields form row 0, and
		/// NameMakerBox holds every row.
		/// </summary>
		[Outlet]
		AppKit.NSButton btnAddAnotherName { get; set; }

		[Outlet]
		AppKit.NSButton btnRemoveName { get; set; }

		[Outlet]
		AppKit.NSBox NameMakerBox { get; set; }

		[Outlet]
		AppKit.NSTextField txtFirstName { get; set; }

		[Outlet]
		AppKit.NSTextField txtHelpText { get; set; }

		[Outlet]
		AppKit.NSTextField txtIdentifier { get; set; }

		[Outlet]
		AppKit.NSTextField txtLastName { get; set; }

		[Outlet]
		AppKit.NSTextField txtMiddleName { get; set; }

		/// <summary>
		/// The add button's action. Passing null makes AddAnotherNameControl create and append a
		/// new empty name.
		/// </summary>
		[Action ("AddAnotherName:")]
		void AddAnotherName (Foundation.NSObject sender)
		{
			AddAnotherNameControl(null);
		}

		/// <summary>
		/// Row 0's Remove action. It passes the nib fields and the current first name with isFirst
		/// true.
		/// </summary>
		[Action ("RemoveName:")]
		void RemoveName (Foundation.NSObject sender)
		{
			RemoveNameControl(txtFirstName, txtMiddleName, txtLastName, txtIdentifier, btnRemoveName, _intialDataName, true);
		}

		/// <summary>
		/// Disposes each outlet that is set and nulls it, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (btnAddAnotherName != null) {
				btnAddAnotherName.Dispose ();
				btnAddAnotherName = null;
			}

			if (txtFirstName != null) {
				txtFirstName.Dispose ();
				txtFirstName = null;
			}

			if (txtMiddleName != null) {
				txtMiddleName.Dispose ();
				txtMiddleName = null;
			}

			if (txtLastName != null) {
				txtLastName.Dispose ();
				txtLastName = null;
			}

			if (txtIdentifier != null) {
				txtIdentifier.Dispose ();
				txtIdentifier = null;
			}

			if (btnRemoveName != null) {
				btnRemoveName.Dispose ();
				btnRemoveName = null;
			}

			if (NameMakerBox != null) {
				NameMakerBox.Dispose ();
				NameMakerBox = null;
			}

			if (txtHelpText != null) {
				txtHelpText.Dispose ();
				txtHelpText = null;
			}
		}
	}
}
