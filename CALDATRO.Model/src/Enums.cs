/*
 * Collects the model's enumerations as types nested in one static class, so other code writes them
 * as Enums.PaperFormatType or Enums.EntityType, as Figure and Table do. Many enums give one number
 * several names, and C# treats those names as the same value: comparisons and casts cannot tell
 * them apart, and Enum.ToString may return any of them. Several enums use sparse or grouped
 * numbers, and some share numbering with others, so a cast between enums by number is only correct
 * where those numbers line up. The DataAnnotations import supplies the Display attributes on
 * RepeatEventEndingType.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CALDATRO.Model
{
    public static class Enums
    {
        /// <summary>
        /// NotSelected is 0, so a new or unset AgeRange field reads as NotSelected rather than as
        /// any real range.
        /// </summary>
        public enum AgeRange
        {
            NotSelected = 0,
            HighSchool = 1,
            EighteenToTwentyTwo = 2,
            TwentyThreeToTwentyNine = 3,
            ThirtyPlus = 4
        }

        /// <summary>
        /// No member is 0, so default(ApplicationType), the value of any unset field, is an unnamed
        /// 0 that Enum.IsDefined rejects.
        /// </summary>
        public enum ApplicationType
        {
            PublicSite = 1,
            SupportSite = 2,
            WebAPI = 3,
            CompleteWeb = 4,
            TurtleHead = 5,
            Store = 6
        }

        public enum AssignmentEntityType
        {
            None = 0,
            Class = 1
        }

        public enum AssignmentType
        {
            None = 0,
            Homework = 1,
            Reading = 2,
            Project = 3,
            Exam = 4,
            Lab = 5
        }

        /// <summary>
        /// As in AgeRange and CreditCardType, NotSelected takes 0, so an unset field reads as
        /// NotSelected.
        /// </summary>
        public enum BankAccountType
        {
            NotSelected = 0,
            Checking = 1,
            Savings = 2
        }

        /// <summary>
        /// No member is 0 here either, so the default value has no name.
        /// </summary>
        public enum CalendarType
        {
            Normal = 1,
            TimeMap = 2,
            Holiday = 3
        }

        /// <summary>
        /// Backed by a byte, so stored values fit in 0 to 255; it has no member for 0, the default.
        /// </summary>
        public enum CalendarView : byte
        {
            Month = 1, 
            Week = 2,
            Day = 3,
            Agenda = 4
        }

        /// <summary>
        /// None is 7, not 0, so the default value of this enum is NotDirectQuote, not None.
        /// </summary>
        public enum CitationQuotationLocationType
        {
            NotDirectQuote = 0,
            PageNumber = 1,
            ParagraphNumber = 2,
            ChapterNumber = 3,
            FigureNumber = 4,
            TableNumber = 5,
            ExpressionNumber = 6,
            None = 7,
            SectionNumber = 8,
            /// <summary>
            /// These short names are aliases of the *Number members above and carry the same
            /// values; for example, Page and PageNumber are both 1. Other then takes 9, the next
            /// number after SectionNumber's 8.
            /// </summary>
            NotQuote = NotDirectQuote,
            Page = PageNumber,
            Paragraph = ParagraphNumber,
            Chapter = ChapterNumber,
            Figure = FigureNumber,
            Table = TableNumber,
            Expression = ExpressionNumber,
            Sec = SectionNumber,
            Other = 9
        }

        /// <summary>
        /// Numbers are sparse: 1 to 5, 11, 12, 17, 18 and 25 have no member, so casting those ints
        /// gives an unnamed value. Unknown is 0 and is the default.
        /// </summary>
        public enum CitationType
        {
            Unknown = 0,
            Standard = 6,
            APAChapterVerse = 7,
            APANoPageOrVerse = 8,
            APAClassical = 9,
            APALetterCollection = 10,
            MLAVersePlaysPoems = 13,
            MLAClassical = 14,
            MLASacredText = 15,
            MLAMultiVolume = 16,
            MLAIdentifier = 19,
            MLALetter = 20,
            MLAComicStrip = 21,
            MLAInterview = 22,
            MLAMemo = 23,
            MLACorrespondence = 24,
            MLAGreekRoman = 26,
            MLATimeBasedMedia = 27,
            /// <summary>
            /// Aliases of the members above; for example, APA_General and MlaPaper both equal
            /// Standard, 6. A switch can list only one name per value, because a second case with
            /// an alias is a duplicate case label.
            /// </summary>
            APA_General = Standard,
            MlaPaper = Standard,
            APA_HolyWorks = APAChapterVerse,
            ChapterVerseApa = APAChapterVerse,
            APA_Play = APANoPageOrVerse,
            NoPageOrVerseApa = APANoPageOrVerse,
            APA_Classical = APAClassical,
            ClassicalApa = APAClassical,
            APA_Letter = APALetterCollection,
            LetterCollectionApa = APALetterCollection,
            MLA_VersePlayPoem = MLAVersePlaysPoems,
            VersePlayPoemMla = MLAVersePlaysPoems,
            MLA_Classical = MLAClassical,
            ClassicalMla = MLAClassical,
            SacredTextsMla = MLASacredText,
            MLA_MultiVolume = MLAMultiVolume,
            MultiVolumeMla = MLAMultiVolume,
            MlaLetter = MLALetter,
            InterviewMla = MLAInterview,
            MLA_Greek_StandardText = MLAGreekRoman,
            GreekRomanMla = MLAGreekRoman,
            MLA_TimeBased = MLATimeBasedMedia,
            TimeBasedMediaMla = MLATimeBasedMedia,
            /// <summary>
            /// New members after the aliases continue from 28, past MLATimeBasedMedia's 27.
            /// </summary>
            APA_Hyperlink = 28,
            APA_Manuscript = 29,
            MLA_Manuscript = 30,
            MlaPresentation = 31,
            MlaThesis = 32,
            MlaReport = 33,
            MlaSong = 34
        }

        public enum ClassScheduleType
        {
            Lecture = 1,
            Lab = 2
        }

        /// <summary>
        /// None is 0, so an unset provider reads as None.
        /// </summary>
        public enum CloudFileStorageProvider
        {
            None = 0,
            Dropbox = 1
        }
        
        public enum CloudFolderItemType
        {
            Folder = 1,
            File = 2
        }

        /// <summary>
        /// Same numbers as SupportConversationStatus, but int-backed, so converting between the two
        /// needs an explicit cast.
        /// </summary>
        public enum ConversationStatus
        {
            Unopened = 1,
            Opened = 2,
            Closed = 3
        }

        public enum CreditCardType
        {
            NotSelected = 0,
            Visa = 1,
            MasterCard = 2,
            AmericanExpress = 3,
            Discover = 4
        }

        /// <summary>
        /// Byte-backed; None is 0, so an unset level reads as None.
        /// </summary>
        public enum CurrentSubscriptionLevel : byte
        {
            None = 0,
            Desktop = 1,
            Online = 2,
            Complete = 3
        }

        /// <summary>
        /// Numbers run from 1 to 29 with no gaps across the regions, which only group the names. A
        /// new topic placed inside a region still needs an unused number, 30 or above; reusing a
        /// number would turn it into an alias.
        /// </summary>
        public enum CustomerHelpTopic
        {
            #region Classes

            ClassSyllabus = 1,
            ClassSchedule = 2,
            ClassAssignments = 3,
            ClassToDos = 4,

            #endregion

            #region Assignments

            AssignmentMain = 5,
            AssignmentReminder = 6,

            #endregion

            #region ToDos

            ToDoMain = 7,
            ToDoReminder = 8,

            #endregion

            #region Papers

            PaperMain = 9,
            PaperReminder = 10,

            #endregion

            #region References
            ReferenceType = 11,
            ReferenceData = 12,
            ReferenceAdditionalInfo = 13,
            #endregion

            #region TimeMap
            TimeMap = 14,
            #endregion


            #region Tags
            Tags = 15,
            #endregion

            #region Edit Assignment -> ToDos
            EditAssignmentToDos = 16,
            #endregion

            #region Paper Modal-type features
            EditPaperTitle = 17,
            EditPaperPlan = 18,
            EditPaperToDos = 19,
            EditPaperReferences = 20,
            EditPaperCitations = 21,
            EditPaperOutline = 22,
            EditPaperAbstract = 23,
            EditPaperExport = 24,
            #endregion

            #region Reference Modal-type features
            EditReferenceMain = 25,
            EditReferenceDetails = 26, 
            EditReferenceCitations = 27,
            EditReferencePapers = 28,
            #endregion

            /// <summary>
            /// Declared outside any region; its 29 follows EditReferencePapers' 28.
            /// </summary>
            ReminderMain = 29
        }

        public enum EmailAttachmentType
        {
            FilePath = 1,
            FileStream = 2
        }

        /// <summary>
        /// Numbers match EntityType for 0 to 10, and Tests matches Exam at 12. Number 11,
        /// EntityType.Tag, has no member here, so casting EntityType.Tag to this enum yields an
        /// unnamed value.
        /// </summary>
        public enum EntityController
        {
            None = 0,
            Papers = 1,
            Classes = 2,
            Assignments = 3,
            ToDos = 4,
            Reminders = 5,
            Events = 6,
            References = 7,
            Notes = 8,
            PaperSteps = 9,
            RepeatEventException = 10,
            Tests = 12
        }
        
        /// <summary>
        /// Values jump from 5 to 10, 20 and 30, so the next value cannot be inferred from the
        /// order; Other is 0 and is the default, while NA is 10.
        /// </summary>
        public enum EntityDateType
        {
            Other = 0,
            Start = 1,
            End = 2,
            Outline = 3,
            Draft = 4,
            Overdue = 5,
            NA = 10,
            StartStudyingDate = 20,
            TestDate = 30
        }
        
        /// <summary>
        /// CALDATROComplete is 0, so an unset origin reads as CALDATROComplete.
        /// </summary>
        public enum EntityOrigin
        {
            CALDATROComplete = 0,
            Google = 1
        }

        /// <summary>
        /// PaperCitation and PaperTableOfContents are aliases of Citation (13) and PaperTOC (15),
        /// not separate types. IEntity exposes this enum as its EntityType property.
        /// </summary>
        public enum EntityType
        {
            None = 0,
            Paper = 1,
            Class = 2,
            Assignment = 3,
            Task = 4,
            Reminder = 5,
            Event = 6,
            Reference = 7,
            Note = 8,
            PaperStep = 9,
            RepeatEventException = 10,
            Tag = 11,
            Exam = 12,
            Citation = 13,
            PaperReference = 14,
            PaperTOC = 15,
            PaperCitation = Citation,
            PaperTableOfContents = PaperTOC
        }

        /// <summary>
        /// Aliases collapse onto 0, 1, 7, 8 and 11. DuplicatePaperTitle, FileNameAlreadyExists and
        /// FileExists are all 8. Warning is 12 and IncorrectPassword is 14, so 13 has no member.
        /// </summary>
        public enum ErrorMessageType
        {
            Generic = 0,
            ValidationError = 1,
            DatabaseError = 2,
            InvalidAccount = 3,
            UnauthorizedAccount = 4,
            ExpiredAccount = 5,
            NoConnection = 6,
            ManuallyEditedReferencePage = 7,
            FileExists = 8,
            FreeTrialAlreadyStarted = 9,
            ProductAlreadyOwned = 10,
            MissingBookmark = 11,
            General = Generic,
            RequiredFieldMissed = ValidationError,
            FileNameAlreadyExists = FileExists,
            PaperMissingBookmark = MissingBookmark,
            ManuallyEnteredReferenceFound = ManuallyEditedReferencePage,
            Warning = 12,
            DuplicatePaperTitle = FileExists,
            IncorrectPassword = 14,
            ManualEntryRefCitationRemoved = 15,
            SyncedReference = 16
        }
        
        /// <summary>
        /// Uses the same numbers and names as SyncStatus for 0 to 4, so a cast between the two maps
        /// each member to the one with the same name.
        /// </summary>
        public enum ImportStatus
        {
            NoChange = 0,
            Added = 1,
            Updated = 2,
            Error = 3,
            Deleted = 4
        }

        /// <summary>
        /// Byte-backed; Unknown is 0 and is the default.
        /// </summary>
        public enum KBArticleViewSource : byte
        {
            Unknown = 0, 
            MostPopular = 1,
            Featured = 2,
            LastModified = 3,
            FAQ = 4,
            MobileHelp = 5
        }

        /// <summary>
        /// Byte-backed with no 0 member, so an unset visibility has no name.
        /// </summary>
        public enum KBVisibility : byte
        {
            PrivateVisibility = 1,
            PublicVisibility = 2
        }

        public enum LogDataType
        {
            Information = 1,
            Cookies = 2,
            FormFields = 3,
            QueryStringVariables = 4,
            ServerVariables = 5,
            BrowserInformation = 6,
            SessionVariables = 7
        }

        public enum LogType
        {
            ExceptionLog = 1,
            ErrorLog = 2,
            InfoLog = 3
        }

        /// <summary>
        /// Base states run from 0 to 14. The aliases that follow reuse them (None is Unknown, Ok is
        /// Success, Failure is Error, and so on), and new states continue from 15 to 25. A status
        /// compared against Ok is true for Success, since both are 1.
        /// </summary>
        public enum LoginStatus
        {
            Unknown = 0,
            Success = 1,
            Unauthorized = 2,
            Expired = 3,
            ConnectionFailed = 4,
            Error = 5,
            InvalidHardware = 6,
            InvalidActivation = 7,
            TrialExpired = 8,
            ProductNotPurchased = 9,
            PhoneHomeInXDays = 10,
            ActivationsExceeded = 11,
            InvalidVersionForLicense = 12,
            NoConnection = 13, 
            Kill = 14,
            None = Unknown,
            Ok = Success,
            Failure = Error,
            TrialOver = TrialExpired,
            TooManyActivations = ActivationsExceeded,
            OldVersion = InvalidVersionForLicense,
            KillVersion = Kill,
            NoServerConnection = ConnectionFailed,
            NoUpdateLicenseNotActivated = InvalidActivation,
            NoConnectionPhoneHome = PhoneHomeInXDays,
            Warning = 15,
            DbError = 16,
            NoLicenseType = 17,
            NoLicenseKey = 18,
            LicenseNotRegistered = 19,
            LoginError = 20,
            TrialStarted = 21,
            SoftwareLicensed = 22,
            SoftwareUnlicensed = 23,
            NoUpdateUpdateAvailable = 24,
            NoUpdateUpdateRequired = 25
        }

        public enum LookupType
        {
            EntityType = 1
        }

        public enum NewsMessageLevel
        {
            Warning = 1,  
            Caution = 2,  
            Information = 3 
        }
        
        /// <summary>
        /// Other is 0. Daily and Weekly use the same numbers, 1 and 2, as SummaryEmailType.
        /// </summary>
        public enum NotificationType
        {
            Other = 0, 
            Daily = 1,
            Weekly = 2
        }

        /// <summary>
        /// Byte-backed. FreeTrial is 2 here but 1 in CALDATRODesktopRole and CALDATROOnlineRole, so
        /// the same name cannot be carried across these role enums by number.
        /// </summary>
        public enum CALDATROCompleteRole : byte
        {
            NotStarted = 0,
            PreReleaseTrial = 1,
            FreeTrial = 2,
            CALDATROProductivity = 3,
            CALDATROPapersProductivity = 4,
            CALDATROComplete = 5
        }
        
        public enum CALDATRODesktopRole
        {
            NotStarted = 0,
            FreeTrial = 1,
            FullAccess = 2,
            Support = 3
        }

        public enum CALDATROOnlineRole
        {
            NotStarted = 0,
            FreeTrial = 1,
            FullAccess = 2
        }

        /// <summary>
        /// FromDashboard and FromList are aliases of Home and Papers.
        /// </summary>
        public enum PaperCreationLocation
        {
            Home = 1,
            Papers = 2,
            Import = 3,
            FromDashboard = Home,
            FromList = Papers
        }

        public enum PaperEntityType
        {
            None = 0,
            Class = 1,
            Assignment = 2
        }

        public enum PaperExportDesktopTemplate
        {
            None = 0,
            PC = 1,
            Mac = 2
        }

        public enum PaperExportType
        {
            Email = 1,
            Download = 2
        }

        public enum PaperFileType
        {
            DOCX = 1,
            DOC = 2,
            PDF = 3,
            RTF = 4
        }

        /// <summary>
        /// APA is 1 and MLA is 2 here, while PaperFormatVersion uses 2 for APA and 6 for MLA, so
        /// casting a number from one enum to the other changes its meaning. Abd5 is an alias of
        /// MLA, and Abd4Legacy has its own value, 4.
        /// </summary>
        public enum PaperFormatType
        {
            None = 0,
            APA = 1,
            MLA = 2,
            Chicago = 3,
            Apa = APA,
            Abd4Legacy = 4,
            Abd5 = MLA
        }

        /// <summary>
        /// APA, Apa, ApaPaper, APASixth and similar names all resolve to APA6 (2). MLA, MLAEighth
        /// and MlaWorksCited resolve to MLA8 (6), not MLA7. ApaOnline, LOC2014, Abd4Paper and
        /// Abd4Online continue at 7 to 10.
        /// </summary>
        public enum PaperFormatVersion
        {
            None = 0,
            APA5 = 1,
            APA6 = 2,
            MLA7 = 3,
            Chicago15AuthorDate = 4,
            Chicago15NoteBibliography = 5,
            MLA8 = 6,
            APA1 = APA6,
            APA = APA6,
            Apa = APA6,
            ApaPaper = APA6,
            APASixth = APA6,
            WRCUST = APA6,
            MLASeventh = MLA7,
            MlaParenthetical = MLA7,
            MLA = MLA8,
            MLAEighth = MLA8,
            MlaWorksCited = MLA8,
            LCCN2006 = MLA8,
            ApaOnline = 7,
            LOC2014 = 8,
            Abd4Paper = 9,
            Abd4Online = 10,
            Abd5 = MLA8
        }
        
        /// <summary>
        /// Values 1 to 4 match ReferenceSortOrder, but 5 is Status_Title here and Manual there.
        /// </summary>
        public enum PaperSortOrder 
        {
            NameAtoZ = 1,
            NameZtoA = 2,
            ModifedRecentFirst = 3,
            ModifiedRecentLast = 4,
            TitleASC = NameAtoZ,
            Alphabetically = NameAtoZ,
            Title_Status = NameAtoZ,
            TitleDESC = NameZtoA,
            LastModifiedDESC = ModifedRecentFirst,
            Modified_Status_Title = ModifedRecentFirst,
            LastModifiedASC = ModifiedRecentLast,
            Status_Title = 5,
            APA_MLA_Title_Status = 6,
            DateOpenedDescending = 7
        }

        /// <summary>
        /// Mac is 2, as in Platform, but Complete is 1 here and 5 in Platform, so these values
        /// cannot be cast between the two enums.
        /// </summary>
        public enum PaperSource
        {
            Complete = 1,
            Mac = 2
        }

        /// <summary>
        /// step_complete is 0, so default(PaperStepStatus), including any unset field, reads as
        /// step_complete.
        /// </summary>
        public enum PaperStepStatus
        {
            step_complete = 0,
            step_current = 1,
            step_notcomplete = 2
        }

        /// <summary>
        /// The weights of Step1 to Step13 add up to 100 (2+3+3+4+1+40+15+10+15+2+3+1+1), so
        /// changing one changes that total. Several steps share a value: Step2, Step3 and Step11
        /// are 3; Step5, Step12 and Step13 are 1; Step7 and Step9 are 15; Step1 and Step10 are 2.
        /// That makes those names aliases, and Enum.GetName on 15 may return Step7 or Step9.
        /// </summary>
        public enum PaperStepWeights
        {
            Step1 = 2,
            Step2 = 3,
            Step3 = 3,
            Step4 = 4,
            Step5 = 1,
            Step6 = 40,
            Step7 = 15,
            Step8 = 10,
            Step9 = 15,
            Step10 = 2,
            Step11 = 3,
            Step12 = 1,
            Step13 = 1
        }

        /// <summary>
        /// APA styles occupy 1 to 24 and MLA styles 101 to 120, leaving room between the blocks.
        /// The unversioned names after the regions are aliases of these values.
        /// </summary>
        public enum PaperStyle
        {
            #region APA
            APA6_Base = 1,
            APA6_Abstract = 2,
            APA6_BlockQuoteFirstParagraph = 3,
            APA6_BlockQuoteSubsequentParagraph = 4,
            APA6_Heading1 = 5,
            APA6_Heading2 = 6,
            APA6_Heading3 = 7,
            APA6_Heading4 = 8,
            APA6_Heading5 = 9,
            APA6_HeadingCenter = 10,
            APA6_PageHeading = 11,
            APA6_Reference = 12,
            APA6_RunningHead = 13,
            APA6_HeadingCenterIncludedInTOC = 14,
            APA6_Annotation = 15,
            APA6_OutlineLevel1 = 16,
            APA6_OutlineLevel2 = 17,
            APA6_OutlineLevel3 = 18,
            APA6_OutlineLevel4 = 19,
            APA6_OutlineLevel5 = 20,
            APA6_OutlineLevel6 = 21,
            APA6_OutlineLevel7 = 22,
            APA6_OutlineLevel8 = 23,
            APA6_OutlineLevel9 = 24,
            #endregion

            #region MLA
            MLA7_Base = 101,
            MLA7_Heading1 = 102,
            MLA7_Heading2 = 103,
            MLA7_Heading3 = 104,
            MLA7_Heading4 = 105,
            MLA7_Heading5 = 106,
            MLA7_HeadingCenter = 107,
            MLA7_PageHeading = 108,
            MLA7_Reference = 109,
            MLA7_TitleInfo = 110,
            MLA7_HeadingCenterIncludedInTOC = 111,
            MLA7_Annotation = 112,
            MLA7_OutlineLevel1 = 113,
            MLA7_OutlineLevel2 = 114,
            MLA7_OutlineLevel3 = 115,
            MLA7_OutlineLevel4 = 116,
            MLA7_OutlineLevel5 = 117,
            MLA7_OutlineLevel6 = 118,
            MLA7_OutlineLevel_BlockQuoteFirstParagraph = 119,
            MLA7_OutlineLevel_BlockQuoteSubsequentParagraph = 120,
            #endregion
            APA = APA6_Base,
            APAAbstract = APA6_Abstract,
            APABlockQuote = APA6_BlockQuoteFirstParagraph,
            APABlockQuoteSubsequentPara = APA6_BlockQuoteSubsequentParagraph,
            APAHeading1 = APA6_Heading1,
            APAHeading2 = APA6_Heading2,
            APAHeading3 = APA6_Heading3,
            APAHeading4 = APA6_Heading4,
            APAHeading5 = APA6_Heading5,
            APAHeadingCenter = APA6_HeadingCenter,
            APAPageHeading = APA6_PageHeading,
            APAReference = APA6_Reference,
            APARunningHead = APA6_RunningHead,
            APATitleInToc = APA6_HeadingCenterIncludedInTOC,
            APA6Annotation = APA6_Annotation,
            APA6OutlineLevel1 = APA6_OutlineLevel1,
            APA6OutlineLevel2 = APA6_OutlineLevel2,
            APA6OutlineLevel3 = APA6_OutlineLevel3,
            APA6OutlineLevel4 = APA6_OutlineLevel4,
            APA6OutlineLevel5 = APA6_OutlineLevel5,
            APA6OutlineLevel6 = APA6_OutlineLevel6,
            APA6OutlineLevel7 = APA6_OutlineLevel7,
            APA6OutlineLevel8 = APA6_OutlineLevel8,
            APA6OutlineLevel9 = APA6_OutlineLevel9,
            MLA = MLA7_Base,
            /// <summary>
            /// The MLA block-quote aliases point at the MLA7_OutlineLevel_BlockQuote members, 119
            /// and 120. The MLA outline aliases stop at level 6, matching the six MLA7 outline
            /// levels defined above.
            /// </summary>
            MLABlockQuote = MLA7_OutlineLevel_BlockQuoteFirstParagraph,
            MLABlockQuoteSubsequentPara = MLA7_OutlineLevel_BlockQuoteSubsequentParagraph,
            MLAHeading1 = MLA7_Heading1,
            MLAHeading2 = MLA7_Heading2,
            MLAHeading3 = MLA7_Heading3,
            MLAHeading4 = MLA7_Heading4,
            MLAHeading5 = MLA7_Heading5,
            MLAHeadingCenter = MLA7_HeadingCenter,
            MLAPageHeading = MLA7_PageHeading,
            MLAReference = MLA7_Reference,
            MLATitleInfo = MLA7_TitleInfo,
            MLATitleInToc = MLA7_HeadingCenterIncludedInTOC,
            MLAAnnotation = MLA7_Annotation,
            MLAOutlineLevel1 = MLA7_OutlineLevel1,
            MLAOutlineLevel2 = MLA7_OutlineLevel2,
            MLAOutlineLevel3 = MLA7_OutlineLevel3,
            MLAOutlineLevel4 = MLA7_OutlineLevel4,
            MLAOutlineLevel5 = MLA7_OutlineLevel5,
            MLAOutlineLevel6 = MLA7_OutlineLevel6
        }

        /// <summary>
        /// APA types start at 1 and MLA types at 101. Every alias collapses onto APA_ResearchPaper,
        /// APA_DiscussionPost or MLA_ResearchPaper, or MLA_DiscussionPost. The other types take 4
        /// to 13 and MLAReaction takes 103, so 3 has no member.
        /// </summary>
        public enum PaperType
        {
            APA_ResearchPaper = 1,
            APA_DiscussionPost = 2,
            MLA_ResearchPaper = 101,
            MLA_DiscussionPost = 102,
            APA = APA_ResearchPaper,
            APAResearch = APA_ResearchPaper,
            APAResearchPaper = APA_ResearchPaper,
            APA6_Paper = APA_ResearchPaper,
            APA6Paper = APA_ResearchPaper,
            Standard = APA_ResearchPaper,
            CALDATROResearchPaper = APA_ResearchPaper,
            APADiscussion = APA_DiscussionPost,
            APADiscussionPost = APA_DiscussionPost,
            APA6_DiscussionPost = APA_DiscussionPost,
            DiscussionPost = APA_DiscussionPost,
            MLA = MLA_ResearchPaper,
            MLAResearch = MLA_ResearchPaper,
            MLAResearchPaper = MLA_ResearchPaper,
            MLA8_Paper = MLA_ResearchPaper,
            MLA8Paper = MLA_ResearchPaper,
            MLADiscussion = MLA_DiscussionPost,
            MLADiscussionPost = MLA_DiscussionPost,
            MLA8_DiscussionPost = MLA_DiscussionPost,
            MLA8DiscussionPost = MLA_DiscussionPost,
            AcademicPaper = APA_ResearchPaper,
            Article = 4,
            Block = 5,
            Body = 6,
            Chapter = 7,
            Citation = 8,
            DOC = 9,
            OffTemplateCitation = 10,
            Patent = 11,
            Thesis = 12,
            CALDATROReadingResponse = 13,
            MLAReaction = 103
        }

        /// <summary>
        /// Byte-backed; None is 0, so an unset frequency reads as None.
        /// </summary>
        public enum PaymentFrequency : byte
        {
            None = 0, 
            Monthly = 1,
            Annual = 2
        }

        public enum PaymentType : byte
        {
            CreditCard = 1, 
            ECheck = 2
        }
        
        /// <summary>
        /// Any and unknown are both 0, the default, and MAC is an alias of Mac.
        /// </summary>
        public enum Platform
        {
            Any = 0,
            PC = 1,
            Mac = 2,
            iOS = 3,
            Android = 4,
            Complete = 5,
            MAC = Mac,
            unknown = Any
        }

        /// <summary>
        /// Numbers are grouped by hundreds. Additional activations are the base product plus 100
        /// (APA 1 becomes 101, MLA 2 becomes 102). Support sits in the 200s, format subscriptions
        /// in the 300s, and the remaining products at 501 to 701. MacClient is an alias of
        /// PERRLAforWordMac.
        /// </summary>
        public enum Product
        {
            None = 0,

            APA = 1,
            MLA = 2,

            APAAdditionalActivation = 101,
            MLAAdditionalActivation = 102,

            PrioritySupport = 200,
            PrioritySupportOneYear = 201,
            PrioritySupportTwoYears = 202,
            PrioritySupportLifetime = 203,

            FormatSubscriptionOneYear = 301,
            FormatSubscriptionLifetime = 302,

            CALDATROComplete = 501,           // CALDATRO Complete Windows installed application
            CALDATROCompleteAnnual = 502,     // CALDATRO Complete Annual license Windows installed application

            PERRLAforWord = 601,            // CALDATRO for Word Add-In for Windows installed application
            PERRLAforWordMac = 602,         // CALDATRO for Word Add-In for Mac installed application

            CALDATROOnline = 701,             // CALDATRO Online (browser usage)
            MacClient = PERRLAforWordMac
        }

        public enum PromotionalCodePurpose
        {
            GroupSalesDiscount = 1,
            MarketingCampaign = 2,
            TeacherEvaluation = 3,
            SupportFreebies = 4,
            FriendsOfCALDATRO = 5,
            BoxedProducts = 6,
            ReferralReward = 7
        }

        /// <summary>
        /// Byte-backed with no 0 member.
        /// </summary>
        public enum PromotionalCodeType:byte
        {
            PercentDiscount = 1,  
            FixedPrice = 2,  
            DollarDiscount = 3 
        }

        public enum PromptType
        {
            UpdateMLAVersion = 1
        }

        /// <summary>
        /// ReferenceEditor is an alias of InPaper (3).
        /// </summary>
        public enum ReferenceCreationLocation
        {
            Home = 1,
            References = 2,
            InPaper = 3,
            ReferenceEditor = InPaper
        }

        /// <summary>
        /// Name and NameWithIdentifier are aliases of NameMaker (5) and IdentifierNameMaker (6).
        /// </summary>
        public enum ReferenceRuleItemType
        {
            Item = 1,
            Question = 2,
            Literal = 3,
            Tip = 4,
            NameMaker = 5,
            IdentifierNameMaker = 6,
            Name = NameMaker,
            NameWithIdentifier = IdentifierNameMaker
        }

        /// <summary>
        /// Declared out of order: TextBox is 3 though it is listed last. Values 2, 5 and 6 match
        /// ReferenceRuleItemType's Question, NameMaker and IdentifierNameMaker, and 4 has no member
        /// here.
        /// </summary>
        public enum ReferenceItemType
        {
            Blank = 1,
            Question = 2,
            Names = 5,
            IdentifierNames = 6,
            TextBox = 3
        }

        public enum ReferenceSpecialTx
        {
            fictional = SpecialTreatments.APAElectronicIdentifier
        }

        public enum ReferenceTip
        {
            minimumLange = 0
        }

        public enum ReferenceSortOrder
        {
            NameAtoZ = 1,
            NameZtoA = 2,
            ModifedRecentFirst = 3,
            ModifiedRecentLast = 4,
            AToZ = NameAtoZ,
            Alphabetically = NameAtoZ,
            AlphabeticalAscending = NameAtoZ,
            AlphabeticalDescending = NameZtoA,
            DateDecending = ModifedRecentFirst,
            DateAscending = ModifiedRecentLast,
            Manual = 5
        }
        
        /// <summary>
        /// Paper to Task and Exam use EntityType's numbers, 1 to 4 and 12. ReminderSearchType below
        /// repeats them, but names 0 Any instead of None.
        /// </summary>
        public enum ReminderEntityType
        {
            None = 0,
            Paper = 1,
            Class = 2,
            Assignment = 3,
            Task = 4,
            Exam = 12
        }

        public enum ReminderSearchType
        {
            Any = 0,
            Paper = 1,
            Class = 2,
            Assignment = 3,
            Task = 4,
            Exam = 12,
        }

        public enum RemoveGoogleSyncOption
        {
            All = 1,
            Leave = 2,
            RemoveFuture = 3
        }

        /// <summary>
        /// The Display attributes supply labels, such as "After X Times", for code that reads
        /// DisplayAttribute in place of the member names. Never is 0, the default.
        /// </summary>
        public enum RepeatEventEndingType
        {
            [Display(Name="Never")]
            Never = 0,
            [Display(Name="After X Times")]
            AfterXTimes = 1,
            [Display(Name="On")]
            OnSpecificDate = 2
        }
        public enum RepeatEventIntervalType
        {
            Daily = 1,
            Weekly = 2,
            Monthly = 3,
            Yearly = 4
        }
        /// <summary>
        /// Values are powers of two, so several weeks can be packed into one int with bitwise OR;
        /// for example, First | Third = 1 | 4 = 5. Without a [Flags] attribute, ToString on such a
        /// combination prints 5 rather than the names.
        /// </summary>
        public enum RepeatEventMonthlyWeekInterval
        {
            First = 1,
            Second = 2,
            Third = 4,
            Fourth = 8,
            Last = 16
        }
        
        /// <summary>
        /// Sparse values (1, 2, 3, 11, 17, 18, 25) with no 0 member, so the default has no name.
        /// </summary>
        public enum SpecialTreatments
        {
            ReferenceLastNameFirst = 1,
            ReferenceFirstNameFirst = 2,
            APACitationNames = 3,
            MLACitationNames = 11,
            APAElectronicIdentifier = 17,
            APAElectronicIdentifierCitationNames = 18,
            APAReferenceFirstNameFirstMiddle = 25
        }

        public enum SummaryEmailType
        {
            Daily = 1,
            Weekly = 2
        }
        
        /// <summary>
        /// Byte-backed with no 0 member.
        /// </summary>
        public enum SupportConversationOrigin : byte
        {
            SupportRequestForm = 1,
            Email = 2,
            LoggedBySupport = 3,
            StartupApplication = 4,
            KBComment = 5,
            CALDATROComplete = 6,
            CALDATROCompleteFeedback = 7,
            PERRLAforMac = 8
        }
        
        public enum SupportConversationStatus : byte
        {
            Unopened = 1,
            Opened = 2,
            Closed = 3
        }

        public enum SyllabusType
        {
            Text = 1,
            File = 2
        }

        /// <summary>
        /// Created and Synced are aliases of Added (1) and NoChange (0), so a status set to Created
        /// compares equal to Added.
        /// </summary>
        public enum SyncStatus
        {
            NoChange = 0,
            Added = 1,
            Updated = 2,
            Error = 3,
            Deleted = 4,
            Created = Added,
            Synced = NoChange
        }

        public enum TOCIndentOption
        {
            Indent = 0,
            LeftAlign = 1
        }

        /// <summary>
        /// Nested in Enums, so it is written Enums.TaskStatus and does not clash with
        /// System.Threading.Tasks.TaskStatus. Incomplete is 0, the default.
        /// </summary>
        public enum TaskStatus
        {
            Incomplete = 0,
            Complete = 1
        }

        public enum TimeMapType
        {
            None = 0,
            School = 1,
            Work = 2,
            Personal = 3
        }

        /// <summary>
        /// Inside Enums this nested name hides System.TimeZone; elsewhere it is written
        /// Enums.TimeZone. Byte-backed with no 0 member.
        /// </summary>
        public enum TimeZone : byte
        {
            Eastern = 1,
            Central = 2,
            MountainArizona = 3,
            Mountain = 4,
            Pacific = 5,
            Alaska = 6,
            Hawaii = 7
        }
    }
}
