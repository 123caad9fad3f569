/*
 * Edits a paper's title-page fields and saves them through PaperService. ViewDidLoad copies the
 * paper held in _paper into the text fields and wires the handlers. UpdateTitle runs from the
 * Update button or from Return in any field: it writes changed fields back, reloads the stored
 * paper, and then either refreshes the main window or shows an error. An icon toggles a date
 * picker that fills the publish-date field. The paper's type decides whether the fields are
 * editable.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using static CALDATRO.Model.Enums;
using TimeZone = System.TimeZone;
using CALDATRO.Client;
using CALDATRO.Engine;
using Serilog;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac
{
    [Register("EditPaper_TitlePage_TitleSectionViewController")]
    public partial class EditPaper_TitlePage_TitleSectionViewController : NSViewController
    {
        /// <summary>
        /// The paper being edited. ViewDidLoad, Cancel and DidPaperDataChange read it;
        /// SetPaperFromView replaces it with the stored copy, and a successful UpdateTitle replaces
        /// it with the saved result.
        /// </summary>
        Paper _paper;

        #region Constructors

        // Called when created from unmanaged code
        public EditPaper_TitlePage_TitleSectionViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public EditPaper_TitlePage_TitleSectionViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        //Call to load from the XIB/NIB file
        public EditPaper_TitlePage_TitleSectionViewController(Paper myPaper) : base("EditPaper_TitlePage_TitleSectionView", NSBundle.MainBundle)
        {
            // Must be set before Initialize, because Initialize's View access runs ViewDidLoad,
            // which reads _paper.
            _paper = myPaper;
            Initialize();
        }

        //Shared initialization code
        void Initialize()
        {
            // Reading View forces the nib to load, so ViewDidLoad has already run by the time each
            // constructor returns.
            this.View.SetNSViewBackgroundColor(NSColor.Clear);
        }
        #endregion

        public new EditPaper_TitlePage_TitleSectionView View
        {
            get { return (EditPaper_TitlePage_TitleSectionView)base.View; }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            //Buttons
            btnCancelTitle.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14F);
            btnUpdateTitle.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14F);

            //Populate the fields
            SetPaperData(_paper);

            //Set the block/paper mode
            SetTextDisplay(_paper.PaperType);

            // Each edit of the title regenerates the running head from PaperEngine and replaces
            // whatever was typed there. The assignment is made in code, so the running-head
            // Changed handler below does not run for it.
            tbTitle.Changed += (a, c) =>
            {
                PaperEngine pEngine = new PaperEngine();
                tbRunningHead.StringValue = pEngine.GetDefaultRunningHead(tbTitle.StringValue);
            };

            //Limit Running Head
            tbRunningHead.Changed += (a,c) => 
            {
                // Keeps the 50-character limit on every keystroke: a 55-character value keeps
                // characters 0 to 49, then the whole value is upper-cased, so "Short title"
                // becomes "SHORT TITLE".
                if (tbRunningHead.StringValue.Length > 50)
                {
                    tbRunningHead.StringValue = tbRunningHead.StringValue.Substring(0,50);
                }

                tbRunningHead.StringValue = tbRunningHead.StringValue.ToUpper();
            };

            //Open publish date calendar
            tbPublishDateIcon.Activated += (a, c) =>
            {
                // The picker is preset only when it opens. An empty field leaves it on today; text
                // that DateTime.TryParse accepts under the current culture moves it to that date;
                // unparsable text keeps today and is written back unchanged.
                if(dtPublishDate.Hidden == true)
                {
                    String currentPublishDate = "";
                    if (tbPublishDate.StringValue != null)
                    {
                        currentPublishDate = tbPublishDate.StringValue;
                    }

                    // Today is the default and is overwritten below only when the field holds a
                    // parsable date.
                    dtPublishDate.DateValue = ConvertDateTimeToNSDate(DateTime.Now);

                    if(currentPublishDate.Length == 0 )
                    {
                        tbPublishDate.StringValue = "";
                    }
                    if (tbPublishDate.StringValue != null && tbPublishDate.StringValue.Length > 0)
                    {
                        DateTime temp;
                        if (DateTime.TryParse(currentPublishDate, out temp))
                        {
                            NSDate tempNsDate = ConvertDateTimeToNSDate(temp);
                            dtPublishDate.DateValue = tempNsDate;
                        }
                        else
                        {
                            tbPublishDate.StringValue = currentPublishDate; 
                        }
                    }
                }

                // Toggles visibility, so a second click on the icon closes the picker without
                // touching the field.
                dtPublishDate.Hidden = !dtPublishDate.Hidden;
            };

            //Click on a date - Required because this datepicker does not fire the "Changed" event on the click of a date within the calendar
            dtPublishDate.ValidateProposedDateValue += (object sender, NSDatePickerValidatorEventArgs e) =>
            {
                // The proposed value is left unchanged. The field receives it in the paper
                // template's DefaultDateFormat, and the picker closes until the icon is clicked
                // again.
                DateTime dateTime = ConvertNsDateToDateTime(e.ProposedDateValue);
                tbPublishDate.StringValue = dateTime.ToString(_paper.PaperTemplate.DefaultDateFormat);

                dtPublishDate.Hidden = true;
            };

            //Cancel
            btnCancelTitle.Activated += (a, c) =>
            {
                // Restores every field from _paper, which after a failed update is the stored copy
                // reloaded by SetPaperFromView; null properties show as empty.
                tbTitle.StringValue = _paper.Title == null ? string.Empty : _paper.Title;
                tbAuthor.StringValue = _paper.StudentName == null ? string.Empty : _paper.StudentName;
                tbRunningHead.StringValue = _paper.RunningHead == null ? string.Empty : _paper.RunningHead;
                tbInstitution.StringValue = _paper.Institution == null ? string.Empty : _paper.Institution;
                tbTeacher.StringValue = _paper.Teacher == null ? string.Empty : _paper.Teacher;
                tbCourse.StringValue = _paper.CourseName == null ? string.Empty : _paper.CourseName;
                tbPublishDate.StringValue = _paper.TitlePageDate == null ? string.Empty : _paper.TitlePageDate;
            };

            //Update
            btnUpdateTitle.Activated += (a, c) =>
            {
                UpdateTitle();
            };

            //Control Enter on fields
            tbTitle.EditingEnded += (sender, e) =>
            {
                // The handler's first argument carries the end-editing NSNotification, which
                // HandleEditingEnded needs for its text-movement code.
                HandleEditingEnded((NSNotification)sender);
            };
            tbAuthor.EditingEnded += (sender, e) =>
            {
                HandleEditingEnded((NSNotification)sender);
            };
            tbRunningHead.EditingEnded += (sender, e) =>
            {
                HandleEditingEnded((NSNotification)sender);
            };
            tbInstitution.EditingEnded += (sender, e) =>
            {
                HandleEditingEnded((NSNotification)sender);
            };
            tbTeacher.EditingEnded += (sender, e) =>
            {
                HandleEditingEnded((NSNotification)sender);
            };
            tbCourse.EditingEnded += (sender, e) =>
            {
                HandleEditingEnded((NSNotification)sender);
            };
            tbPublishDate.EditingEnded += (sender, e) =>
            {
                HandleEditingEnded((NSNotification)sender);
            };

            //Tabbing order
            tbTitle.NextKeyView = tbRunningHead;
            // Together with the title's link above, these links make Tab cycle through title,
            // running head, author, institution, teacher, course, date, Update and back to title;
            // Cancel is outside the loop.
            tbRunningHead.NextKeyView = tbAuthor;
            tbAuthor.NextKeyView = tbInstitution;
            tbInstitution.NextKeyView = tbTeacher;
            tbTeacher.NextKeyView = tbCourse;
            tbCourse.NextKeyView = tbPublishDate;
            tbPublishDate.NextKeyView = btnUpdateTitle;
            btnUpdateTitle.NextKeyView = tbTitle;

            AccessibilityHelper.SetAccessibilityLabel(btnCancelTitle, "Cancel Title Page Changes");
        }

        /// <summary>
        /// Saves only when DidPaperDataChange finds a difference. In every case focus returns to
        /// the main window at the end, so Return on an unchanged field just refocuses.
        /// </summary>
        public void UpdateTitle()
        {
            if (DidPaperDataChange() == true)
            {
                PaperService paperService = new PaperService(App.Context);

                // SetPaperFromView also reloads _paper from the store, so after a failure _paper
                // holds the stored values rather than the ones shown before the edit.
                Paper paper = SetPaperFromView();
                paper = paperService.UpdateTitlePage(paper);

                //Bring paper up to speed - Possible the Bookmark was just created
                PlatformExtensions.Sync();

                // Success needs an empty Errors list. Because this branch takes the zero case, the
                // Errors[0] read further down always has an element.
                if (paperService.Errors.Count == 0)
                {
                    _paper = paper;
                    //Update the local context
                    App.Context.MainWindowController.RefreshPaper(paper);

                    //Set the Title
                    App.Context.MainWindowController.SetPaperTitle(paper.DisplayName);
                }
                else if (paperService.Errors.Where(x => x.ErrorType == Enums.ErrorMessageType.PaperMissingBookmark).ToList().Count > 0)
                {
                    // A missing bookmark wins over any other errors in the same list.
                    var errorWindowController = new ErrorWindowController(ErrorWindowController.ErrorType.MissingBookmark, paper);
                    errorWindowController.Window.MakeKeyAndOrderFront(App.Context.MainWindowController);
                }
                else {
                    string errorTitle = "";
                    string errorLabel = "";
                    string errorLabel2 = null;
                    string errorLabel3 = null;

                    // Only the first error decides the message. A duplicate title shows the typed
                    // title as the file name; anything else is listed under Required Fields
                    // through ErrorListMessage.
                    if (paperService.Errors[0].ErrorType == ErrorMessageType.DuplicatePaperTitle)
                    {
                        errorTitle = paperService.ErrorListMessage;
                        errorLabel = "It looks like you already have a file named";
                        errorLabel2 = "To update your Paper you need to enter a different File Name or adjust the other file.  We do not condone sending files to \"live with the fishes.\"";
                        errorLabel3 = tbTitle != null ? tbTitle.StringValue : string.Empty;
                    }
                    else
                    {
                        errorTitle = "Required Fields";
                        errorLabel = paperService.ErrorListMessage;
                    }

                    var errorView = new ErrorDisplayViewController(errorTitle, errorLabel, errorLabel2, errorLabel3);
                    // The error view is layered onto the main window's content view rather than
                    // opened as a separate window.
                    App.Context.MainWindowController.Window.ContentView.AddSubview(errorView.View);
                }
            }
            //Returns the focus to the view
            App.Context.MainWindowController.SetFocus();
        }

        #region DatePicker
        public DateTime ConvertNsDateToDateTime(NSDate date)
        {
            // NSDate counts seconds from 2001-01-01 00:00 UTC. TimeZone.ToLocalTime treats this
            // unspecified-kind value as UTC and shifts it to local time, so in a UTC-5 zone the
            // reference is 2000-12-31 19:00, and adding the seconds yields local wall-clock time.
            DateTime reference = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(2001, 1, 1, 0, 0, 0));
            DateTime convertedDate = reference.AddSeconds(date.SecondsSinceReferenceDate);
            return convertedDate;
        }

        public NSDate ConvertDateTimeToNSDate(DateTime date)
        {
            DateTime newDate = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(2001, 1, 1, 0, 0, 0));
            // Inverse of ConvertNsDateToDateTime using the same local reference, so a round trip
            // returns the original DateTime; the reference itself maps to 0 seconds.
            return NSDate.FromTimeIntervalSinceReferenceDate((date - newDate).TotalSeconds);
        }
        #endregion

        #region TextBox Controls

        public void SetFocusOnTitle()
        {
            tbTitle.BecomeFirstResponder();
        }

        private void SetPaperData(Paper myPaper)
        {
            // Null properties show as empty fields; Cancel applies the same mapping.
            tbTitle.StringValue = myPaper.Title == null ? string.Empty : myPaper.Title;
            tbAuthor.StringValue = myPaper.StudentName == null ? string.Empty : myPaper.StudentName;
            tbRunningHead.StringValue = myPaper.RunningHead == null ? string.Empty : myPaper.RunningHead;
            tbInstitution.StringValue = myPaper.Institution == null ? string.Empty : myPaper.Institution;
            tbTeacher.StringValue = myPaper.Teacher == null ? string.Empty : myPaper.Teacher;
            tbCourse.StringValue = myPaper.CourseName == null ? string.Empty : myPaper.CourseName;
            tbPublishDate.StringValue = myPaper.TitlePageDate == null ? string.Empty : myPaper.TitlePageDate;
        }

        private bool DidPaperDataChange()
        {
            // Counts the fields whose text differs from _paper under ordinal string comparison,
            // and any nonzero count means a change. A null property next to an empty field counts
            // as a difference, as with a paper whose Teacher is null and whose teacher field is
            // blank.
            int anyChange = 0;

            anyChange +=    tbTitle.StringValue != _paper.Title ? 1 : 0;
            anyChange +=    tbAuthor.StringValue != _paper.StudentName ? 1 : 0;
            anyChange +=    tbRunningHead.StringValue != _paper.RunningHead ? 1 : 0;
            anyChange +=    tbInstitution.StringValue != _paper.Institution ? 1 : 0;
            anyChange +=    tbTeacher.StringValue != _paper.Teacher ? 1 : 0;
            anyChange +=    tbCourse.StringValue != _paper.CourseName ? 1 : 0;
            anyChange +=    tbPublishDate.StringValue != _paper.TitlePageDate ? 1 : 0;

            if (anyChange > 0)
                return true;
            else
                return false;
        }

        private Paper SetPaperFromView()
        {
            // myPaper is taken from _paper before the reload below, and it, not the reloaded copy,
            // carries the view's values to UpdateTitlePage.
            Paper myPaper = _paper;

            myPaper.Title = tbTitle.StringValue == null ? string.Empty : tbTitle.StringValue;
            myPaper.StudentName = tbAuthor.StringValue == null ? string.Empty : tbAuthor.StringValue ;
            myPaper.RunningHead = tbRunningHead.StringValue == null ? string.Empty : tbRunningHead.StringValue ;
            myPaper.Institution = tbInstitution.StringValue == null ? string.Empty : tbInstitution.StringValue ;
            myPaper.Teacher = tbTeacher.StringValue == null ? string.Empty : tbTeacher.StringValue ;
            myPaper.CourseName = tbCourse.StringValue == null ? string.Empty : tbCourse.StringValue;
            myPaper.TitlePageDate = tbPublishDate.StringValue == null ? string.Empty : tbPublishDate.StringValue;

            //Grab the latest paper object from the database so that there is no chance of losing bookmarks or mark and adding them back in
            PaperService ps = new PaperService(App.Context);
            // The reload comes after myPaper is filled, so afterwards _paper reflects the store
            // rather than the edited fields.
            _paper = ps.GetPaper(_paper.LocalPaperID);

            return myPaper;
        }

        /// <summary>
        /// Ending editing by Tab or by clicking elsewhere reports a different movement code, so
        /// only Return triggers a save.
        /// </summary>
        private void HandleEditingEnded(NSNotification notification)
        {
            // Access the NSTextMovement value
            var textMovementValue = ((NSNumber)notification.UserInfo.ObjectForKey((NSString)"NSTextMovement")).Int32Value;

            // Check if the movement value is 16 (which represents pressing Enter)
            if (textMovementValue == 16)
            {
                UpdateTitle();
            }
        }
        #endregion

        private void SetTextDisplay(PaperType paperType)
        {

            // Body papers get blue labels and editable fields; the title field and the date icon
            // keep their nib state here.
            if (paperType == PaperType.Body)
            {
                lblAuthor.TextColor = NSColor.FromRgb(39, 102, 155);
                lblCourse.TextColor = NSColor.FromRgb(39, 102, 155);
                lblTeacher.TextColor = NSColor.FromRgb(39, 102, 155);
                lblOptional.TextColor = NSColor.FromRgb(39, 102, 155);
                lblInstitution.TextColor = NSColor.FromRgb(39, 102, 155);
                lblPublishDate.TextColor = NSColor.FromRgb(39, 102, 155);
                lblRunningHead.TextColor = NSColor.FromRgb(39, 102, 155);
                lblOptionalInfo.TextColor = NSColor.FromRgb(39, 102, 155);

                tbAuthor.Enabled = true;
                tbCourse.Enabled = true;
                tbTeacher.Enabled = true;
                tbInstitution.Enabled = true;
                tbPublishDate.Enabled = true;
                tbRunningHead.Enabled = true;
            }
            else if (paperType == PaperType.Block)
            {
                #region Text Field Labels
                // Block papers grey out every label, header included, and disable all fields plus
                // the date icon, making the section read-only. Any other paper type keeps the nib
                // defaults.
                lblTitleHeader.TextColor = NSColor.FromRgb(165, 165, 165);
                lblRequired.TextColor = NSColor.FromRgb(165, 165, 165);
                lblEditInfo.TextColor = NSColor.FromRgb(165, 165, 165);
                lblTitle.TextColor = NSColor.FromRgb(165, 165, 165);
                lblAuthor.TextColor = NSColor.FromRgb(165, 165, 165);
                lblCourse.TextColor = NSColor.FromRgb(165, 165, 165);
                lblTeacher.TextColor = NSColor.FromRgb(165, 165, 165);
                lblOptional.TextColor = NSColor.FromRgb(165, 165, 165);
                lblInstitution.TextColor = NSColor.FromRgb(165, 165, 165);
                lblPublishDate.TextColor = NSColor.FromRgb(165, 165, 165);
                lblRunningHead.TextColor = NSColor.FromRgb(165, 165, 165);
                lblOptionalInfo.TextColor = NSColor.FromRgb(165, 165, 165);
                #endregion

                tbTitle.Enabled = false;
                tbAuthor.Enabled = false;
                tbCourse.Enabled = false;
                tbTeacher.Enabled = false;
                tbInstitution.Enabled = false;
                tbPublishDate.Enabled = false;
                tbRunningHead.Enabled = false;
                tbPublishDateIcon.Enabled = false;
            }
        }
    }
}
