// Stands in for MapWindow 6's coordinate (MapWindow.Geometries), which no package registry serves.
namespace MapWindow.Geometries
{
    public class Coordinate
    {
        public Coordinate(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }

        public double Y { get; private set; }
    }
}
