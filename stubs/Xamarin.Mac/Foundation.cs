// A plain stand-in for macOS's Foundation framework (Xamarin.Mac), written for building and running the
// program on Linux: only the members the program calls, keeping the values set on them; no native calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using AppKit;
using CoreText;
using ObjCRuntime;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The isWrapper argument is ignored here, whereas Xamarin.Mac keeps it in an IsWrapper
        /// property.
        /// </summary>
        public RegisterAttribute(string name, bool isWrapper)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class OutletAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector)
        {
            Selector = selector;
        }

        /// <summary>
        /// The semantic argument is dropped here, whereas Xamarin.Mac keeps it in an
        /// ArgumentSemantic property.
        /// </summary>
        public ExportAttribute(string selector, ArgumentSemantic semantic)
        {
            Selector = selector;
        }

        public string Selector { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : ExportAttribute
    {
        public ActionAttribute(string selector) : base(selector)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ConnectAttribute : Attribute
    {
        public ConnectAttribute(string name)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class BaseTypeAttribute : Attribute
    {
        public BaseTypeAttribute(Type t)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ModelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
        public bool Conditional;
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class FieldAttribute : Attribute
    {
        public FieldAttribute(string symbolName, string libraryName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ProtocolAttribute : Attribute
    {
        public string Name { get; set; }

        public Type WrapperType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = true)]
    public class ProtocolMemberAttribute : Attribute
    {
        public bool IsRequired { get; set; }

        public bool IsProperty { get; set; }

        public bool IsStatic { get; set; }

        public string Name { get; set; }

        public string Selector { get; set; }

        public Type ReturnType { get; set; }

        public Type[] ParameterType { get; set; }

        public bool[] ParameterByRef { get; set; }
    }

    public class NSObjectFlag
    {
        public static readonly NSObjectFlag Empty = null;

        private NSObjectFlag()
        {
        }
    }

    public enum NSComparisonResult : long
    {
        Ascending = -1,
        Same = 0,
        Descending = 1
    }

    public enum NSStringEncoding : ulong
    {
        UTF8 = 4
    }

    public enum NSDocumentType
    {
        HTML = 3
    }

    public class NSObject : INativeObject, IDisposable
    {
        public NSObject()
        {
        }

        public NSObject(IntPtr handle)
        {
            Handle = handle;
        }

        protected NSObject(NSObjectFlag x)
        {
        }

        // There are no native objects here: a handle is only kept.
        public IntPtr Handle { get; private set; }

        public IntPtr SuperHandle
        {
            get { return Handle; }
        }

        public virtual IntPtr ClassHandle
        {
            get { return IntPtr.Zero; }
        }

        protected bool IsDirectBinding { get; set; }

        /// <summary>
        /// The selector is ignored and only the handle is stored: no native object is initialized.
        /// Xamarin.Mac also fails by default when the handle is zero, but this stub accepts it.
        /// </summary>
        protected void InitializeHandle(IntPtr handle, string initSelector)
        {
            Handle = handle;
        }

        public virtual void AwakeFromNib()
        {
        }

        // There is one thread for the user interface here: the action runs at once.
        public void InvokeOnMainThread(Action action)
        {
            action();
        }

        // As in Xamarin.Mac: an NSObject as it is, a string or a number wrapped, anything else null.
        public static NSObject FromObject(object obj)
        {
            if (obj is NSObject)
            {
                return (NSObject)obj;
            }
            if (obj is string)
            {
                return new NSString((string)obj);
            }
            if (obj is bool || obj is int || obj is long || obj is double || obj is float || obj is short || obj is byte)
            {
                return new NSNumber(Convert.ToDouble(obj, CultureInfo.InvariantCulture));
            }
            return null;
        }

        /// <summary>
        /// Releases nothing, since no native object is held, unlike Xamarin.Mac, which releases the
        /// native reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class NSCoder : NSObject
    {
    }

    public class NSString : NSObject
    {
        private readonly string _value;

        public NSString(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }
            _value = str;
        }

        public static implicit operator string(NSString str)
        {
            return str == null ? null : str._value;
        }

        public static implicit operator NSString(string str)
        {
            return str == null ? null : new NSString(str);
        }

        // No native string lives behind a handle here.
        public static string FromHandle(IntPtr handle)
        {
            return null;
        }

        public static IntPtr CreateNative(string str)
        {
            return IntPtr.Zero;
        }

        public static void ReleaseNative(IntPtr handle)
        {
        }

        /// <summary>
        /// The encoding argument is ignored and the bytes are always read as UTF-8, whereas
        /// Xamarin.Mac decodes them with the encoding it is given.
        /// </summary>
        public static NSString FromData(NSData data, NSStringEncoding encoding)
        {
            return data == null ? null : new NSString(Encoding.UTF8.GetString(data.Bytes));
        }

        /// <summary>
        /// Both arguments are ignored and the text is always encoded as UTF-8, whereas Xamarin.Mac
        /// uses the given encoding and fails on characters that encoding cannot hold unless lossy
        /// conversion is allowed.
        /// </summary>
        public NSData Encode(NSStringEncoding enc, bool allowLossyConversion)
        {
            return new NSData(Encoding.UTF8.GetBytes(_value));
        }

        public override string ToString()
        {
            return _value;
        }

        public override bool Equals(object obj)
        {
            NSString other = obj as NSString;
            return other != null && other._value == _value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
    }

    public class NSNumber : NSObject
    {
        private readonly double _value;

        internal NSNumber(double value)
        {
            _value = value;
        }

        public static NSNumber FromInt32(int value)
        {
            return new NSNumber(value);
        }

        public int Int32Value
        {
            get { return (int)_value; }
        }

        public string StringValue
        {
            get { return _value.ToString(CultureInfo.InvariantCulture); }
        }

        public override string ToString()
        {
            return StringValue;
        }
    }

    public class NSDate : NSObject
    {
        private static readonly DateTime ReferenceDate = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private NSDate(double secondsSinceReferenceDate)
        {
            SecondsSinceReferenceDate = secondsSinceReferenceDate;
        }

        public double SecondsSinceReferenceDate { get; private set; }

        public static NSDate FromTimeIntervalSinceReferenceDate(double secs)
        {
            return new NSDate(secs);
        }

        // As in Xamarin.Mac: the DateTime is in UTC.
        public static explicit operator DateTime(NSDate d)
        {
            return ReferenceDate.AddSeconds(d.SecondsSinceReferenceDate);
        }

        /// <summary>
        /// A DateTime of Unspecified kind is taken as UTC here, whereas Xamarin.Mac throws an
        /// ArgumentException for it, accepting only Local or Utc.
        /// </summary>
        public static explicit operator NSDate(DateTime dt)
        {
            if (dt.Kind == DateTimeKind.Local)
            {
                dt = dt.ToUniversalTime();
            }
            return new NSDate((dt - ReferenceDate).TotalSeconds);
        }
    }

    public class NSData : NSObject
    {
        internal NSData(byte[] bytes)
        {
            Bytes = bytes;
        }

        internal byte[] Bytes { get; private set; }
    }

    public class NSUrl : NSObject
    {
        private readonly string _url;

        public NSUrl(string urlString)
        {
            _url = urlString;
        }

        public static NSUrl FromString(string s)
        {
            return s == null ? null : new NSUrl(s);
        }

        public override string ToString()
        {
            return _url;
        }
    }

    public class NSError : NSObject
    {
    }

    public class NSDictionary : NSObject
    {
        private readonly Dictionary<NSObject, NSObject> _items = new Dictionary<NSObject, NSObject>();

        public static NSDictionary FromObjectAndKey(NSObject obj, NSObject key)
        {
            NSDictionary dictionary = new NSDictionary();
            dictionary._items[key] = obj;
            return dictionary;
        }

        public NSObject ObjectForKey(NSObject key)
        {
            NSObject value;
            return key != null && _items.TryGetValue(key, out value) ? value : null;
        }

        public NSObject this[string key]
        {
            get { return ObjectForKey(new NSString(key)); }
        }

        internal void Add(NSObject key, NSObject value)
        {
            _items[key] = value;
        }
    }

    public class NSArray : NSObject
    {
        private NSArray()
        {
        }

        // No native array lives behind a handle here.
        public static T[] ArrayFromHandle<T>(IntPtr handle) where T : class, INativeObject
        {
            return null;
        }
    }

    public class NSNotification : NSObject
    {
        private NSNotification()
        {
        }

        public NSObject Object { get; private set; }

        public NSDictionary UserInfo { get; private set; }

        /// <summary>
        /// The name is dropped, so unlike a Foundation notification this one keeps no name to read
        /// back.
        /// </summary>
        public static NSNotification FromName(string name, NSObject obj, NSDictionary userInfo)
        {
            return new NSNotification { Object = obj, UserInfo = userInfo };
        }
    }

    // Keeps its observers; nothing here posts the notifications they wait for.
    public class NSNotificationCenter : NSObject
    {
        private readonly List<NSObject> _observers = new List<NSObject>();

        private NSNotificationCenter()
        {
        }

        public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

        public NSObject AddObserver(NSString aName, Action<NSNotification> notify)
        {
            NSObject observer = new NSObject();
            _observers.Add(observer);
            return observer;
        }

        public void RemoveObserver(NSObject observer)
        {
            _observers.Remove(observer);
        }
    }

    public class NSBundle : NSObject
    {
        private static NSBundle _mainBundle;

        private NSDictionary _infoDictionary;

        private NSBundle()
        {
        }

        // The program's bundle: its Info.plist is the one beside the program.
        public static NSBundle MainBundle
        {
            get { return _mainBundle ?? (_mainBundle = new NSBundle()); }
        }

        public NSDictionary InfoDictionary
        {
            get { return _infoDictionary ?? (_infoDictionary = ReadPlist(Path.Combine(AppContext.BaseDirectory, "Info.plist"))); }
        }

        public NSObject ObjectForInfoDictionary(string key)
        {
            return InfoDictionary.ObjectForKey(new NSString(key));
        }

        // A plain XML plist: <plist><dict><key>..</key><string>..</string>...</dict></plist>.
        private static NSDictionary ReadPlist(string path)
        {
            NSDictionary dictionary = new NSDictionary();
            if (!File.Exists(path))
            {
                return dictionary;
            }
            XmlDocument document = new XmlDocument { XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
            {
                document.Load(reader);
            }
            XmlNode dict = document.SelectSingleNode("/plist/dict");
            if (dict == null)
            {
                return dictionary;
            }
            string key = null;
            foreach (XmlNode node in dict.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                if (node.Name == "key")
                {
                    key = node.InnerText;
                    continue;
                }
                if (key != null)
                {
                    // Any value element other than a boolean, integer or real, such as a nested
                    // dict, array, date or data, becomes an NSString of its inner text, whereas
                    // Foundation builds a dictionary, array, date or data object for it.
                    switch (node.Name)
                    {
                        case "true":
                        case "false":
                            dictionary.Add(new NSString(key), new NSNumber(node.Name == "true" ? 1 : 0));
                            break;
                        case "integer":
                        case "real":
                            dictionary.Add(new NSString(key), new NSNumber(double.Parse(node.InnerText, CultureInfo.InvariantCulture)));
                            break;
                        default:
                            dictionary.Add(new NSString(key), new NSString(node.InnerText));
                            break;
                    }
                }
                key = null;
            }
            return dictionary;
        }
    }

    public class NSAttributedString : NSObject
    {
        private static readonly Regex LineBreakTag = new Regex(@"<\s*/?\s*(br|p|div)\b[^>]*>", RegexOptions.IgnoreCase);

        private static readonly Regex AnyTag = new Regex(@"<[^>]*>");

        public static readonly NSString FontAttributeName = new NSString("NSFont");

        public static readonly NSString ForegroundColorAttributeName = new NSString("NSColor");

        public static readonly NSString UnderlineStyleAttributeName = new NSString("NSUnderline");

        public NSAttributedString() : this("")
        {
        }

        public NSAttributedString(string str)
        {
            Value = str ?? "";
        }

        // HTML is read as its text: the tags are dropped, line breaks kept; nothing is rendered.
        public NSAttributedString(NSData data, NSAttributedStringDocumentAttributes options, out NSDictionary resultDocumentAttributes, out NSError error)
        {
            string html = Encoding.UTF8.GetString(data.Bytes);
            Value = WebUtility.HtmlDecode(AnyTag.Replace(LineBreakTag.Replace(html, "\n"), ""));
            resultDocumentAttributes = new NSDictionary();
            error = null;
        }

        public string Value { get; private set; }

        public nint Length
        {
            get { return Value.Length; }
        }

        public override string ToString()
        {
            return Value;
        }
    }

    // Keeps the attributes given to ranges of its text; nothing is drawn with them.
    public class NSMutableAttributedString : NSAttributedString
    {
        private readonly List<KeyValuePair<NSRange, object>> _attributes = new List<KeyValuePair<NSRange, object>>();

        public NSMutableAttributedString()
        {
        }

        public NSMutableAttributedString(string str) : base(str)
        {
        }

        public NSMutableAttributedString(NSAttributedString other) : base(other == null ? "" : other.Value)
        {
            NSMutableAttributedString mutable = other as NSMutableAttributedString;
            if (mutable != null)
            {
                _attributes.AddRange(mutable._attributes);
            }
        }

        public void AddAttribute(NSString attributeName, NSObject value, NSRange range)
        {
            _attributes.Add(new KeyValuePair<NSRange, object>(range, new KeyValuePair<NSString, NSObject>(attributeName, value)));
        }

        public void SetAttributes(CTStringAttributes attrs, NSRange range)
        {
            _attributes.Add(new KeyValuePair<NSRange, object>(range, attrs));
        }

        public void ApplyFontTraits(NSFontTraitMask traitMask, NSRange range)
        {
            _attributes.Add(new KeyValuePair<NSRange, object>(range, traitMask));
        }
    }

    public class NSAttributedStringDocumentAttributes
    {
        public NSDocumentType DocumentType { get; set; }
    }

    public struct NSRange
    {
        public nint Location;

        public nint Length;

        public NSRange(nint start, nint len)
        {
            Location = start;
            Length = len;
        }
    }
}
