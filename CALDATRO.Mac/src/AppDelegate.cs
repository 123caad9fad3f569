/*
 * Starts the Mac user interface. When launching finishes, it takes the shared GlobalContext,
 * builds the app's menu items and shows a splash window that runs diagnostics. Every item except
 * About is created hidden. Their handlers act on the paper the main window controller currently
 * shows, working through that controller, PaperService or the context's PaperOperations. Import
 * asks for a single .docx file and hands its folder and file name to a new import window.
 */
using System;
using System.IO;
using AppKit;
using CALDATRO.Client;
using Foundation;

namespace CALDATRO.Mac
{
	[Register("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		public GlobalContext Context { get; set; }

		public NSMenuItem FileMenu { get; set; }

		public NSMenuItem ImportCALDATROPaperMenu { get; set; }

		public NSMenuItem ReferenceMenu { get; set; }

		public NSMenuItem RefreshReferenceMenu { get; set; }

		public NSMenuItem AddAnnotationsMenu { get; set; }

		public NSMenuItem AboutMenu { get; set; }

		public override void DidFinishLaunching(NSNotification notification)
		{
			// The menu handlers below read Context each time they fire, and it is set here from
			// the shared instance.
			Context = GlobalContext.Instance;

			CreateMenus();

			SplashWindowController splash = new SplashWindowController();
			splash.Window.Center();
			splash.Window.MakeKeyAndOrderFront(this);
			splash.RunDiagnostics();
		}

		private void CreateMenus()
		{
			AboutMenu = new NSMenuItem("About CALDATRO");
			AboutMenu.Activated += (sender, e) =>
			{
				AboutWindowController about = new AboutWindowController();
				about.Window.Center();
				about.Window.MakeKeyAndOrderFront(this);
			};

			FileMenu = new NSMenuItem("File") { Hidden = true };
			ImportCALDATROPaperMenu = new NSMenuItem("Import CALDATRO Paper...") { Hidden = true };
			ImportCALDATROPaperMenu.Activated += (sender, e) => ImportPaper();

			ReferenceMenu = new NSMenuItem("Create a New Reference") { Hidden = true };
			ReferenceMenu.Activated += (sender, e) => Context.MainWindowController.ShowRefType(true);

			RefreshReferenceMenu = new NSMenuItem("Refresh Reference Page") { Hidden = true };
			RefreshReferenceMenu.Activated += (sender, e) => RefreshReferencePage();

			AddAnnotationsMenu = new NSMenuItem("Add Annotations") { Hidden = true };
			AddAnnotationsMenu.Activated += (sender, e) => AddAnnotations();
		}

		private void ImportPaper()
		{
			var openPanel = new NSOpenPanel();
			openPanel.Prompt = "Import";
			openPanel.CanChooseFiles = true;
			openPanel.CanChooseDirectories = false;
			openPanel.AllowedFileTypes = new string[] { "docx" };

			// RunModal returns 1 when the user confirms with the Import button. Any other
			// response, such as Cancel, opens nothing.
			if (openPanel.RunModal() == 1)
			{
				ImportPaperWindowController importWindow = new ImportPaperWindowController();
				importWindow.Window.Center();
				importWindow.Window.MakeKeyAndOrderFront(this);
				// The chosen path is split in two: for example, Docs/Paper.docx is passed as the
				// directory Docs and the file name Paper.docx.
				importWindow.StartImport(Path.GetDirectoryName(openPanel.Filename), Path.GetFileName(openPanel.Filename));
			}
		}

		private void RefreshReferencePage()
		{
			var paper = Context.MainWindowController.CurrentPaper();
			// The refresh-references warning is the default. If PaperService finds annotations in
			// the paper, the annotation warning replaces it. Whichever view is chosen is laid over
			// the main window's content view.
			NSViewController warning = new ManualEditReferenceWarningViewController(paper, ManualEditReferenceWarningViewController.NextStep.RefreshReferences, null);
			if (new PaperService(Context).HasAnnotations(paper))
			{
				warning = new RefSectionManualEditWarningViewController(paper, MainWindowController.ManualEditType.Annotation);
			}
			Context.MainWindowController.Window.ContentView.AddSubview(warning.View);
		}

		private void AddAnnotations()
		{
			// The item is disabled before the annotations are added, and nothing in this class
			// enables it again. The context's PaperOperations is cast to the Mac class to reach
			// AddAnnotations.
			AddAnnotationsMenu.Enabled = false;
			(Context.PaperOperations as PaperOperations).AddAnnotations(Context.MainWindowController.CurrentPaper());
		}
	}
}
