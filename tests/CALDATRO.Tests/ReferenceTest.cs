/*
 * Gives each reference test a signed-in program with its main window open, and a Word fake that
 * answers scripts from the ManualReferences, Annotations and ManualEdits flags. The helpers reach
 * nested controllers by taking each holder view's subviews and reading their NextResponder. They
 * press buttons with PerformClick, type text and post the change notification, and add columns to
 * tables so that rows get views. References are built through ReferenceWizard and saved with
 * ReferenceService. Papers are made by the main window, and rows are read straight from the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Engine;
using CALDATRO.Mac;
using CALDATRO.Model;
using Foundation;
using MonoDevelop.MacInterop;

namespace CALDATRO.Tests
{
    // The reference and citation jobs begin after a sign-in, in the main window the splash opens then.
    public abstract class ReferenceTest : ProgramTest
    {
        // What Word answers about this test's document.
        protected bool ManualReferences;
        protected bool Annotations;
        protected bool ManualEdits;

        /// <summary>
        /// The main window opened after sign-in. Every tab and step is reached through its content
        /// view controller.
        /// </summary>
        protected readonly MainWindowController Main;

        protected ReferenceTest()
        {
            // The licence is stored before the window opens, so the window starts signed in. The
            // fake is installed before it too, so any script the window sends gets an answer.
            SignIn();
            AppleScript.Answer = Word;
            Main = new MainWindowController();
            // Reading Window loads the window, which gives its controllers their outlets.
            _ = Main.Window;
        }

        /// <summary>
        /// A "return hasManualData" script containing "text item delimiters" answers
        /// ManualReferences, and one without them answers Annotations. A "return hasEdited" script
        /// answers ManualEdits. A "return bookmarkPos" script answers "120", and any other script
        /// gets an empty answer.
        /// </summary>
        private string Word(string script)
        {
            if (script.Contains("return hasManualData"))
            {
                return (script.Contains("text item delimiters") ? ManualReferences : Annotations) ? "true" : "false";
            }
            if (script.Contains("return hasEdited"))
            {
                return ManualEdits ? "true" : "false";
            }
            return script.Contains("return bookmarkPos") ? "120" : "";
        }

        // The view controller whose view the holder shows last.
        protected static T Shown<T>(NSView holder)
        {
            // In AppKit a view controller's view has that controller as its NextResponder. Last
            // throws if the holder shows no controller of type T.
            return holder.Subviews.Select(v => v.NextResponder).OfType<T>().Last();
        }

        protected static T Shown<T>(object owner, string holder)
        {
            return Shown<T>(Outlet<NSView>(owner, holder));
        }

        protected static void Click(object owner, string button)
        {
            Outlet<NSButton>(owner, button).PerformClick(null);
        }

        /// <summary>
        /// Setting StringValue raises no change notification, so DidChange is called by hand; code
        /// that reacts to typing then sees the new text.
        /// </summary>
        protected static void Type(NSTextField field, string text)
        {
            field.StringValue = text;
            field.DidChange(NSNotification.FromName("NSControlTextDidChangeNotification", field, null));
        }

        protected static void Type(object owner, string field, string text)
        {
            Type(Outlet<NSTextField>(owner, field), text);
        }

        // Draws a table of the nib's columns, as AppKit does when it shows it.
        protected static T Draw<T>(T table, params string[] columns) where T : NSTableView
        {
            // The columns must exist before ReloadData, or the table makes no cell views for
            // GetView to return.
            foreach (string column in columns)
            {
                table.AddColumn(new NSTableColumn { Title = column });
            }
            table.ReloadData();
            return table;
        }

        protected static NSButton CellButton(NSTableView table, int column, int row, int index)
        {
            // With makeIfNecessary false, GetView returns only a view that already exists, so the
            // table must be drawn first.
            return (NSButton)table.GetView(column, row, false).Subviews[index];
        }

        // The items of a reference wizard, in order, the footer last.
        protected static List<NSViewController> Items(object wizard)
        {
            return Outlet<NSClipView>(wizard, "InteriorClipView").Subviews.Select(v => v.NextResponder).OfType<NSViewController>().ToList();
        }

        // The paper's reference tab as the edit paper view shows it.
        protected EditPaper_ReferencesViewController ReferencesTab
        {
            get { return ((DocumentToolbarViewController)Main.Window.ContentViewController).EditPaperVC.EditPaper_ReferencesVC; }
        }

        // The step of the paper's reference wizard shown now.
        protected T PaperStep<T>()
        {
            return Shown<T>(Shown<ReferenceProcessViewController>(ReferencesTab, "RefProcessHolder"), "RefContentHolder");
        }

        protected NSOutlineView PaperReferences()
        {
            // Drawing the Reference and Actions columns puts each row's action buttons in column
            // 1.
            return Draw(Outlet<NSOutlineView>(Shown<PaperReferenceViewController>(ReferencesTab, "RefViewHolder"), "tblReferences"), "Reference", "Actions");
        }

        protected Paper NewPaper(Enums.PaperType type = Enums.PaperType.APA6_Paper)
        {
            // Papers default to APA 6. CurrentPaper returns the paper that CreatePaper just made.
            Main.CreatePaper(Enums.PaperCreationLocation.FromDashboard, type);
            return Main.CurrentPaper();
        }

        // Opens the paper's references and citations tab, as its button does.
        protected void OpenReferences(Paper paper)
        {
            // Reloads the paper from the database, so the tab sees the links and citations the
            // test has just added.
            Main.TransitionWindowMode(MainWindowController.ScreenMode.Document, new PaperService(Context).GetPaper(paper.LocalPaperID), EditPaperViewController.PaperTabView.RefData);
        }

        // A reference in the library, answered as the wizard answers: names "First|Last", "yes"/"no", items.
        protected Reference Library(int referenceTypeId, params (int Item, string Answer)[] answers)
        {
            ReferenceWizard wizard = new ReferenceWizard(referenceTypeId);
            foreach ((int item, string answer) in answers)
            {
                // "yes" and "no" are checked first, so neither can be used as an item's text.
                if (answer == "yes" || answer == "no")
                {
                    wizard.UpdateQuestion(item, answer == "yes");
                }
                else if (answer.Contains("|"))
                {
                    // For "Jane|Austen", this sets name part 0 to "Jane" and part 2 to "Austen".
                    wizard.UpdateName(item, 0, 0, answer.Split('|')[0]);
                    wizard.UpdateName(item, 0, 2, answer.Split('|')[1]);
                }
                else
                {
                    wizard.UpdateItem(item, answer);
                }
            }
            return new ReferenceService(Context).CreateReference(wizard.Reference);
        }

        protected Reference Austen()
        {
            return Library(597, (1, "Jane|Austen"), (3, "1813"), (5, "Pride and prejudice"), (6, "no"), (12, "London"), (14, "Egerton"));
        }

        protected Reference InPaper(Paper paper, Reference reference)
        {
            // Returns the reference it was given, so a call can be nested inside another.
            new PaperService(Context).AddReferenceToPaper(paper.LocalPaperID, reference.LocalReferenceID);
            return reference;
        }

        protected List<Reference> References(string where = "1")
        {
            // The default "1" is always true, so all rows are returned, soft-deleted ones
            // included.
            return Context.DBConnection.Query<Reference>("SELECT * FROM Reference WHERE " + where);
        }

        protected List<Citation> Citations()
        {
            return Context.DBConnection.Query<Citation>("SELECT * FROM PaperCitation");
        }

        // What the program sent to Word while it did the action.
        protected string Sent(Action action)
        {
            // The transcript is read again after the action, and only the text written during the
            // action is returned. If the log does not exist yet, the length taken here is 0.
            int before = Transcript.Length;
            action();
            return Transcript.Substring(before);
        }
    }
}
