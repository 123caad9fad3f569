/*
 * Gathers app-wide helpers for the Mac client: view and button styling extensions, an
 * HTML-to-attributed-string converter and a reader for override settings in a per-user App.config.
 * It also offers an alert helper and access to the AppDelegate's shared context. Logging and sync
 * go through App.Context, and the paper editor calls Sync after removing references or citations.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using CALDATRO.Client;
using System.Xml;

namespace CALDATRO.Mac
{
	public static class PlatformExtensions
    {
        #region Extension Methods

        public static void SetNSViewBackgroundColor(this NSView view, NSColor backgroundColor)
        {
            // Layer backing must be switched on before Layer is read; otherwise there is no layer
            // to color.
            view.WantsLayer = true;
            view.Layer.BackgroundColor = backgroundColor.CGColor;
        }

        #endregion

        /// <summary>
        /// Reads ~/Library/Application Support/CALDATRO/App.config when it exists and scans every
        /// child of each /configuration/appSettings node. The trimmed value attribute of the last
        /// child whose key equals setting wins. Returns an empty string when the file is missing or
        /// no key matches; a matching node must also carry a value attribute.
        /// </summary>
        public static string CheckOverrideSetting(string setting)
        {
            string returnValue = "";
            string tableName = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Library/Application Support/CALDATRO/" + "App.config";

            FileOperations fileOps = new FileOperations();

            if (fileOps.DoesFileExist(tableName))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the load does not fetch external resources referenced by the
                // file.
                doc.XmlResolver = null;
                doc.Load(tableName);

                foreach (XmlNode section in doc.SelectNodes("/configuration/appSettings"))
                {
                    foreach (XmlNode node in section.ChildNodes)
                    {
                        // The null-conditional operators skip child nodes that have no attributes,
                        // such as comment and text nodes.
                        if (node.Attributes?.GetNamedItem("key")?.Value == setting)
                        {
                            returnValue = node.Attributes.GetNamedItem("value").Value.Trim();
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Encodes the string as UTF-8 and lets Foundation parse it as an HTML document. The
        /// returned parse error and document attributes are not used, and any exception is rethrown
        /// unchanged. The result is a mutable copy.
        /// </summary>
        public static NSAttributedString GetAttributedStringFromHtml(string html)
        {
            try
            {
                NSData htmlData = new NSString(html).Encode(NSStringEncoding.UTF8, false);
                NSAttributedStringDocumentAttributes attributedStringDocAttributes = new NSAttributedStringDocumentAttributes();
                attributedStringDocAttributes.DocumentType = NSDocumentType.HTML;

                NSError error = new NSError();
                error = null;

                NSDictionary newAttributes = new NSDictionary();
                var newString = new NSMutableAttributedString(new NSAttributedString(htmlData, attributedStringDocAttributes, out newAttributes, out error));

                return newString;

            }
            catch (Exception)
            {
                throw;
            }
        }

        public static int DefaultAppWidth()
        {
            return 425;
        }

        // Only changes foreground color and font
        public static NSButton StyleButton(this NSButton btn, NSColor foregroundColor, string fontName, nfloat fontSize)
        {
            // Both attributes cover the whole title, so a title of "Save" gets the range (0, 4);
            // the button is returned for chaining.
            NSMutableAttributedString atts = new NSMutableAttributedString(btn.AttributedTitle);

            atts.AddAttribute(NSStringAttributeKey.ForegroundColor, foregroundColor, new NSRange(0, btn.Title.Length));
            atts.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName(fontName, fontSize), new NSRange(0, btn.Title.Length));
            btn.AttributedTitle = atts;

            return btn;
        }

        public static NSButton StyleButton(this NSButton btn, NSColor foregroundColor, string fontName)
        {
            return StyleButton(btn, foregroundColor, fontName, 14);
        }

        /// <summary>
        /// Makes the title look like a link: a fixed RGB color, Helvetica Neue at 14 points and a
        /// single underline across the whole title.
        /// </summary>
        public static NSButton StyleLinkButton(this NSButton button)
        {
            NSMutableAttributedString atts = new NSMutableAttributedString(button.AttributedTitle);

            atts.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(39, 102, 155), new NSRange(0, button.Title.Length));
            atts.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14), new NSRange(0, button.Title.Length));
            atts.AddAttribute(NSStringAttributeKey.UnderlineStyle, NSNumber.FromInt32(1), new NSRange(0, button.Title.Length));
            button.AttributedTitle = atts;

            return button;
        }

        public static void ShowAlert(string messageText, string informativeMessageText)
        {
            // RunModal blocks until the user dismisses the alert.
            new NSAlert() { MessageText = messageText, InformativeText = informativeMessageText }.RunModal();
        }

        public static AppDelegate App
        {
            get
            {
                // The cast fails if the shared application's delegate is not this app's
                // AppDelegate.
                return (AppDelegate)NSApplication.SharedApplication.Delegate;
            }
        }

        public static void RefreshOpenPapers()
        {
            (App.Context.PaperOperations as PaperOperations).RefreshOpenWordDocs();
        }

        public static void LogMessage(string message)
        {
            App.Context.DebugLog.LogMessage(message);
        }

        /// <summary>
        /// Syncs for the licensed customer ID. HTTP request failures are logged and swallowed,
        /// while any other exception reaches the caller.
        /// </summary>
        public static void Sync()
        {
            try
            {
                new SyncService(App.Context).Sync(App.Context.License.CustomerID, true);
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                LogMessage("SyncFailed: " + ex.Message);
            }
        }
    }
}
