// Stand-in for Xamarin.Mac's CoreGraphics namespace: the geometry types the app passes around.
namespace CoreGraphics
{
    public struct CGPoint
    {
        public double X;
        public double Y;
        public CGPoint(double x, double y) { X = x; Y = y; }
    }

    public struct CGSize
    {
        public double Width;
        public double Height;
        public CGSize(double width, double height) { Width = width; Height = height; }
    }

    /// <summary>
    /// Only Location and Size here. Xamarin's CGRect also has X, Y, Width and Height.
    /// </summary>
    public struct CGRect
    {
        public CGPoint Location;
        public CGSize Size;
        public CGRect(double x, double y, double width, double height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
    }
}
