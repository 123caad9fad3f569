// Part of the plain stand-in for macOS's AppKit (see AppKit.cs): what the program's nibs hold beyond their
// outlets and the program relies on: the items of pop-up buttons, which it reads by index and tag, the images
// of image buttons, the titles and states of radio buttons, and the document views of clip views.
using System.Collections.Generic;
using System.Reflection;

namespace AppKit
{
    internal static class NibContents
    {
        // By outlet name: each item's title and tag; an empty title is a separator.
        private static readonly Dictionary<string, (string Title, int Tag)[]> Menus = new Dictionary<string, (string, int)[]>
        {
            { "drpPaperTypeSelection", new[] { ("Create a New Paper", 0), ("", 0), ("APA 6 Research Paper", 1), ("APA 6 Discussion Post", 2), ("", 0), ("MLA 8 Research Paper", 3), ("MLA 8 Discussion Post", 4) } },
            { "drpReferenceTypeSelection", new[] { ("Create a New Reference", 0), ("", 0), ("APA 6 Reference", 1), ("", 0), ("MLA 8 Reference", 2) } },
            { "drpSort", new[] { ("Title", 1), ("APA/MLA", 2), ("Status", 3), ("Last Modified", 4) } },
        };

        // By outlet name: the image a button shows.
        private static readonly Dictionary<string, string> Images = new Dictionary<string, string>
        {
            { "btnHelp", "btnHelpGrey" },
            { "btnBackHome", "btnBackHome" },
        };

        // By owner class and outlet name: the title of a radio button, and whether it is on.
        private static readonly Dictionary<string, (string Title, bool On)> Radios = new Dictionary<string, (string, bool)>
        {
            { "Citation_APA_StandardViewController.btnNotQuote", ("Not a Direct Quote", true) },
            { "Citation_APA_StandardViewController.btnPage", ("Page Number", false) },
            { "Citation_APA_StandardViewController.btnChapter", ("Chapter Number", false) },
            { "Citation_APA_StandardViewController.btnParagraph", ("Paragraph Number", false) },
            { "Citation_APA_StandardViewController.btnTable", ("Table Number", false) },
            { "Citation_APA_StandardViewController.btnFigure", ("Figure Number", false) },
            { "Citation_APA_StandardViewController.btnExpression", ("Expression Number", false) },
            { "Citation_APA_StandardViewController.btnOther", ("Other", false) },
        };

        // By outlet name of a clip view: the outlet of the same owner that is its document view.
        private static readonly Dictionary<string, string> DocumentViews = new Dictionary<string, string>
        {
            { "InteriorClipView", "InteriorScrolledView" },
        };

        // Gives a button made for an outlet of the owner the nib's image or title and state, a pop-up button the
        // items of the nib's menu.
        public static void Fill(object owner, string outlet, object value)
        {
            (string Title, bool On) radio;
            if (value is NSButton && Radios.TryGetValue(owner.GetType().Name + "." + outlet, out radio))
            {
                ((NSButton)value).Title = radio.Title;
                ((NSButton)value).State = radio.On ? NSCellStateValue.On : NSCellStateValue.Off;
            }
            string image;
            if (value is NSButton && Images.TryGetValue(outlet, out image))
            {
                ((NSButton)value).Image = NSImage.ImageNamed(image);
            }
            NSPopUpButton button = value as NSPopUpButton;
            (string Title, int Tag)[] items;
            if (button != null && Menus.TryGetValue(outlet, out items))
            {
                foreach ((string Title, int Tag) item in items)
                {
                    button.Cell.Menu.AddItem(new NSMenuItem(item.Title) { Tag = item.Tag });
                }
            }
        }

        // Puts the document views of the owner's clip views in them.
        public static void Connect(object owner)
        {
            const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (KeyValuePair<string, string> pair in DocumentViews)
            {
                PropertyInfo clip = owner.GetType().GetProperty(pair.Key, members);
                PropertyInfo document = owner.GetType().GetProperty(pair.Value, members);
                NSClipView clipView = clip == null ? null : clip.GetValue(owner) as NSClipView;
                if (clipView != null && clipView.DocumentView == null && document != null)
                {
                    clipView.DocumentView = document.GetValue(owner) as NSView;
                }
            }
        }
    }
}
