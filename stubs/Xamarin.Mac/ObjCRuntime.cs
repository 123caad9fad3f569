// A plain stand-in for Xamarin.Mac's ObjCRuntime (the bridge to the Objective-C runtime), written for
// building and running the program on Linux: there is no Objective-C runtime here, so no native object,
// class or symbol is found, as for a framework (Sparkle, LetsMove) that isn't there.
using System;
using Foundation;

namespace ObjCRuntime
{
    public interface INativeObject
    {
        IntPtr Handle { get; }
    }

    public enum ArgumentSemantic
    {
        Copy = 3
    }

    // The base of the binding's protocol wrappers: a native object behind a handle.
    public abstract class BaseWrapper : NSObject
    {
        protected BaseWrapper(IntPtr handle, bool owns) : base(handle)
        {
        }
    }

    // A block of native code: none is passed in here, so it has no managed target.
    public struct BlockLiteral
    {
        public static T GetTarget<T>(IntPtr block) where T : MulticastDelegate
        {
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type t)
        {
        }
    }

    public class Selector
    {
        public Selector(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }

        public static IntPtr GetHandle(string name)
        {
            return IntPtr.Zero;
        }
    }

    public class Class
    {
        public Class(string name)
        {
        }

        public static IntPtr GetHandle(string name)
        {
            return IntPtr.Zero;
        }
    }

    public static class Runtime
    {
        public static T GetNSObject<T>(IntPtr ptr) where T : NSObject
        {
            return null;
        }
    }

    public static class Dlfcn
    {
        public static IntPtr dlopen(string path, int mode)
        {
            return IntPtr.Zero;
        }

        public static NSString GetStringConstant(IntPtr handle, string symbol)
        {
            return null;
        }
    }
}
