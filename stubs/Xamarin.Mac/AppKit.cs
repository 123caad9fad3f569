// A plain stand-in for macOS's AppKit framework (Xamarin.Mac), written for building and running the
// program on Linux: only the members the program calls. Values set are kept and read back, events are
// plain C# events, nothing is drawn. A nib can't be loaded here, so a controller built with a nib name
// makes its window or view itself (see NibLoader); showing a window or running an alert writes one line
// to standard output instead.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public class NSApplication : NSResponder
    {
        private static NSApplication _sharedApplication;

        private NSApplication()
        {
        }

        public static NSApplication SharedApplication
        {
            get { return _sharedApplication ?? (_sharedApplication = new NSApplication()); }
        }

        public NSApplicationDelegate Delegate { get; set; }

        // The windows shown and not closed since, in the order they were shown.
        public NSWindow[] Windows
        {
            get { return NSWindow.Open.ToArray(); }
        }

        // There is no native application to set up here.
        public static void Init()
        {
        }

        // Tells the delegate that the program has finished launching, as AppKit does; there is no event
        // loop to run here, so it then returns.
        public static void Main(string[] args)
        {
            NSApplicationDelegate applicationDelegate = SharedApplication.Delegate;
            if (applicationDelegate != null)
            {
                applicationDelegate.DidFinishLaunching(NSNotification.FromName("NSApplicationDidFinishLaunchingNotification", SharedApplication, null));
            }
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }

        public virtual void WillTerminate(NSNotification notification)
        {
        }
    }

    public class NSResponder : NSObject
    {
        public NSResponder()
        {
        }

        protected NSResponder(IntPtr handle) : base(handle)
        {
        }

        protected NSResponder(NSCoder coder)
        {
        }

        // A view controller's view has the controller as its next responder, as in AppKit.
        public NSResponder NextResponder { get; set; }

        public virtual void KeyUp(NSEvent theEvent)
        {
        }

        public virtual void MouseEntered(NSEvent theEvent)
        {
        }

        public virtual void MouseExited(NSEvent theEvent)
        {
        }
    }

    public class NSWindowController : NSResponder
    {
        private readonly string _windowNibName;

        private NSWindow _window;

        private bool _loading;

        public NSWindowController(IntPtr handle) : base(handle)
        {
        }

        public NSWindowController(NSCoder coder) : base(coder)
        {
        }

        public NSWindowController(string windowNibName)
        {
            _windowNibName = windowNibName;
        }

        // The first time it is read, the window of a controller built with a nib name is made as the nib
        // would make it (see NibLoader), then WindowDidLoad is called.
        public virtual NSWindow Window
        {
            get
            {
                if (_window == null && !_loading && !string.IsNullOrEmpty(_windowNibName))
                {
                    _loading = true;
                    try
                    {
                        _window = NibLoader.CreateNibObject<NSWindow>(_windowNibName);
                        _window.WindowController = this;
                        NibLoader.Load(this, _window);
                        WindowDidLoad();
                    }
                    finally
                    {
                        _loading = false;
                    }
                }
                return _window;
            }
            set
            {
                _window = value;
            }
        }

        public NSViewController ContentViewController
        {
            get { return Window == null ? null : Window.ContentViewController; }
            set { Window.ContentViewController = value; }
        }

        public virtual void WindowDidLoad()
        {
        }

        public virtual void Close()
        {
            if (_window != null)
            {
                _window.Close();
            }
        }
    }

    public class NSViewController : NSResponder
    {
        private NSView _view;

        private bool _loading;

        public NSViewController(IntPtr handle) : base(handle)
        {
        }

        public NSViewController(NSCoder coder) : base(coder)
        {
        }

        public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull)
        {
            // The bundle argument is ignored here; AppKit looks for the nib in it, or in the main
            // bundle when it is null.
            NibName = nibNameOrNull;
        }

        public string NibName { get; private set; }

        // The first time it is read, the view is made as the nib would make it (see NibLoader; a plain view
        // for a controller without a nib name), then ViewDidLoad is called.
        public virtual NSView View
        {
            get
            {
                if (_view == null && !_loading)
                {
                    _loading = true;
                    try
                    {
                        _view = NibLoader.CreateNibObject<NSView>(NibName);
                        _view.NextResponder = this;
                        NibLoader.Load(this, _view);
                        ViewDidLoad();
                    }
                    finally
                    {
                        _loading = false;
                    }
                }
                return _view;
            }
            set
            {
                _view = value;
            }
        }

        public virtual void ViewDidLoad()
        {
        }

        public virtual void ViewWillAppear()
        {
        }

        public virtual void ViewDidAppear()
        {
        }

        public virtual void ViewDidDisappear()
        {
        }
    }

    public class NSWindow : NSResponder
    {
        private NSView _contentView;

        private NSViewController _contentViewController;

        public NSWindow()
        {
        }

        public NSWindow(IntPtr handle) : base(handle)
        {
        }

        public NSWindow(NSCoder coder) : base(coder)
        {
        }

        internal static readonly List<NSWindow> Open = new List<NSWindow>();

        public string Title { get; set; }

        public NSWindowController WindowController { get; internal set; }

        public NSWindowStyle StyleMask { get; set; }

        public NSWindowTitleVisibility TitleVisibility { get; set; }

        public bool TitlebarAppearsTransparent { get; set; }

        public bool MovableByWindowBackground { get; set; }

        public NSColor BackgroundColor { get; set; }

        public NSWindowLevel Level { get; set; }

        public CGRect Frame { get; private set; }

        public bool IsVisible { get; set; }

        /// <summary>
        /// Every window here is on the one main screen, even a window never shown; AppKit gives
        /// null for a window that is off screen.
        /// </summary>
        public NSScreen Screen
        {
            get { return NSScreen.MainScreen; }
        }

        public NSObject WeakDelegate { get; set; }

        public NSWindowDelegate Delegate
        {
            get { return WeakDelegate as NSWindowDelegate; }
            set { WeakDelegate = value; }
        }

        // The content view sits in the window's frame view, as in AppKit.
        public NSView ContentView
        {
            get
            {
                if (_contentView == null)
                {
                    ContentView = new NSView();
                }
                return _contentView;
            }
            set
            {
                if (_contentView != null)
                {
                    _contentView.RemoveFromSuperview();
                }
                _contentView = value;
                if (value != null)
                {
                    new NSView().AddSubview(value);
                }
            }
        }

        public NSViewController ContentViewController
        {
            get
            {
                return _contentViewController;
            }
            set
            {
                _contentViewController = value;
                if (value != null)
                {
                    ContentView = value.View;
                }
            }
        }

        /// <summary>
        /// Frame takes the new rect at once, and display and animate are ignored; AppKit can redraw
        /// the window and animate the change.
        /// </summary>
        public void SetFrame(CGRect frameRect, bool display, bool animate)
        {
            Frame = frameRect;
        }

        /// <summary>
        /// Frame is left where it is; AppKit moves the window to near the middle of its screen.
        /// </summary>
        public void Center()
        {
        }

        // Showing a window is one line on standard output: its title, else its class.
        public void MakeKeyAndOrderFront(NSObject sender)
        {
            IsVisible = true;
            Open.Remove(this);
            Open.Add(this);
            Output.Show(string.IsNullOrEmpty(Title) ? GetType().Name : Title);
        }

        // Tells the delegate that the window will close, as AppKit does.
        public virtual void Close()
        {
            IsVisible = false;
            Open.Remove(this);
            Selectors.Send(WeakDelegate, "windowWillClose:", NSNotification.FromName("NSWindowWillCloseNotification", this, null));
        }
    }

    public class NSScreen : NSObject
    {
        private NSScreen()
        {
        }

        /// <summary>
        /// The one screen here is fixed at 1440 by 900 at the origin; AppKit gives the screen that
        /// holds the key window.
        /// </summary>
        internal static NSScreen MainScreen { get; } = new NSScreen { Frame = new CGRect(0, 0, 1440, 900) };

        public CGRect Frame { get; private set; }
    }

    public class NSView : NSResponder
    {
        private readonly List<NSView> _subviews = new List<NSView>();

        private readonly List<NSTrackingArea> _trackingAreas = new List<NSTrackingArea>();

        private bool _wantsLayer;

        public NSView()
        {
        }

        public NSView(IntPtr handle) : base(handle)
        {
        }

        public NSView(NSCoder coder) : base(coder)
        {
        }

        public NSView(CGRect frameRect)
        {
            Frame = frameRect;
        }

        public virtual CGRect Frame { get; set; }

        public virtual bool Hidden { get; set; }

        public string Identifier { get; set; }

        public NSViewResizingMask AutoresizingMask { get; set; }

        public NSView NextKeyView { get; set; }

        public string AccessibilityLabel { get; set; }

        public NSView Superview { get; private set; }

        public NSView[] Subviews
        {
            get { return _subviews.ToArray(); }
        }

        // A view that wants a layer gets one, as in AppKit.
        public virtual bool WantsLayer
        {
            get
            {
                return _wantsLayer;
            }
            set
            {
                _wantsLayer = value;
                if (value && Layer == null)
                {
                    Layer = new CALayer();
                }
            }
        }

        public virtual CALayer Layer { get; set; }

        public virtual void AddSubview(NSView aView)
        {
            aView.RemoveFromSuperview();
            _subviews.Add(aView);
            aView.Superview = this;
        }

        public virtual void RemoveFromSuperview()
        {
            if (Superview != null)
            {
                Superview._subviews.Remove(this);
                Superview = null;
            }
        }

        public void AddTrackingArea(NSTrackingArea trackingArea)
        {
            _trackingAreas.Add(trackingArea);
        }

        public NSTrackingArea[] TrackingAreas()
        {
            return _trackingAreas.ToArray();
        }

        public virtual bool BecomeFirstResponder()
        {
            return true;
        }

        public void SetFrameSize(CGSize newSize)
        {
            Frame = new CGRect(Frame.X, Frame.Y, newSize.Width, newSize.Height);
        }

        // Nothing scrolls here.
        public void ScrollPoint(CGPoint point)
        {
        }
    }

    public class NSControl : NSView
    {
        private string _stringValue = "";

        public NSControl()
        {
        }

        public NSControl(CGRect frameRect) : base(frameRect)
        {
        }

        public event EventHandler Activated;

        public virtual string StringValue
        {
            get { return _stringValue; }
            set { _stringValue = value ?? ""; }
        }

        public virtual int IntValue
        {
            get
            {
                int value;
                // Text that isn't a whole int reads as 0 here, as "12abc" or "12.7" do. AppKit
                // reads the leading number, giving 12 for both.
                return int.TryParse(StringValue, out value) ? value : 0;
            }
            set
            {
                StringValue = value.ToString();
            }
        }

        public virtual NSAttributedString AttributedStringValue
        {
            // Attributes are not kept: the value read is a plain string of StringValue, whereas
            // AppKit gives back the attributed string that was set.
            get { return new NSAttributedString(StringValue); }
            set { StringValue = value == null ? "" : value.Value; }
        }

        public virtual bool Enabled { get; set; } = true;

        public virtual nint Tag { get; set; }

        public virtual NSFont Font { get; set; }

        public virtual NSTextAlignment Alignment { get; set; }

        public virtual NSLineBreakMode LineBreakMode { get; set; }

        // Does what a click does: raises Activated.
        public virtual void PerformClick(NSObject sender)
        {
            EventHandler handler = Activated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public class NSButton : NSControl
    {
        private NSAttributedString _attributedTitle;

        private NSButtonCell _cell;

        private NSButtonType _buttonType;

        public NSButton()
        {
        }

        public NSButton(CGRect frameRect) : base(frameRect)
        {
        }

        public virtual string Title { get; set; } = "";

        // Setting the attributed title sets the title, as in AppKit.
        public virtual NSAttributedString AttributedTitle
        {
            get
            {
                return _attributedTitle != null && _attributedTitle.Value == Title ? _attributedTitle : new NSAttributedString(Title);
            }
            set
            {
                _attributedTitle = value;
                Title = value == null ? "" : value.Value;
            }
        }

        public virtual NSImage Image { get; set; }

        public virtual NSCellImagePosition ImagePosition { get; set; }

        public virtual NSCellStateValue State { get; set; }

        public virtual bool Bordered { get; set; } = true;

        public virtual NSBezelStyle BezelStyle { get; set; }

        /// <summary>
        /// This cell is an object of its own: its Bordered, BezelStyle and ImagePosition are
        /// separate from the button's. An AppKit button passes those settings to its cell.
        /// </summary>
        public new NSButtonCell Cell
        {
            get { return _cell ?? (_cell = new NSButtonCell()); }
            set { _cell = value; }
        }

        public void SetButtonType(NSButtonType aType)
        {
            // Only Switch makes a difference here, where it makes PerformClick turn State over; in
            // AppKit each type also changes how the button looks and behaves.
            _buttonType = aType;
        }

        // A click on a check box first turns it over, as in AppKit.
        public override void PerformClick(NSObject sender)
        {
            if (_buttonType == NSButtonType.Switch)
            {
                State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            }
            base.PerformClick(sender);
        }
    }

    public class NSPopUpButton : NSButton
    {
        private NSPopUpButtonCell _cell;

        public NSPopUpButton()
        {
        }

        /// <summary>
        /// pullsDown is ignored, so both kinds of button are the same here; AppKit makes a
        /// pull-down menu when it is true.
        /// </summary>
        public NSPopUpButton(CGRect buttonFrame, bool pullsDown) : base(buttonFrame)
        {
        }

        public new NSPopUpButtonCell Cell
        {
            get { return _cell ?? (_cell = new NSPopUpButtonCell()); }
            set { _cell = value; }
        }

        public NSMenuItem SelectedItem
        {
            get { return Cell.SelectedItem; }
        }

        public NSMenuItem[] Items()
        {
            return Cell.Menu.Items;
        }

        public void SelectItem(NSMenuItem item)
        {
            Cell.SelectedItem = item;
        }
    }

    public class NSTextField : NSControl
    {
        private NSTextFieldCell _cell;

        public NSTextField()
        {
        }

        public NSTextField(CGRect frameRect) : base(frameRect)
        {
        }

        // Both are raised with the NSNotification as the sender, as in Xamarin.Mac.
        public event EventHandler Changed;

        public event EventHandler EditingEnded;

        public NSColor TextColor { get; set; }

        public NSColor BackgroundColor { get; set; }

        public bool Bordered { get; set; }

        public bool Bezeled { get; set; }

        public bool Editable { get; set; } = true;

        public bool Selectable { get; set; } = true;

        public bool AllowsEditingTextAttributes { get; set; }

        public string PlaceholderString { get; set; }

        public NSObject WeakDelegate { get; set; }

        public NSTextFieldDelegate Delegate
        {
            get { return WeakDelegate as NSTextFieldDelegate; }
            set { WeakDelegate = value; }
        }

        public new NSTextFieldCell Cell
        {
            get { return _cell ?? (_cell = new NSTextFieldCell()); }
            set { _cell = value; }
        }

        // What AppKit does when the text of the field changes: raises Changed.
        public void DidChange(NSNotification notification)
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(notification, EventArgs.Empty);
            }
        }

        // What AppKit does when editing of the field ends: raises EditingEnded and tells the delegate
        // (controlTextDidEndEditing:). A notification of the Return key has UserInfo NSTextMovement 16.
        public void DidEndEditing(NSNotification notification)
        {
            EventHandler handler = EditingEnded;
            if (handler != null)
            {
                handler(notification, EventArgs.Empty);
            }
            Selectors.Send(WeakDelegate, "controlTextDidEndEditing:", notification);
        }
    }

    public class NSSecureTextField : NSTextField
    {
    }

    public class NSSearchField : NSTextField
    {
    }

    public class NSImageView : NSControl
    {
        public NSImage Image { get; set; }
    }

    public class NSStepper : NSControl
    {
    }

    public class NSDatePicker : NSControl
    {
        private NSDate _dateValue;

        public event EventHandler<NSDatePickerValidatorEventArgs> ValidateProposedDateValue;

        public NSDate DateValue
        {
            get { return _dateValue ?? (_dateValue = (NSDate)DateTime.Now); }
            set { _dateValue = value; }
        }
    }

    public class NSDatePickerValidatorEventArgs : EventArgs
    {
        public NSDatePickerValidatorEventArgs(NSDate proposedDateValue)
        {
            ProposedDateValue = proposedDateValue;
        }

        public NSDate ProposedDateValue { get; set; }
    }

    public class NSBox : NSView
    {
    }

    public class NSScrollView : NSView
    {
        private readonly NSClipView _contentView = new NSClipView();

        public NSScrollView()
        {
            AddSubview(_contentView);
        }

        // The document view sits in the scroll view's clip view, as in AppKit.
        public NSView DocumentView
        {
            get { return _contentView.DocumentView; }
            set { _contentView.DocumentView = value; }
        }

        public NSColor BackgroundColor { get; set; }

        public NSScrollElasticity HorizontalScrollElasticity { get; set; }

        public NSScrollerStyle ScrollerStyle { get; set; }
    }

    public class NSClipView : NSView
    {
        private NSView _documentView;

        public NSView DocumentView
        {
            get
            {
                return _documentView;
            }
            set
            {
                if (_documentView != null)
                {
                    _documentView.RemoveFromSuperview();
                }
                _documentView = value;
                if (value != null)
                {
                    AddSubview(value);
                }
            }
        }

        public NSColor BackgroundColor { get; set; }

        // Nothing scrolls here.
        public void SetBoundsOrigin(CGPoint newOrigin)
        {
        }

        public void ScrollToPoint(CGPoint newOrigin)
        {
        }
    }

    public class NSTabView : NSView
    {
        private readonly List<NSTabViewItem> _items = new List<NSTabViewItem>();

        private NSTabViewItem _selected;

        // The tabs of a nib aren't known here: a tab view has as many tabs as the code asks for.
        public NSTabViewItem Item(nint index)
        {
            while (_items.Count <= index)
            {
                _items.Add(new NSTabViewItem());
            }
            return _items[(int)index];
        }

        public void Select(NSTabViewItem tabViewItem)
        {
            _selected = tabViewItem;
        }
    }

    public class NSTabViewItem : NSObject
    {
    }

    public class NSProgressIndicator : NSView
    {
        // Nothing moves here.
        public void StartAnimation(NSObject sender)
        {
        }
    }

    public class NSTableCellView : NSView
    {
        public NSTextField TextField { get; set; }
    }

    public class NSTableRowView : NSView
    {
        public bool Selected { get; set; }
    }

    public class NSTextView : NSView
    {
        private string _value = "";

        public void InsertText(NSObject insertString)
        {
            _value += insertString == null ? "" : insertString.ToString();
        }
    }

    public class NSTableView : NSControl
    {
        private readonly List<NSTableColumn> _columns = new List<NSTableColumn>();

        private readonly Dictionary<long, NSView> _views = new Dictionary<long, NSView>();

        private readonly Dictionary<long, NSTableRowView> _rowViews = new Dictionary<long, NSTableRowView>();

        public event EventHandler DoubleClick;

        public NSTableViewDataSource DataSource { get; set; }

        public NSTableViewDelegate Delegate { get; set; }

        public nfloat RowHeight { get; set; } = 17;

        public nint RowCount { get; private set; }

        public nint SelectedRow { get; private set; } = -1;

        // Nothing is clicked here.
        public nint ClickedRow
        {
            get { return -1; }
        }

        // The columns of a nib aren't known here: a table has the columns added to it.
        public void AddColumn(NSTableColumn tableColumn)
        {
            _columns.Add(tableColumn);
        }

        // Asks the data source for the rows and the delegate for each row's height and each cell's view,
        // as AppKit does when it draws the table.
        public virtual void ReloadData()
        {
            ClearRows();
            SetRowCount(DataSource == null ? 0 : DataSource.GetRowCount(this));
            if (Delegate == null)
            {
                return;
            }
            // Every row and every cell view is asked for inside this call, and the height the
            // delegate gives is not used. AppKit asks lazily, only for the rows it shows.
            for (nint row = 0; row < RowCount; row++)
            {
                Delegate.GetRowHeight(this, row);
                for (int column = 0; column < _columns.Count; column++)
                {
                    AddView(column, row, Delegate.GetViewForItem(this, _columns[column], row));
                }
            }
        }

        // There is no nib of cell views here, so none is made from one.
        public NSView MakeView(string identifier, NSObject owner)
        {
            return null;
        }

        /// <summary>
        /// Only views made by the last ReloadData are found, and GetRowView works the same way.
        /// makeIfNecessary is ignored, so a missing view gives null, where AppKit would make it.
        /// </summary>
        public NSView GetView(nint column, nint row, bool makeIfNecessary)
        {
            NSView view;
            return _views.TryGetValue(Key(column, row), out view) ? view : null;
        }

        public NSTableRowView GetRowView(nint row, bool makeIfNecessary)
        {
            NSTableRowView rowView;
            return _rowViews.TryGetValue(row, out rowView) ? rowView : null;
        }

        /// <summary>
        /// Only the row number is kept: byExtendingSelection is ignored and the row view's Selected
        /// is left as it was. No selection-change notification reaches the delegate, whereas AppKit
        /// sends one.
        /// </summary>
        public void SelectRow(nint row, bool byExtendingSelection)
        {
            SelectedRow = row;
        }

        // Nothing scrolls here.
        public void ScrollRowToVisible(nint row)
        {
        }

        internal IList<NSTableColumn> Columns
        {
            get { return _columns; }
        }

        internal void ClearRows()
        {
            _views.Clear();
            _rowViews.Clear();
            RowCount = 0;
        }

        // Each row has its row view, which holds the views of its cells.
        internal void SetRowCount(nint count)
        {
            RowCount = count;
            for (nint row = 0; row < count; row++)
            {
                _rowViews.Add(row, new NSTableRowView());
            }
        }

        internal void AddView(int column, nint row, NSView view)
        {
            if (view != null)
            {
                _views[Key(column, row)] = view;
                _rowViews[row].AddSubview(view);
            }
        }

        private static long Key(nint column, nint row)
        {
            return ((long)row << 16) | (long)column;
        }
    }

    public class NSOutlineView : NSTableView
    {
        private readonly List<NSObject> _rows = new List<NSObject>();

        private readonly HashSet<NSObject> _expanded = new HashSet<NSObject>();

        private bool _expandAll;

        public new NSOutlineViewDataSource DataSource { get; set; }

        public new NSOutlineViewDelegate Delegate { get; set; }

        // Asks the data source for the items (and the children of expanded items) and the delegate for
        // each row's height and each cell's view, as AppKit does when it draws the outline.
        public override void ReloadData()
        {
            ClearRows();
            _rows.Clear();
            if (DataSource != null)
            {
                AddChildren(null);
            }
            SetRowCount(_rows.Count);
            if (Delegate == null)
            {
                return;
            }
            for (int row = 0; row < _rows.Count; row++)
            {
                Delegate.GetRowHeight(this, _rows[row]);
                for (int column = 0; column < Columns.Count; column++)
                {
                    AddView(column, row, Delegate.GetView(this, Columns[column], _rows[row]));
                }
            }
        }

        public NSObject ItemAtRow(nint row)
        {
            return row >= 0 && row < _rows.Count ? _rows[(int)row] : null;
        }

        public nint RowForItem(NSObject item)
        {
            return _rows.IndexOf(item);
        }

        public bool IsExpandable(NSObject item)
        {
            return DataSource != null && DataSource.ItemExpandable(this, item);
        }

        public bool IsItemExpanded(NSObject item)
        {
            return item != null && (_expandAll || _expanded.Contains(item)) && IsExpandable(item);
        }

        public void ExpandItem(NSObject item)
        {
            ExpandItem(item, false);
        }

        // Expanding the null item with its children expands every item; the outline is drawn again.
        public void ExpandItem(NSObject item, bool expandChildren)
        {
            if (item == null)
            {
                _expandAll = _expandAll || expandChildren;
            }
            else
            {
                // For an item, expandChildren is ignored, so only the item itself opens; AppKit
                // also expands its children all the way down when it is true.
                _expanded.Add(item);
            }
            // The whole outline is reloaded, so the data source and delegate are asked again for
            // every row; AppKit adds the new rows without reloading the others.
            ReloadData();
        }

        public void CollapseItem(NSObject item)
        {
            CollapseItem(item, false);
        }

        public void CollapseItem(NSObject item, bool collapseChildren)
        {
            if (item == null)
            {
                if (collapseChildren)
                {
                    _expandAll = false;
                    _expanded.Clear();
                }
            }
            else
            {
                if (_expandAll)
                {
                    _expanded.UnionWith(_rows.Where(IsExpandable));
                    _expandAll = false;
                }
                // collapseChildren is ignored for an item: its descendants stay marked open and
                // show open again once it is expanded. AppKit collapses them too when it is true.
                _expanded.Remove(item);
            }
            ReloadData();
        }

        private void AddChildren(NSObject item)
        {
            nint count = DataSource.GetChildrenCount(this, item);
            for (nint index = 0; index < count; index++)
            {
                NSObject child = DataSource.GetChild(this, index, item);
                _rows.Add(child);
                if (child != null && (_expandAll || _expanded.Contains(child)) && DataSource.ItemExpandable(this, child))
                {
                    AddChildren(child);
                }
            }
        }
    }

    public class NSTableColumn : NSObject
    {
        public string Title { get; set; } = "";
    }

    // Not overridden, the methods of a data source or delegate answer as for an empty table.
    public class NSTableViewDataSource : NSObject
    {
        public virtual nint GetRowCount(NSTableView tableView)
        {
            return 0;
        }
    }

    public class NSTableViewDelegate : NSObject
    {
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return null;
        }

        public virtual nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            return tableView.RowHeight;
        }

        public virtual bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            return true;
        }
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            return 0;
        }

        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            return null;
        }

        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            return false;
        }
    }

    public class NSOutlineViewDelegate : NSObject
    {
        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            return null;
        }

        public virtual nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
        {
            return outlineView.RowHeight;
        }

        public virtual bool ShouldSelectItem(NSOutlineView outlineView, NSObject item)
        {
            return true;
        }

        public virtual void SelectionIsChanging(NSNotification notification)
        {
        }
    }

    public class NSTextFieldDelegate : NSObject
    {
        [Export("controlTextDidEndEditing:")]
        public virtual void EditingEnded(NSNotification notification)
        {
        }

        public virtual bool DoCommandBySelector(NSControl control, NSTextView textView, Selector commandSelector)
        {
            return false;
        }
    }

    public class NSWindowDelegate : NSObject
    {
    }

    public class NSCell : NSObject
    {
        public NSImage Image { get; set; }
    }

    public class NSTextFieldCell : NSCell
    {
        public NSColor BackgroundColor { get; set; }
    }

    public class NSButtonCell : NSCell
    {
        public NSColor BackgroundColor { get; set; }

        public NSBezelStyle BezelStyle { get; set; }

        public bool Bordered { get; set; } = true;

        public NSCellImagePosition ImagePosition { get; set; }

        public NSImageScale ImageScale { get; set; }
    }

    public class NSPopUpButtonCell : NSButtonCell
    {
        private NSMenu _menu = new NSMenu();

        public NSMenu Menu
        {
            get { return _menu; }
            set { _menu = value ?? new NSMenu(); }
        }

        internal NSMenuItem SelectedItem { get; set; }
    }

    public class NSMenu : NSObject
    {
        private readonly List<NSMenuItem> _items = new List<NSMenuItem>();

        internal NSMenuItem[] Items
        {
            get { return _items.ToArray(); }
        }

        public void AddItem(NSMenuItem newItem)
        {
            _items.Add(newItem);
        }
    }

    public class NSMenuItem : NSObject
    {
        private NSAttributedString _attributedTitle;

        public NSMenuItem()
        {
        }

        public NSMenuItem(string title)
        {
            Title = title;
        }

        public event EventHandler Activated;

        public string Title { get; set; } = "";

        // Setting the attributed title sets the title, as in AppKit.
        public NSAttributedString AttributedTitle
        {
            get
            {
                return _attributedTitle != null && _attributedTitle.Value == Title ? _attributedTitle : new NSAttributedString(Title);
            }
            set
            {
                _attributedTitle = value;
                Title = value == null ? "" : value.Value;
            }
        }

        public bool Enabled { get; set; } = true;

        public bool Hidden { get; set; }

        public nint Tag { get; set; }

        // Does what choosing the item does: raises Activated.
        public void PerformClick()
        {
            EventHandler handler = Activated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public class NSToolbar : NSObject
    {
        public bool Visible { get; set; } = true;
    }

    public class NSToolbarItem : NSObject
    {
    }

    public class NSAlert : NSObject
    {
        public string MessageText { get; set; } = "";

        public string InformativeText { get; set; } = "";

        /// <summary>
        /// The button made is not added to the alert, so its title or other values change nothing;
        /// AppKit adds it and shows it.
        /// </summary>
        public NSButton AddButton(string title)
        {
            return new NSButton { Title = title };
        }

        // Writes its text as one line on standard output and answers with its first button
        // (NSAlertFirstButtonReturn, 1000).
        public nint RunModal()
        {
            string text = string.IsNullOrEmpty(InformativeText) ? MessageText : MessageText + " " + InformativeText;
            Output.Show(text.Replace("\r\n", " ").Replace('\n', ' '));
            return 1000;
        }
    }

    // A file panel answers Cancel (0): there is no one here to choose a file.
    public class NSSavePanel : NSWindow
    {
        public string Prompt { get; set; }

        public string[] AllowedFileTypes { get; set; }

        public string Filename { get; private set; }

        public nint RunModal()
        {
            return 0;
        }
    }

    public class NSOpenPanel : NSSavePanel
    {
        public bool CanChooseFiles { get; set; } = true;

        public bool CanChooseDirectories { get; set; }
    }

    public class NSWorkspace : NSObject
    {
        private NSWorkspace()
        {
        }

        public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

        // There is no browser to open here.
        public bool OpenUrl(NSUrl url)
        {
            return false;
        }
    }

    // The pasteboard here holds nothing.
    public class NSPasteboard : NSObject
    {
        private NSPasteboard()
        {
        }

        public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard();

        public bool CanReadObjectForClasses(Class[] classArray, NSDictionary options)
        {
            return false;
        }

        public NSData GetDataForType(string dataType)
        {
            return null;
        }

        /// <summary>
        /// Always 0 here; AppKit gives the pasteboard's new change count, which grows with each
        /// change.
        /// </summary>
        public nint ClearContents()
        {
            return 0;
        }

        /// <summary>
        /// Always false here, as nothing is written; AppKit gives true once the objects are on the
        /// pasteboard.
        /// </summary>
        public bool WriteObjects(NSObject[] objects)
        {
            return false;
        }
    }

    public class NSEvent : NSObject
    {
        public ushort KeyCode { get; set; }

        public NSTrackingArea TrackingArea { get; set; }
    }

    public class NSTrackingArea : NSObject
    {
        /// <summary>
        /// Only the owner is kept. The rect, options and userInfo are dropped, where AppKit keeps
        /// them as Rect, Options and UserInfo.
        /// </summary>
        public NSTrackingArea(CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo)
        {
            Owner = owner;
        }

        public NSObject Owner { get; private set; }
    }

    public class NSColor : NSObject
    {
        private readonly nfloat _red;

        private readonly nfloat _green;

        private readonly nfloat _blue;

        private readonly nfloat _alpha;

        private NSColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
        {
            _red = red;
            _green = green;
            _blue = blue;
            _alpha = alpha;
        }

        public CGColor CGColor
        {
            get { return new CGColor(_red, _green, _blue, _alpha); }
        }

        public static NSColor Black
        {
            get { return new NSColor(0, 0, 0, 1); }
        }

        public static NSColor White
        {
            get { return new NSColor(1, 1, 1, 1); }
        }

        public static NSColor Gray
        {
            get { return new NSColor(0.5f, 0.5f, 0.5f, 1); }
        }

        public static NSColor Red
        {
            get { return new NSColor(1, 0, 0, 1); }
        }

        public static NSColor Clear
        {
            get { return new NSColor(0, 0, 0, 0); }
        }

        public static NSColor FromRgb(int red, int green, int blue)
        {
            return new NSColor((nfloat)(red / 255.0), (nfloat)(green / 255.0), (nfloat)(blue / 255.0), 1);
        }

        /// <summary>
        /// Device and calibrated colors are the same plain components here; AppKit keeps them in
        /// different color spaces.
        /// </summary>
        public static NSColor FromDeviceRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha)
        {
            return new NSColor(red, green, blue, alpha);
        }

        public static NSColor FromCalibratedRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha)
        {
            return new NSColor(red, green, blue, alpha);
        }
    }

    public class NSFont : NSObject
    {
        private NSFont()
        {
        }

        /// <summary>
        /// Any name and size give a font here, and neither is kept; AppKit gives null when no font
        /// has that name.
        /// </summary>
        public static NSFont FromFontName(string fontName, nfloat fontSize)
        {
            return new NSFont();
        }
    }

    // An image here is blank: it keeps its name and size only.
    public class NSImage : NSObject
    {
        private NSImage()
        {
        }

        /// <summary>
        /// Neither constructor reads the file or URL, and both leave Name null and Size zero;
        /// AppKit loads the image from it.
        /// </summary>
        public NSImage(string fileName)
        {
        }

        public NSImage(NSUrl url)
        {
        }

        public string Name { get; private set; }

        public CGSize Size { get; set; }

        // Named as AppKit names an image of the program's resources: its file name without extension.
        public static NSImage ImageNamed(string name)
        {
            // Any name gives an image here; AppKit gives null when the program has no image of
            // that name.
            return new NSImage { Name = System.IO.Path.GetFileNameWithoutExtension(name) };
        }
    }

    public class NSMutableParagraphStyle : NSObject
    {
        public NSTextAlignment Alignment { get; set; }
    }

    public static class NSStringAttributeKey
    {
        public static readonly NSString Font = new NSString("NSFont");

        public static readonly NSString ForegroundColor = new NSString("NSColor");

        public static readonly NSString ParagraphStyle = new NSString("NSParagraphStyle");

        public static readonly NSString UnderlineStyle = new NSString("NSUnderline");
    }

    [Flags]
    public enum NSViewResizingMask : ulong
    {
        MinXMargin = 1,
        WidthSizable = 2,
        MaxXMargin = 4,
        MinYMargin = 8,
        HeightSizable = 16
    }

    [Flags]
    public enum NSWindowStyle : ulong
    {
        Titled = 1,
        Closable = 2,
        Miniaturizable = 4,
        FullSizeContentView = 32768
    }

    public enum NSWindowTitleVisibility : long
    {
        Visible = 0,
        Hidden = 1
    }

    public enum NSWindowLevel : long
    {
        Normal = 0,
        MainMenu = 24
    }

    public enum NSTextMovement : long
    {
        Return = 16
    }

    public enum NSTextAlignment : ulong
    {
        Left = 0,
        Center = 2
    }

    public enum NSLineBreakMode : ulong
    {
        ByWordWrapping = 0,
        CharWrapping = 1
    }

    public enum NSButtonType : ulong
    {
        MomentaryLightButton = 0,
        MomentaryLight = 0,
        Switch = 3,
        MomentaryPushIn = 7
    }

    public enum NSBezelStyle : ulong
    {
        Rounded = 1,
        AccessoryBar = 13
    }

    public enum NSCellImagePosition : ulong
    {
        ImageOnly = 1,
        Right = 3
    }

    public enum NSCellStateValue : long
    {
        Off = 0,
        On = 1
    }

    public enum NSImageScale : ulong
    {
        AxesIndependently = 1
    }

    [Flags]
    public enum NSTrackingAreaOptions : ulong
    {
        MouseEnteredAndExited = 1,
        ActiveAlways = 128
    }

    public enum NSUnderlineStyle : long
    {
        Single = 1
    }

    public enum NSScrollElasticity : long
    {
        None = 1
    }

    public enum NSScrollerStyle : long
    {
        Legacy = 0
    }

    [Flags]
    public enum NSFontTraitMask : ulong
    {
        Italic = 1
    }

    // What AppKit does when it loads a nib, as far as the program relies on it.
    internal static class NibLoader
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Assembly, Dictionary<string, Type>> Registered = new Dictionary<Assembly, Dictionary<string, Type>>();

        // The class [Register]ed under the nib's name in the loaded assemblies, if it is a T, else T.
        public static T CreateNibObject<T>(string nibName) where T : NSObject
        {
            Type type = typeof(T);
            if (!string.IsNullOrEmpty(nibName))
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type registered;
                    if (RegisteredTypes(assembly).TryGetValue(nibName, out registered) && typeof(T).IsAssignableFrom(registered) && !registered.IsAbstract)
                    {
                        type = registered;
                        break;
                    }
                }
            }
            return (T)Create(type);
        }

        // Gives each [Outlet] of the owner and of the nib's top object that is still null a new instance
        // of its declared type, with what NibContents says the nib puts in it, then sends AwakeFromNib to the
        // objects made and to the owner.
        public static void Load(NSObject owner, NSObject topObject)
        {
            List<NSObject> made = new List<NSObject>();
            ConnectOutlets(topObject, made);
            ConnectOutlets(owner, made);
            NibContents.Connect(owner);
            made.Add(topObject);
            foreach (NSObject obj in made)
            {
                // AwakeFromNib goes to the outlet objects made, then the top object, then the
                // owner. AppKit sends it to every object the nib holds, in no guaranteed order.
                obj.AwakeFromNib();
            }
            owner.AwakeFromNib();
        }

        private static void ConnectOutlets(object target, List<NSObject> made)
        {
            for (Type type = target.GetType(); type != null && type != typeof(NSObject); type = type.BaseType)
            {
                foreach (PropertyInfo property in type.GetProperties(Members))
                {
                    if (property.IsDefined(typeof(OutletAttribute), false) && property.CanRead && property.CanWrite
                        && property.GetIndexParameters().Length == 0 && property.GetValue(target) == null)
                    {
                        // Each outlet gets an instance of its own, so two outlets never share one
                        // object, whereas a nib can connect both to the same one. An outlet whose
                        // type has no usable constructor stays null.
                        NSObject value = Create(property.PropertyType) as NSObject;
                        if (value != null)
                        {
                            NibContents.Fill(target, property.Name, value);
                            property.SetValue(target, value);
                            made.Add(value);
                        }
                    }
                }
                foreach (FieldInfo field in type.GetFields(Members))
                {
                    if (field.IsDefined(typeof(OutletAttribute), false) && field.GetValue(target) == null)
                    {
                        NSObject value = Create(field.FieldType) as NSObject;
                        if (value != null)
                        {
                            field.SetValue(target, value);
                            made.Add(value);
                        }
                    }
                }
            }
        }

        // The classes of an assembly that uses this one, by the name they are [Register]ed under.
        private static Dictionary<string, Type> RegisteredTypes(Assembly assembly)
        {
            lock (Registered)
            {
                Dictionary<string, Type> types;
                if (Registered.TryGetValue(assembly, out types))
                {
                    return types;
                }
                types = new Dictionary<string, Type>();
                string self = typeof(NSObject).Assembly.GetName().Name;
                if (assembly == typeof(NSObject).Assembly || assembly.GetReferencedAssemblies().Any(name => name.Name == self))
                {
                    Type[] all;
                    try
                    {
                        all = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        all = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (Type type in all)
                    {
                        RegisterAttribute register = type.GetCustomAttribute<RegisterAttribute>(false);
                        if (register != null && !string.IsNullOrEmpty(register.Name) && !types.ContainsKey(register.Name))
                        {
                            types.Add(register.Name, type);
                        }
                    }
                }
                Registered.Add(assembly, types);
                return types;
            }
        }

        // With a parameterless constructor, else an (IntPtr) one, else an (NSCoder) one; what a constructor
        // throws comes through as it is.
        private static object Create(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                return null;
            }
            const BindingFlags constructors = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            ConstructorInfo ctor = type.GetConstructor(constructors, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            ctor = type.GetConstructor(constructors, null, new[] { typeof(IntPtr) }, null);
            if (ctor != null)
            {
                return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, new object[] { IntPtr.Zero }, null);
            }
            ctor = type.GetConstructor(constructors, null, new[] { typeof(NSCoder) }, null);
            if (ctor != null)
            {
                return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, new object[] { new NSCoder() }, null);
            }
            return null;
        }
    }

    // Sends a message to an object as the Objective-C runtime does: to its method [Export]ed under the
    // selector, if it has one.
    internal static class Selectors
    {
        public static void Send(NSObject target, string selector, NSObject argument)
        {
            if (target == null)
            {
                return;
            }
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ExportAttribute export = (ExportAttribute)Attribute.GetCustomAttribute(method, typeof(ExportAttribute), true);
                if (export != null && export.Selector == selector && method.GetParameters().Length == 1)
                {
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new object[] { argument }, null);
                    return;
                }
            }
        }
    }

    internal static class Output
    {
        public static void Show(string line)
        {
            Console.WriteLine(line);
        }
    }
}
