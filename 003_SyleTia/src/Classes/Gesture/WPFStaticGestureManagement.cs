/*
 * Computes the Euclidean distance between two points; for example, (0,0) and (3,4) give 5.
 */
using Avalonia;

namespace SyleTia.Classes.Gesture
{
    public static class WPFStaticGestureManagement
    {
        public static double GetDistanceBetweenPoints(Point p, Point q)
        {
            double a = p.X - q.X;
            double b = p.Y - q.Y;

            return System.Math.Sqrt((a * a) + (b * b));
        }
    }
}
