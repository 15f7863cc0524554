/*
 * A pair of X and Y coordinates kept in two mutable public fields.
 */
namespace RC_Converter
{
    public struct Point2D
    {
        public double x;
        public double y;

        public Point2D(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
