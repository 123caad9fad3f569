// A plain stand-in for Xamarin.Mac's System.nfloat (a native-sized floating point number, a double on a
// 64-bit Mac), written for building and running the program on Linux. Its conversions are those of
// Xamarin.Mac: implicit from integers and float, explicit from double; implicit to double.
using System.Globalization;

#pragma warning disable CS8981 // the name is Xamarin.Mac's

namespace System
{
    /// <summary>
    /// Unlike Xamarin.Mac's nfloat, this stub implements none of IComparable,
    /// IComparable&lt;nfloat&gt;, IEquatable&lt;nfloat&gt;, IFormattable or IConvertible, and it
    /// has no MaxValue, MinValue, Epsilon or Parse.
    /// </summary>
    public struct nfloat
    {
        private readonly double v;

        private nfloat(double v)
        {
            this.v = v;
        }

        public static implicit operator nfloat(int v)
        {
            return new nfloat(v);
        }

        public static implicit operator nfloat(long v)
        {
            return new nfloat(v);
        }

        public static implicit operator nfloat(float v)
        {
            return new nfloat(v);
        }

        public static explicit operator nfloat(double v)
        {
            return new nfloat(v);
        }

        public static implicit operator double(nfloat v)
        {
            return v.v;
        }

        public static explicit operator float(nfloat v)
        {
            return (float)v.v;
        }

        public static explicit operator int(nfloat v)
        {
            return (int)v.v;
        }

        public static nfloat operator -(nfloat v)
        {
            return new nfloat(-v.v);
        }

        public static nfloat operator +(nfloat l, nfloat r)
        {
            return new nfloat(l.v + r.v);
        }

        public static nfloat operator -(nfloat l, nfloat r)
        {
            return new nfloat(l.v - r.v);
        }

        public static nfloat operator *(nfloat l, nfloat r)
        {
            return new nfloat(l.v * r.v);
        }

        public static nfloat operator /(nfloat l, nfloat r)
        {
            return new nfloat(l.v / r.v);
        }

        public static nfloat operator %(nfloat l, nfloat r)
        {
            return new nfloat(l.v % r.v);
        }

        public static bool operator ==(nfloat l, nfloat r)
        {
            return l.v == r.v;
        }

        public static bool operator !=(nfloat l, nfloat r)
        {
            return l.v != r.v;
        }

        public static bool operator <(nfloat l, nfloat r)
        {
            return l.v < r.v;
        }

        public static bool operator >(nfloat l, nfloat r)
        {
            return l.v > r.v;
        }

        public static bool operator <=(nfloat l, nfloat r)
        {
            return l.v <= r.v;
        }

        public static bool operator >=(nfloat l, nfloat r)
        {
            return l.v >= r.v;
        }

        public override bool Equals(object obj)
        {
            return obj is nfloat && ((nfloat)obj).v.Equals(v);
        }

        public override int GetHashCode()
        {
            return v.GetHashCode();
        }

        public override string ToString()
        {
            return v.ToString(CultureInfo.CurrentCulture);
        }
    }
}
