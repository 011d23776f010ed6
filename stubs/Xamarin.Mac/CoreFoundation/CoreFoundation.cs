// Stand-in of Xamarin.Mac's CoreFoundation: the types that the accessibility calls take.
using System;

namespace CoreFoundation
{
    public class CFString
    {
        private readonly string _value;

        public CFString(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Always zero here; Xamarin.Mac gives the native string's handle.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        public static implicit operator CFString(string value) => new CFString(value);

        public static explicit operator string(CFString value) => value._value;

        public override string ToString() => _value;
    }

    public struct CFRange
    {
        public nint Location;
        public nint Length;

        public CFRange(nint location, nint length)
        {
            Location = location;
            Length = length;
        }
    }
}
