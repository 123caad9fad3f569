// A plain stand-in for macOS's CoreAnimation, CoreText, CoreImage and WebKit frameworks (Xamarin.Mac),
// written for building and running the program on Linux: values only; nothing is drawn or loaded.
using System;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
    public class CALayer : NSObject
    {
        public CGColor BackgroundColor { get; set; }
    }
}

namespace CoreText
{
    public class CTFont : NSObject
    {
        public CTFont(string name, nfloat size)
        {
        }
    }

    public class CTStringAttributes
    {
        public CTFont Font { get; set; }
    }
}

namespace CoreImage
{
    // The program imports this namespace; nothing in it is called.
    internal static class Namespace
    {
    }
}

namespace WebKit
{
    // A web view that loads nothing: there is no browser engine here.
    public class WebView : AppKit.NSView
    {
        public string MainFrameUrl { get; set; }

        public bool LayerUsesCoreImageFilters { get; set; }

        public WebFrame MainFrame { get; } = new WebFrame();
    }

    public class WebFrame : NSObject
    {
        /// <summary>
        /// This loads nothing, unlike WebKit, which renders the given HTML.
        /// </summary>
        public void LoadHtmlString(string htmlString, NSUrl baseUrl)
        {
        }
    }
}
