/*
 * Shows a progress window while a paper file is imported through PaperService, then either opens
 * the imported paper in the main window or shows the failure message. WindowDidLoad hides the OK
 * button and fills and shuffles a list of status phrases. StartImport hides the main window,
 * starts a 3-second timer whose UpdateLabel callback cycles through those phrases, and runs the
 * blocking import on a background task. Every control change is sent to the main thread with
 * InvokeOnMainThread, and StartImport expects WindowDidLoad to have filled the phrase list first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using CALDATRO.Client;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac
{
	[Register ("ImportPaperWindowController")]
	public partial class ImportPaperWindowController : NSWindowController
	{
		#region Constructors

		/// <summary>
		/// Status phrases filled and shuffled in WindowDidLoad, then read by StartImport and,
		/// through TimerState, by the timer callback.
		/// </summary>
		private List<String> _labels = new List<String>();

		// Called when created from unmanaged code
		public ImportPaperWindowController (IntPtr handle) : base (handle)
		{
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ImportPaperWindowController (NSCoder coder) : base (coder)
		{
		}
		// Call to load from the XIB/NIB file
		public ImportPaperWindowController () : base ("ImportPaperWindow")
		{
		}

		#endregion



		// Shared initialization code
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// Content extends under a hidden, transparent title bar, so the window is made
			// draggable by its background instead.
			this.Window.StyleMask |= NSWindowStyle.FullSizeContentView;
			this.Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
			this.Window.TitlebarAppearsTransparent = true;
			this.Window.MovableByWindowBackground = true;
			this.Window.BackgroundColor = NSColor.White;
		}

		#region Computed Properties

		/// <summary>
		/// Hides the base property to return the typed window; the cast throws InvalidCastException
		/// if the nib's window is another class.
		/// </summary>
		public new ImportPaperWindow Window {
			get { return (ImportPaperWindow)base.Window; }
		}

		#endregion

		#region Methods

		public override void WindowDidLoad()
		{
			ImportProgress.StartAnimation(this);                  

			// The OK button is only shown after a failed import; it closes this window and brings
			// the main window, hidden by StartImport, back to front.
			btnOK.Activated += (sender, e) =>
			{
				this.Close();
				PlatformExtensions.App.Context.MainWindowController.Window.MakeKeyAndOrderFront(this);
			};

			btnOK.StyleButton(
				NSColor.FromRgb(255, 255, 255), 
				"HelveticaNeue", 
				14);
			btnOK.Hidden = true;

			_labels.Add ("Transporting to Anti-Matter Processor");
			_labels.Add ("Cloning for Future Digital Archaeologist");
			_labels.Add ("Reference Transmogrification Process Starting");
			_labels.Add ("Herding Llamas");
			_labels.Add ("Citation Tickler Initiated");
			_labels.Add ("Aligning Margins with Dominant Zodiac");
			_labels.Add ("Synchronizing Reference Circadian Rhythm");
			_labels.Add ("Updating Reticulated Formatting Theorems");
			_labels.Add ("Resurfacing Citation Engine Manifolds");
			_labels.Add ("Infusing Unicorn Dust");
			_labels.Add ("Eliminating Nigelian Influences");
			_labels.Add ("Balancing Heading Level Systems");
			_labels.Add ("Preparing Fusion Tables");
			_labels.Add ("Quadruple Toe Loop Success");
			_labels.Add ("Hacking IBM’s “Watson”");
			_labels.Add ("Flossing Reference Plaque");
			_labels.Add ("Doing This Better Than Chuck Norris");
			_labels.Add ("Refilling Keurig Caffeine Drip");
			_labels.Add ("Humming Jeopardy theme song");
			_labels.Add ("Adding Squirrels to Boost Our Server");
			_labels.Add ("Intern is Re-Typing Your Paper");
			_labels.Add ("Retaking Iron Throne");
			_labels.Add ("Chewing Slowly, Like Mom Said…");

			// Ordering by a fresh Guid per item shuffles the list, so the phrase order differs
			// each time the window loads.
			_labels = _labels.OrderBy(a => Guid.NewGuid()).ToList();

		}

		public void StartImport(string filePath, string fileName)
		{
			PlatformExtensions.App.Context.MainWindowController.Window.IsVisible = false;

			var myPaperService = new PaperService(PlatformExtensions.App.Context);
			lblStatus.StringValue = "Sending Paper to CALDATRO";

			// The timer first fires after 3000 ms and then every 3000 ms, passing the shared state
			// to UpdateLabel on a thread pool thread.
			Task.Factory.StartNew (() =>
			{
				var state = new TimerState{Labels = _labels, controller = this};
				var timer = new System.Threading.Timer(UpdateLabel, state, 3000, 3000);
			});

			// The two 1500 ms pauses show the opening text and then the last shuffled phrase
			// before the blocking import call runs on this background thread.
			Task.Factory.StartNew(() =>
			{
				Thread.Sleep(1500);

				this.InvokeOnMainThread (() =>
				{
					// The timer increments its counter before indexing, so with 23 phrases it
					// shows indexes 1 to 22 after this one.
					lblStatus.StringValue = _labels[_labels.Count - 1];
				});

				Thread.Sleep(1500);

				PaperUpgradeResult result = myPaperService.ImportCALDATROPaper(filePath, fileName);

				// Hiding ImportProgress here also stops UpdateLabel from changing the status,
				// since it checks that flag.
				this.InvokeOnMainThread (() =>
				{
					ImportProgress.Hidden = true;

					if (result.Success == true)
					{
						this.Close ();
						PlatformExtensions.App.Context.MainWindowController.OpenPaper(result.Paper, EditPaperViewController.PaperTabView.Body, true);
					}
					else
					{
						string errorString = "Import Failed";

						// The first reported error replaces the generic text, and any message
						// containing MLA is swapped for a fixed notice.
						if (result.Errors.Count > 0)
						{
							errorString = result.Errors [0].Message;
						}

						if (errorString.Contains("MLA"))
						{
							errorString = "CALDATRO for Word doesn't have MLA yet...... but it is coming soon!";
						}

						btnOK.Hidden = false;
						lblStatus.StringValue = errorString;
					}
				});
			});
		}

		/// <summary>
		/// Once the counter reaches the phrase count the callback does nothing, even though the
		/// timer keeps firing.
		/// </summary>
		static void UpdateLabel(object state)
		{
			var  currentState = (TimerState) state;

			currentState.counter++;

			if (currentState.counter < currentState.Labels.Count)
			{
				currentState.controller.InvokeOnMainThread (delegate
				{					  					          
					if (!currentState.controller.ImportProgress.Hidden) 
					{
						if (currentState.controller.lblStatus.StringValue != "Received Converted Paper")
						{
							currentState.controller.lblStatus.StringValue = currentState.Labels[currentState.counter];
						}
					}
				});


			}
		}

		/// <summary>
		/// Mutable state shared by successive timer callbacks, carrying the counter, the controller
		/// and the phrase list.
		/// </summary>
		class TimerState
		{
			public int counter;
			public System.Threading.Timer tmr;
			public ImportPaperWindowController controller;
			public List<String> Labels;
		}
		#endregion
	}
}
