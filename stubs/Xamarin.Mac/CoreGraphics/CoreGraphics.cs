// Stand-in of Xamarin.Mac's CoreGraphics: geometry only, nothing is drawn.
namespace CoreGraphics
{
    public struct CGSize
    {
        public nfloat Width;
        public nfloat Height;

        public CGSize(nfloat width, nfloat height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct CGRect
    {
        public nfloat X, Y, Width, Height;

        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public enum CGEventTapLocation
    {
        HID,
        Session,
        AnnotatedSession
    }
}
