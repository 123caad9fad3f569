/*
 * Edits a paper's title-page fields (title, author, teacher, course, date) in a view loaded from a
 * nib and saves them back through PaperService. ViewDidLoad fills the fields from the held paper,
 * enables or greys out inputs by paper type, and wires the buttons, date picker and end-of-edit
 * events. UpdateTitle compares the fields with the held paper and writes them into it. It then
 * either refreshes the main window or reloads the paper and shows an error overlay. The held paper
 * is the shared state that drives the display, Cancel and change detection. A second, empty view
 * class is registered for a table-of-contents section.
 */
using System;

using AppKit;
using CoreAnimation;
using Foundation;
using static CALDATRO.Model.Enums;
using TimeZone = System.TimeZone;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	[Register("EditPaper_TitlePage_MLATitleSectionViewController")]
	public class EditPaper_TitlePage_MLATitleSectionViewController : NSViewController
	{
		#region Private Variables
		/// <summary>
		/// Paper being edited; baseline for Cancel and DidPaperDataChange. It is replaced after a
		/// successful save and reloaded from the service after a failed one. Only the Paper
		/// constructor sets it, and ViewDidLoad reads it.
		/// </summary>
		Paper _paper;
		#endregion

		#region Constructors
		#region Main Window
		public EditPaper_TitlePage_MLATitleSectionViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public EditPaper_TitlePage_MLATitleSectionViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// _paper is assigned before Initialize because Initialize reads View, which loads the nib
		/// and runs ViewDidLoad, and ViewDidLoad dereferences _paper.
		/// </summary>
		public EditPaper_TitlePage_MLATitleSectionViewController(Paper myPaper) : base("EditPaper_TitlePage_MLATitleSectionView", NSBundle.MainBundle)
		{
			_paper = myPaper;
			Initialize();
		}

		void Initialize()
		{
			View.SetNSViewBackgroundColor(NSColor.Clear);
		}

		/// <summary>
		/// Typed access to the root view; the cast requires the nib's root view to be an
		/// EditPaper_TitlePage_MLATitleSectionView.
		/// </summary>
		public new EditPaper_TitlePage_MLATitleSectionView View
		{
			get
			{
				return (EditPaper_TitlePage_MLATitleSectionView)base.View;
			}
		}
		#endregion
		#endregion

		#region Override Methods
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			btnCancelTitle.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
			btnUpdateTitle.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

			// Fields are filled before SetTextDisplay, so an APA paper still shows its values
			// while its inputs are disabled.
			SetPaperData(_paper);
			SetTextDisplay(_paper.PaperType);

			// Toggles the date picker. When opening it, the picker is seeded with the current
			// time, or with the typed date if the text parses. A null text value becomes empty,
			// and text that doesn't parse is left as typed.
			tbPublishDateIcon.Activated += (a, c) => 
			{ 
				if (dtPublishDate.Hidden) 
				{ 
					string tempDate = "";
					if (tbPublishDate.StringValue != null)
						tempDate = tbPublishDate.StringValue;
					dtPublishDate.DateValue = ConvertDateTimeToNSDate((DateTime.Now));
					if (tempDate.Length == 0)
						tbPublishDate.StringValue = "";
					if (tbPublishDate.StringValue != null && tbPublishDate.StringValue.Length > 0)
					{
						DateTime outDate;
						if (DateTime.TryParse(tempDate, out outDate))
						{
							var setDate = ConvertDateTimeToNSDate(outDate);
							dtPublishDate.DateValue = setDate;
						}
						else
							tbPublishDate.StringValue = tempDate;
					}

				} 
				dtPublishDate.Hidden = !dtPublishDate.Hidden; 			
			};

			// Fires when the user picks a date. The text field gets the date formatted with the
			// template's DefaultDateFormat, and the picker closes.
			dtPublishDate.ValidateProposedDateValue += (sender, e) => 
			{				
				DateTime outDateTime= ConvertNsDateToDateTime(e.ProposedDateValue);
				tbPublishDate.StringValue = outDateTime.ToString(_paper.PaperTemplate.DefaultDateFormat);
				dtPublishDate.Hidden = true;
			};

			// Discards edits by reloading every field from _paper, with nulls shown as empty text;
			// nothing is saved.
			btnCancelTitle.Activated += (a, c) => 
			{
				tbTitle.StringValue = _paper.Title == null ? string.Empty : _paper.Title;                                        
				tbAuthor.StringValue = _paper.StudentName == null ? string.Empty : _paper.StudentName;                        
				tbTeacher.StringValue = _paper.Teacher == null ? string.Empty : _paper.Teacher;
				tbCourse.StringValue = _paper.CourseName == null ? string.Empty : _paper.CourseName;
				tbPublishDate.StringValue = _paper.TitlePageDate == null ? string.Empty : _paper.TitlePageDate;
			};

			btnUpdateTitle.Activated += (a, c) => 
			{
				UpdateTitle();
			};

			// Every text field routes its end-of-editing notification to HandleEditingEnded, which
			// saves only on Return.
			tbTitle.EditingEnded += (sender, e) => { HandleEditingEnded((NSNotification)sender); };
			tbAuthor.EditingEnded += (sender, e) => { HandleEditingEnded((NSNotification)sender); };
			tbTeacher.EditingEnded += (sender, e) => { HandleEditingEnded((NSNotification)sender); };
			tbCourse.EditingEnded += (sender, e) => { HandleEditingEnded((NSNotification)sender); };
			tbPublishDate.EditingEnded += (sender, e) => { HandleEditingEnded((NSNotification)sender); };

			// Tab order runs through the five fields to the update button and back to the title,
			// forming a closed loop.
			tbTitle.NextKeyView = tbAuthor;
			tbAuthor.NextKeyView = tbTeacher;
			tbTeacher.NextKeyView = tbCourse;
			tbCourse.NextKeyView = tbPublishDate;
			tbPublishDate.NextKeyView = btnUpdateTitle;
			btnUpdateTitle.NextKeyView = tbTitle;

			AccessibilityHelper.SetAccessibilityLabel(btnCancelTitle, "Cancel Title Page Changes");
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Saves only when at least one field differs from _paper; focus returns to the main window
		/// either way.
		/// </summary>
		public void UpdateTitle()
		{
			if (DidPaperDataChange())
			{
				var service = new PaperService(PlatformExtensions.App.Context);
				// SetPaperFromView writes into the _paper instance itself, so the edits are
				// already in _paper before the service call.
				var paper = SetPaperFromView();
				paper = service.UpdateTitlePage(paper);
				PlatformExtensions.Sync();
				if (service.Errors.Count == 0)
				{
					_paper = paper;
					PlatformExtensions.App.Context.MainWindowController.RefreshPaper(paper);
					PlatformExtensions.App.Context.MainWindowController.SetPaperTitle(paper.DisplayName);
				}
				else
				{
					// Reloading by LocalPaperID discards the rejected edits that SetPaperFromView
					// wrote into _paper.
					_paper = new PaperService(PlatformExtensions.App.Context).GetPaper(_paper.LocalPaperID);
					string label1 = "";
					string label2 = "";
					string message = null;
					string paperName = null;

					// Only the first error's type picks the wording. RequiredFieldMissed gets the
					// service message, a file-name prompt and the current title. Any other type
					// gets a "Required Fields" heading with the message list.
					if (service.Errors[0].ErrorType == Enums.ErrorMessageType.RequiredFieldMissed) 
					{
						label1 = service.ErrorListMessage;
						label2 = "It looks like you already have a file named";
						message = "To update your Paper you need to enter a different File Name or adjust the other file.  We do not condone sending files to \"live with the fishes.\"";
						paperName = tbTitle == null ? string.Empty : tbTitle.StringValue;
					}
					else
					{
						label1 = "Required Fields";
						label2 = service.ErrorListMessage;
					}					

					// The overlay is added straight onto the main window's content view rather
					// than inside this controller's view.
					var nErr = new ErrorDisplayViewController(label1, label2, message, paperName);
					PlatformExtensions.App.Context.MainWindowController.Window.ContentView.AddSubview(nErr.View);
				}
			}
			PlatformExtensions.App.Context.MainWindowController.SetFocus();
		}

		public void SetFocusOnTitle()
		{
			tbTitle.BecomeFirstResponder();
		}

		#region DateConversion
		/// <summary>
		/// Adds the NSDate's seconds since the Cocoa reference instant to that instant expressed in
		/// local time. At UTC+2 the reference becomes 02:00 local, so an NSDate 3600 s past it
		/// yields 03:00 local.
		/// </summary>
		public DateTime ConvertNsDateToDateTime(Foundation.NSDate date)
		{
			return TimeZone.CurrentTimeZone.ToLocalTime(
				new System.DateTime(2001, 1, 1, 0, 0, 0)).AddSeconds(date.SecondsSinceReferenceDate);
		}

		/// <summary>
		/// Inverse of ConvertNsDateToDateTime: subtracts the same local reference and passes the
		/// difference in seconds to NSDate.
		/// </summary>
		public NSDate ConvertDateTimeToNSDate(System.DateTime date)
		{
			var reference = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(2001, 1, 1, 0, 0, 0));
			return Foundation.NSDate.FromTimeIntervalSinceReferenceDate((date - reference).TotalSeconds);
		}
		#endregion
		#endregion

		#region Private Methods
		/// <summary>
		/// Copies the paper's five title-page strings into the fields, showing null as empty.
		/// </summary>
		void SetPaperData(Paper myPaper)
		{
			tbTitle.StringValue = myPaper.Title == null ? string.Empty : myPaper.Title;                                        
			tbAuthor.StringValue = myPaper.StudentName == null ? string.Empty : myPaper.StudentName;                        
			tbTeacher.StringValue = myPaper.Teacher == null ? string.Empty : myPaper.Teacher;
			tbCourse.StringValue = myPaper.CourseName == null ? string.Empty : myPaper.CourseName;
			tbPublishDate.StringValue = myPaper.TitlePageDate == null ? string.Empty : myPaper.TitlePageDate;
		}

		/// <summary>
		/// Uses plain string equality, so a stored null against an empty field counts as a change.
		/// For example, Teacher null with tbTeacher "" adds 1 and returns true.
		/// </summary>
		bool DidPaperDataChange()
		{
			var changeCount = 0;
			changeCount += tbTitle.StringValue == _paper.Title ? 0 : 1; 
			changeCount += tbAuthor.StringValue == _paper.StudentName ? 0 : 1;
			changeCount += tbTeacher.StringValue == _paper.Teacher ? 0 : 1;
			changeCount += tbCourse.StringValue == _paper.CourseName ? 0 : 1;
			changeCount += tbPublishDate.StringValue == _paper.TitlePageDate ? 0 : 1;
            if (changeCount > 0)
                return true;
            
            return false;
		}

		/// <summary>
		/// Returns _paper itself, not a copy, with null field values stored as empty strings.
		/// </summary>
		Paper SetPaperFromView()
		{
			Paper paperUpdated = _paper;
			paperUpdated.Title = tbTitle.StringValue == null ? string.Empty : tbTitle.StringValue;
			paperUpdated.StudentName = tbAuthor.StringValue == null ? string.Empty : tbAuthor.StringValue;
			paperUpdated.Teacher = tbTeacher.StringValue == null ? string.Empty : tbTeacher.StringValue;
			paperUpdated.CourseName = tbCourse.StringValue == null ? string.Empty : tbCourse.StringValue;
			paperUpdated.TitlePageDate = tbPublishDate.StringValue == null ? string.Empty : tbPublishDate.StringValue;

			return paperUpdated;
		}

		/// <summary>
		/// NSTextMovement in the notification's UserInfo reports how editing ended. 16 is AppKit's
		/// Return movement, so Tab, Backtab or focus loss end editing without saving.
		/// </summary>
		void HandleEditingEnded(NSNotification notification)
		{
			var action = (Foundation.NSNumber)notification.UserInfo.ObjectForKey((NSString)"NSTextMovement");

			if (action.Int32Value == 16) { UpdateTitle(); }
		}

		/// <summary>
		/// MLA colours the labels and enables the inputs. APA greys every label and disables all
		/// inputs, including the date icon. Any other type keeps the nib's settings.
		/// </summary>
		void SetTextDisplay(PaperType paperType)
		{
			switch (paperType)
			{
				case PaperType.MLA:
					lblAuthor.TextColor = NSColor.FromRgb(39, 102, 155);
					lblCourse.TextColor = NSColor.FromRgb(39, 102, 155);
					lblTeacher.TextColor = NSColor.FromRgb(39, 102, 155);
					lblPublishDate.TextColor = NSColor.FromRgb(39, 102, 155);

					tbAuthor.Enabled = true;
					tbCourse.Enabled = true;
					tbTeacher.Enabled = true;
					tbPublishDate.Enabled = true;
					break;
				
				case PaperType.APA:
					lblRequired.TextColor = NSColor.FromRgb(165, 165, 165);
					lblEditInfo.TextColor = NSColor.FromRgb(165, 165, 165);

					lblTitle.TextColor = NSColor.FromRgb(165, 165, 165);
					lblAuthor.TextColor = NSColor.FromRgb(165, 165, 165);
					lblCourse.TextColor = NSColor.FromRgb(165, 165, 165);
					lblTeacher.TextColor = NSColor.FromRgb(165, 165, 165);
					lblPublishDate.TextColor = NSColor.FromRgb(165, 165, 165);

					tbTitle.Enabled = false;
					tbAuthor.Enabled = false;
					tbCourse.Enabled = false;
					tbTeacher.Enabled = false; 
					tbPublishDate.Enabled = false; 
					tbPublishDateIcon.Enabled = false; 

					break;
				default:
					break;
			}
		}
		#endregion

		#region Outlets
		/// <summary>
		/// Outlets are connected from the nib when the view loads and are null before that.
		/// </summary>
		[Outlet]
		NSButton btnCancelTitle { get; set; }

		[Outlet]
		NSButton btnUpdateTitle { get; set; }

		[Outlet]
		NSDatePicker dtPublishDate { get; set; }

		[Outlet]
		NSTextField lblAuthor { get; set; }

		[Outlet]
		NSTextField lblCourse { get; set; }

		[Outlet]
		NSTextField lblEditInfo { get; set; }

		[Outlet]
		NSTextField lblPublishDate { get; set; }

		[Outlet]
		NSTextField lblRequired { get; set; }

		[Outlet]
		NSTextField lblTeacher { get; set; }

		[Outlet]
		NSTextField lblTitle { get; set; }

		[Outlet]
		NSTextField tbAuthor { get; set; }

		[Outlet]
		NSTextField tbCourse { get; set; }

		[Outlet]
		NSTextField tbPublishDate { get; set; }

		[Outlet]
		NSButton tbPublishDateIcon { get; set; }

		[Outlet]
		NSTextField tbTeacher { get; set; }

		[Outlet]
		NSTextField tbTitle { get; set; }

		/// <summary>
		/// Disposes each connected outlet and nulls it; the null checks let repeated calls skip
		/// outlets already released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (tbTitle != null)
			{
				tbTitle.Dispose();
				tbTitle = null;
			}

			if (tbAuthor != null)
			{
				tbAuthor.Dispose();
				tbAuthor = null;
			}

			if (tbTeacher != null)
			{
				tbTeacher.Dispose();
				tbTeacher = null;
			}

			if (tbCourse != null)
			{
				tbCourse.Dispose();
				tbCourse = null;
			}

			if (tbPublishDate != null)
			{
				tbPublishDate.Dispose();
				tbPublishDate = null;
			}

			if (tbPublishDateIcon != null)
			{
				tbPublishDateIcon.Dispose();
				tbPublishDateIcon = null;
			}

			if (dtPublishDate != null)
			{
				dtPublishDate.Dispose();
				dtPublishDate = null;
			}

			if (btnUpdateTitle != null)
			{
				btnUpdateTitle.Dispose();
				btnUpdateTitle = null;
			}

			if (btnCancelTitle != null)
			{
				btnCancelTitle.Dispose();
				btnCancelTitle = null;
			}

			if (lblRequired != null)
			{
				lblRequired.Dispose();
				lblRequired = null;
			}

			if (lblEditInfo != null)
			{
				lblEditInfo.Dispose();
				lblEditInfo = null;
			}

			if (lblTitle != null)
			{
				lblTitle.Dispose();
				lblTitle = null;
			}

			if (lblAuthor != null)
			{
				lblAuthor.Dispose();
				lblAuthor = null;
			}

			if (lblCourse != null)
			{
				lblCourse.Dispose();
				lblCourse = null;
			}

			if (lblTeacher != null)
			{
				lblTeacher.Dispose();
				lblTeacher = null;
			}

			if (lblPublishDate != null)
			{
				lblPublishDate.Dispose();
				lblPublishDate = null;
			}
		}
		#endregion
	}

	#region EditPaper_TitlePage_TOCSectionView
	/// <summary>
	/// View class registered for a table-of-contents title section. Its constructors cover creation
	/// from a native handle and from nib decoding, and its Initialize does nothing.
	/// </summary>
	[Register("EditPaper_TitlePage_TOCSectionView")]
	public class EditPaper_TitlePage_TOCSectionView : NSView
	{
		public EditPaper_TitlePage_TOCSectionView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public EditPaper_TitlePage_TOCSectionView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}
	#endregion
}
