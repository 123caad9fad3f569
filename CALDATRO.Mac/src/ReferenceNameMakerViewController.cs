/*
 * Edits a variable-length list of person names for one reference rule inside a wizard, with one
 * row of first, middle and last fields per entry in the rule's Names list. Row 0 uses the nib's
 * fields, and extra rows are built in code 25 points apart. Four parallel lists hold each row's
 * controls, so list index, control Tag and Names index line up. Edits go to the wizard controller
 * through UpdateName with the row and a field code. Adding or removing a row grows or shrinks the
 * view and NameMakerBox by 25 points and reports the change through NameAdded or NameRemoved.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;
using System.Collections.Generic;

namespace CALDATRO.Mac
{
    public partial class ReferenceNameMakerViewController : NSViewController, IReferenceWizardItemViewController
	{
		private ReferenceRule _rule;
		private ReferenceWizardViewController _wizardController;

		/// <summary>
		/// Number of rows shown, starting with the nib's row; it is also the Tag and list index of
		/// the next row added.
		/// </summary>
		int _nameControlCount = 1;
		/// <summary>
		/// Vertical step between rows, and the amount the view and box grow or shrink per row.
		/// </summary>
		int _newRowHeight = 25;
		/// <summary>
		/// Identifies this item to the wizard in NameAdded and NameRemoved calls.
		/// </summary>
		int _itemCounter;
		/// <summary>
		/// Backs the first row; ViewDidLoad adds it to Names when the rule has none, and
		/// ResetNameValues rebinds it to Names[0].
		/// </summary>
		ReferenceRuleDataName _intialDataName = new ReferenceRuleDataName();
		/// <summary>
		/// Parallel lists indexed by row: index 0 holds the nib controls, later indexes the rows
		/// built in AddAnotherNameControl.
		/// </summary>
		List<NSTextField> firstNameControls = new List<NSTextField>();
		List<NSTextField> middleNameControls = new List<NSTextField>();
		List<NSTextField> lastNameControls = new List<NSTextField>();
		List<NSButton> removeButtons = new List<NSButton>();

		public ReferenceRule Rule
		{
			get { return _rule; }
		}

		/// <summary>
		/// Set in ViewDidLoad to the first-name field and the add button, the first and last
		/// controls of this item.
		/// </summary>
		public NSView InitialView { get; set; }
		public NSView LastView { get; set; }

		#region Constructors

		// Called when created from unmanaged code
		public ReferenceNameMakerViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ReferenceNameMakerViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public ReferenceNameMakerViewController(ReferenceRule rule, ReferenceWizardViewController wizardController, int itemCounter) : base ("ReferenceNameMakerView", NSBundle.MainBundle)
		{
			_rule = rule;
			_wizardController = wizardController;
			_itemCounter = itemCounter;
			// The fields are set before Initialize because reading View there loads the nib and
			// runs ViewDidLoad, which reads _rule.
			Initialize();
		}

		// Shared initialization code
		void Initialize ()
		{
			View.SetNSViewBackgroundColor(NSColor.White);
		}

		#endregion

		//strongly typed view accessor
		public new ReferenceNameMakerView View {
			get {
				return (ReferenceNameMakerView)base.View;
			}
		}

		#region View Lifecycle

		/// <summary>
		/// Called when the view has completely loaded.
		/// </summary>
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			lblTitle.StringValue = Rule.PromptText;
			vwNameMaker.SetNSViewBackgroundColor(NSColor.White);
			InitialView = txtFirstName;
			LastView = btnAddAnotherName;

			bool firstIn = true;
			// An empty rule gets the blank first-row entry. firstIn stays true only when the rule
			// arrived with names, and only then are extra rows rebuilt below.
			if (_rule.Names.Count == 0)
			{
				firstIn = false;
				_rule.Names.Add(_intialDataName);
			}

			firstNameControls.Add(this.txtFirstName);
			middleNameControls.Add(this.txtMiddleName);
			lastNameControls.Add(this.txtLastName);
			// The nib's remove button starts hidden but is still kept at index 0, so the lists
			// stay aligned with Names.
			btnRemoveName.Hidden = true;
			removeButtons.Add(this.btnRemoveName);

			txtFirstName.StringValue = _rule.Names[0].FirstName;
			txtMiddleName.StringValue = _rule.Names[0].MiddleName;
			txtLastName.StringValue = _rule.Names[0].LastName;

			// First-row edits update the backing entry and send row 0 with field code 0, 1 or 2
			// for the first, middle or last name.
			this.txtFirstName.Changed += (a, c) =>
			{
				_intialDataName.FirstName = txtFirstName.StringValue;
				_wizardController.UpdateName(_rule, 0, 0, txtFirstName.StringValue);
			};

			this.txtMiddleName.Changed += (a, c) =>
			{
				_intialDataName.MiddleName = txtMiddleName.StringValue;
				_wizardController.UpdateName(_rule, 0, 1, txtMiddleName.StringValue);
			};

			this.txtLastName.Changed += (a, c) =>
			{
				_intialDataName.LastName = txtLastName.StringValue;
				_wizardController.UpdateName(_rule, 0, 2, txtLastName.StringValue);
			};

			//If wer are comming in with multiple name spots (refTemplateName control)
			if (firstIn && _rule.Names.Count > 1)
			{
				// Names[0] already fills the nib row, so restoring starts at 1; each call appends
				// a row without adding to Names.
				for (int i = 1; i < _rule.Names.Count; i++)
				{
					AddAnotherNameControl(_rule.Names[i]);
				}
			}
		}

		#endregion

		//Action or methods

		void RemoveNameControl(NSTextField firstNameField, NSTextField middleNameField, NSTextField lastNameField, NSButton removeButton, ReferenceRuleDataName dataName, bool isFirst = false)
		{
			//First one (this one is the intital control)
			if(isFirst)
			{
				// With more than one row, the first entry is dropped from Names, the last row's
				// controls are removed, and ResetNameValues moves the remaining values up; for
				// example, names A, B, C in three rows become B, C in two.
				if (_nameControlCount > 1)
				{
					//Delete and move the other controls up
					firstNameControls[(firstNameControls.Count - 1)].RemoveFromSuperview();
					middleNameControls[(middleNameControls.Count - 1)].RemoveFromSuperview();
					lastNameControls[(lastNameControls.Count - 1)].RemoveFromSuperview();
					removeButtons[(removeButtons.Count - 1)].RemoveFromSuperview();

					firstNameControls.RemoveAt(firstNameControls.Count - 1);
					middleNameControls.RemoveAt(middleNameControls.Count - 1);
					lastNameControls.RemoveAt(lastNameControls.Count - 1);
					removeButtons.RemoveAt(removeButtons.Count - 1);

					_rule.Names.RemoveAt(0);

					ResetNameValues();

					//Shift the controls and resize the parent
					View.Frame = new CGRect(View.Frame.X, (View.Frame.Y + _newRowHeight),
										   View.Frame.Width, View.Frame.Height - _newRowHeight);
					// Y rises by 25 while height drops by 25, keeping the top edge fixed and
					// undoing one AddAnotherNameControl step; the wizard gets the same 25-point
					// change.
					_wizardController.NameRemoved(_newRowHeight, _itemCounter);

					NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, (NameMakerBox.Frame.Y + _newRowHeight),
										   NameMakerBox.Frame.Width, NameMakerBox.Frame.Height - _newRowHeight);
					_nameControlCount--;
				}
				else
				{
					// The only row is not removed; its fields and backing entry are blanked and
					// focus returns to the first name.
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
				// Removing any row still detaches the last row's controls; for example, removing B
				// from A, B, C drops B from Names, then ResetNameValues shows C in row 1 with tag
				// 1.
				firstNameControls[(firstNameControls.Count - 1)].RemoveFromSuperview();
				middleNameControls[(middleNameControls.Count - 1)].RemoveFromSuperview();
				lastNameControls[(lastNameControls.Count - 1)].RemoveFromSuperview();
				removeButtons[(removeButtons.Count - 1)].RemoveFromSuperview();

				firstNameControls.RemoveAt(firstNameControls.Count - 1);
				middleNameControls.RemoveAt(middleNameControls.Count - 1);
				lastNameControls.RemoveAt(lastNameControls.Count - 1);
				removeButtons.RemoveAt(removeButtons.Count - 1);

				_rule.Names.Remove(dataName);

				ResetNameValues();

				//Shift the controls and resize the parent
				View.Frame = new CGRect(View.Frame.X, (View.Frame.Y + _newRowHeight),
									   View.Frame.Width, View.Frame.Height - _newRowHeight);
				_wizardController.NameRemoved(_newRowHeight, _itemCounter);

				NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, (NameMakerBox.Frame.Y + _newRowHeight),
									   NameMakerBox.Frame.Width, NameMakerBox.Frame.Height - _newRowHeight);
				_nameControlCount--;
			}
		}

		void ResetNameValues()
		{
			// Row 0 is filled from Names[0], which also becomes the first row's backing entry.
			_intialDataName = _rule.Names[0];
			txtFirstName.StringValue = string.IsNullOrEmpty(_intialDataName.FirstName) ? "" : _intialDataName.FirstName;
			txtMiddleName.StringValue = string.IsNullOrEmpty(_intialDataName.MiddleName) ? "" : _intialDataName.MiddleName;
			txtLastName.StringValue = string.IsNullOrEmpty(_intialDataName.LastName) ? "" : _intialDataName.LastName;

			int i = 0;
			foreach (ReferenceRuleDataName dataName in _rule.Names)
			{
				// Later rows are rewritten from their Names entry and retagged with their index,
				// so tags match list and Names indexes again after a removal; this requires Names
				// to have no more entries than there are control rows.
				if (i > 0)
				{
					NSTextField firstNameField = firstNameControls[i];
					NSTextField middleNameField = middleNameControls[i];
					NSTextField lastNameField = lastNameControls[i];
					NSButton removeButton = removeButtons[i];

					firstNameField.StringValue = string.IsNullOrEmpty(dataName.FirstName) ? "" : dataName.FirstName;
					middleNameField.StringValue = string.IsNullOrEmpty(dataName.MiddleName) ? "" : dataName.MiddleName;
					lastNameField.StringValue = string.IsNullOrEmpty(dataName.LastName) ? "" : dataName.LastName;

					removeButton.Tag = i;
					firstNameField.Tag = i;
					middleNameField.Tag = i;
					lastNameField.Tag = i;
				}

				i++;
			}
		}

		partial void RemoveName(NSObject sender)
		{
			// Action of the nib row's remove button; it always targets row 0.
			RemoveNameControl(txtFirstName, txtMiddleName, txtLastName, btnRemoveName, _intialDataName, true);
		}

		void RemoveButton_Clicked(object sender, EventArgs args)
		{
			// The button's Tag gives the row, which picks its controls and its Names entry.
			var removeIndex = ((NSButton)sender).Tag;
			RemoveNameControl(firstNameControls[(int)removeIndex], middleNameControls[(int)removeIndex], lastNameControls[(int)removeIndex], (NSButton)sender, _rule.Names[(int)removeIndex]);

			// The wizard gets the row index after the local removal has already shifted Names.
			_wizardController.RemoveName(_rule, (int)removeIndex);
		}

		void FirstName_Changed(object sender, EventArgs args)
		{
			// sender is a notification whose Object is the edited field, and that field's Tag is
			// its row index.
			var tag = ((NSTextField)((NSNotification)sender).Object).Tag;
			// Null or empty text is sent as an empty string.
			string firstName = string.IsNullOrEmpty(firstNameControls[(int)tag].StringValue) ? "" : firstNameControls[(int)tag].StringValue;
			_wizardController.UpdateName(_rule, (int)tag, 0, firstName);
		}

		void MiddleName_Changed(object sender, EventArgs args)
		{
			// Same row lookup as for the first name; field code 1 marks the middle name.
			var tag = ((NSTextField)((NSNotification)sender).Object).Tag;
			string middleName = string.IsNullOrEmpty(middleNameControls[(int)tag].StringValue) ? "" : middleNameControls[(int)tag].StringValue;
			_wizardController.UpdateName(_rule, (int)tag, 1, middleName);
		}

		void LastName_Changed(object sender, EventArgs args)
		{
			// Same row lookup; field code 2 marks the last name.
			var tag = ((NSTextField)((NSNotification)sender).Object).Tag;
			string lastName = string.IsNullOrEmpty(lastNameControls[(int)tag].StringValue) ? "" : lastNameControls[(int)tag].StringValue;
			_wizardController.UpdateName(_rule, (int)tag, 2, lastName);
		}

		partial void AddAnotherName (NSObject sender)
		{
			AddAnotherNameControl();
		}

		void AddAnotherNameControl(ReferenceRuleDataName dataName = null)
		{
			// Offset of the new row below the nib row; for example, with 2 rows shown, the third
			// sits 50 points lower.
			nfloat newY = _newRowHeight * _nameControlCount;

			//Resize and AddSubview for the new control
			View.Frame = new CGRect(View.Frame.X, (View.Frame.Y - _newRowHeight), View.Frame.Width, View.Frame.Height + _newRowHeight);
			// The view grows by one row height, with Y falling by 25 as height rises by 25 so the
			// top edge stays in place, and the wizard is told the same amount.
			_wizardController.NameAdded(_newRowHeight, _itemCounter);

			//Also resize the NameMakerBox (the custom view around all these controls)
			NameMakerBox.Frame = new CGRect(NameMakerBox.Frame.X, (NameMakerBox.Frame.Y - _newRowHeight), NameMakerBox.Frame.Width, NameMakerBox.Frame.Height + _newRowHeight);

			// Each new control copies the nib control's X and size and is moved down by newY.
			var newFirstName = new NSTextField(new CGRect(txtFirstName.Frame.X, txtFirstName.Frame.Y - (newY), txtFirstName.Frame.Width, txtFirstName.Frame.Height));
			var newMiddleName = new NSTextField(new CGRect(txtMiddleName.Frame.X, txtMiddleName.Frame.Y - newY, txtMiddleName.Frame.Width, txtMiddleName.Frame.Height));
			var newLastName = new NSTextField(new CGRect(txtLastName.Frame.X, txtLastName.Frame.Y - newY, txtLastName.Frame.Width, txtLastName.Frame.Height));
			var removeNameButton = new NSButton(new CGRect(btnRemoveName.Frame.X, btnRemoveName.Frame.Y - newY, btnRemoveName.Frame.Width, btnRemoveName.Frame.Height));

			//Set the RemoveButton Image 
			removeNameButton.SetButtonType(NSButtonType.MomentaryLightButton);
			removeNameButton.Bordered = false;
			removeNameButton.Image = NSImage.ImageNamed("delete.png");
			removeNameButton.Image.Size = new CGSize(16, 16);

			// Rows added by the button create and append a blank entry; restored rows reuse the
			// entry passed in.
			if (dataName == null)
			{
				dataName = new ReferenceRuleDataName();
				_rule.Names.Add(dataName);
			}

			newFirstName.StringValue = dataName.FirstName;
			newMiddleName.StringValue = dataName.MiddleName;
			newLastName.StringValue = dataName.LastName;

			// These settings replace the button type set above.
			removeNameButton.SetButtonType(NSButtonType.MomentaryPushIn);
			removeNameButton.BezelStyle = NSBezelStyle.Rounded;
			removeNameButton.Activated += RemoveButton_Clicked;
			// The current count is this row's index, because it is incremented only at the end.
			removeNameButton.Tag = _nameControlCount;
			
			newFirstName.Changed += FirstName_Changed;
			newFirstName.Tag = _nameControlCount;

			newMiddleName.Changed += MiddleName_Changed;
			newMiddleName.Tag = _nameControlCount;

			newLastName.Changed += LastName_Changed;
			newLastName.Tag = _nameControlCount;

			//Set Auto Resizing Constraits for each control
			newFirstName.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
			newMiddleName.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
			newLastName.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
			removeNameButton.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;


			//Add these new controls to the subview
			this.NameMakerBox.AddSubview(newFirstName);
			this.NameMakerBox.AddSubview(newMiddleName);
			this.NameMakerBox.AddSubview(newLastName);
			this.NameMakerBox.AddSubview(removeNameButton);

			//Set the focus of the firstName control
			newFirstName.BecomeFirstResponder();

			//Set the tab flow for these new controls
			newFirstName.NextKeyView = newMiddleName;
			// Tab order runs first, middle, last, then to the add button.
			newMiddleName.NextKeyView = newLastName;
			newLastName.NextKeyView = btnAddAnotherName;


			// Adding to the lists last keeps all four in step with the row index used as the Tag.
			firstNameControls.Add(newFirstName);
			middleNameControls.Add(newMiddleName);
			lastNameControls.Add(newLastName);
			removeButtons.Add(removeNameButton);

			_nameControlCount++;
		}
	}
}
