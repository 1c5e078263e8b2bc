// Stands in for MapWindow 6's rasters and feature sets (MapWindow.Data), which no package registry serves.
using System;
using System.Collections.Generic;
using MapWindow.Geometries;

namespace MapWindow.Data
{
    public interface IRaster
    {
        double[,] Values { get; }
        double XllCorner { get; }
        double YllCorner { get; }
        double CellSize { get; }
        double NoDataValue { get; }
    }

    // Values[row, column], the first row being the northern one.
    public class Raster : IRaster
    {
        public Raster(double[,] values, double xllCorner, double yllCorner, double cellSize, double noDataValue)
        {
            Values = values;
            XllCorner = xllCorner;
            YllCorner = yllCorner;
            CellSize = cellSize;
            NoDataValue = noDataValue;
        }

        public double[,] Values { get; private set; }

        public double XllCorner { get; private set; }

        public double YllCorner { get; private set; }

        public double CellSize { get; private set; }

        public double NoDataValue { get; private set; }
    }

    public static class RasterEM
    {
        public static double GetNearestValue(IRaster raster, double x, double y)
        {
            int rows = raster.Values.GetLength(0);
            double column = Math.Floor((x - raster.XllCorner) / raster.CellSize);
            double row = rows - 1 - Math.Floor((y - raster.YllCorner) / raster.CellSize);
            if (column < 0 || row < 0 || column >= raster.Values.GetLength(1) || row >= rows)
            {
                return raster.NoDataValue;
            }
            return raster.Values[(int)row, (int)column];
        }
    }

    public interface IFeatureSet
    {
        IList<IFeature> Features { get; }
    }

    public class FeatureSet : IFeatureSet
    {
        public IList<IFeature> Features { get; } = new List<IFeature>();
    }

    public interface IFeature
    {
        IList<Coordinate> Coordinates { get; }
    }

    public class Feature : IFeature
    {
        public Feature(IEnumerable<Coordinate> coordinates)
        {
            Coordinates = new List<Coordinate>(coordinates);
        }

        public IList<Coordinate> Coordinates { get; private set; }
    }
}
