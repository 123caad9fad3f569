// A plain stand-in for macOS's CoreGraphics framework (Xamarin.Mac), written for building and running the
// program on Linux: plain geometry values and colours; nothing is drawn.
using System;

namespace CoreGraphics
{
    public struct CGPoint
    {
        public CGPoint(nfloat x, nfloat y)
        {
            X = x;
            Y = y;
        }

        public CGPoint(double x, double y) : this((nfloat)x, (nfloat)y)
        {
        }

        public nfloat X { get; set; }

        public nfloat Y { get; set; }
    }

    public struct CGSize
    {
        public CGSize(nfloat width, nfloat height)
        {
            Width = width;
            Height = height;
        }

        public nfloat Width { get; set; }

        public nfloat Height { get; set; }
    }

    public struct CGRect
    {
        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public CGRect(CGPoint location, CGSize size) : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public nfloat X { get; set; }

        public nfloat Y { get; set; }

        public nfloat Width { get; set; }

        public nfloat Height { get; set; }

        public CGSize Size
        {
            get { return new CGSize(Width, Height); }
            set { Width = value.Width; Height = value.Height; }
        }
    }

    public class CGColor
    {
        private readonly nfloat[] _components;

        /// <summary>
        /// This stub keeps the components where nothing can read them back, and only its own
        /// assembly can create one; Xamarin.Mac's CGColor has a public constructor and a Components
        /// property.
        /// </summary>
        internal CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
        {
            _components = new[] { red, green, blue, alpha };
        }
    }
}
