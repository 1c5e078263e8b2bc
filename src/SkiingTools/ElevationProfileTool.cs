/*
 * Samples elevations from a DEM raster along the vertices of the first feature in a line feature
 * set, and writes the resulting distance/elevation profile to a delimited text file. The tool
 * framework calls Initialize to build the parameter arrays. The single-argument Execute then reads
 * the raster, feature set and file name from those arrays and passes them to the overload.
 * CalculateElevationProfile walks each consecutive vertex pair, and ExtractElevation appends
 * evenly spaced samples into one shared DataTable, offsetting distances so they accumulate along
 * the whole line. DataTable2CSV then writes a header of column names followed by one line per row.
 */
using System;
using System.Text;
using MapWindow.Tools;
using MapWindow.Tools.Param;
using MapWindow.Data;
using MapWindow.Geometries;
using System.Data;

namespace SkiingTools
{
    public class ElevationProfileTool : ITool
    {
        private string _workingPath;
        private Parameter[] _inputParam;  //Only to be assigned within Initialize() or the Input Parameter dialogue will not work correctly!
        private Parameter[] _outputParam; //same here

        public Version Version
        {
            get { return new Version(1, 0, 0, 0); }
        }

        public string Author
        {
            get { return "VelmeFen"; }
        }

        public string Category
        {
            get { return "Skiing"; }
        }

        public string Description
        {
            get { return "Calculate elevation profile from the DEM raster along the first polyline shape in the shapefile"; }
        }


        /// <summary>
        /// Reads the inputs by the positions Initialize gives them: index 0 is the raster, index 1
        /// the feature set, and output index 0 the file name. A value of the wrong type becomes
        /// null through `as`, and the overload then returns false.
        /// </summary>
        public bool Execute(ICancelProgressHandler cancelProgressHandler)
        {
            IRaster demRaster = _inputParam[0].Value as IRaster;
            IFeatureSet lineFeatureSet = _inputParam[1].Value as IFeatureSet;
            string csvFileName = _outputParam[0].Value.ToString();

            return Execute(demRaster, lineFeatureSet, csvFileName, cancelProgressHandler);
        }

        public bool Execute(IRaster demRaster, IFeatureSet lineFeatureSet, string csvFileName, 
            ICancelProgressHandler cancelProgressHandler)
        {
            // Returns false without writing anything when any input is null; otherwise it returns
            // true, and the cancel handler is never consulted.
            if(demRaster == null || lineFeatureSet == null || csvFileName == null) { return false; }

            DataTable table = CalculateElevationProfile(lineFeatureSet, demRaster);
            DataTable2CSV(table,  csvFileName, ",");

            return true;
        }

        /// <summary>
        /// For a line with n vertices, n-1 segments are sampled. The first contributes 100 rows and
        /// each later one 99, so a 3-vertex line gives 199 rows. A line with fewer than two
        /// vertices yields an empty table that still has both columns.
        /// </summary>
        public static DataTable CalculateElevationProfile(IFeatureSet shpFile, IRaster demGrid)
        {
            DataTable outTable = new DataTable();
            outTable.Columns.Add(new DataColumn("distance", typeof(double)));
            outTable.Columns.Add(new DataColumn("elevation", typeof(double)));
            IFeature line = shpFile.Features[0];
            for (int i = 0; i < line.Coordinates.Count; i++)
            {
                // The last vertex has no following vertex to serve as a segment end, so it only
                // ends the previous segment.
                if (i < line.Coordinates.Count - 1)
                {
                    Coordinate start = line.Coordinates[i];
                    Coordinate end = line.Coordinates[i + 1];
                    ExtractElevation(start.X, start.Y, end.X, end.Y, demGrid, outTable);
                }
            }
            return outTable;
        }

        private static void ExtractElevation(double startX, double startY, double endX, double endY,
            IRaster demGrid, DataTable table)
        {
            double currentY = startY;
            double currentX = startX;
            double distance = 0;
            // The 100 samples include both endpoints, so the segment is split into 99 equal steps.
            // For example, from (0,0) to (99,0): dX is 1, dY is 0, and distances run 0 to 99.
            int sampleCount = 100;
            double[] distances = new double[sampleCount];
            double[] elevations = new double[sampleCount];
            double dX = (endX - startX) / (sampleCount - 1);
            double dY = (endY - startY) / (sampleCount - 1);
            // The length of one step in the raster's coordinate units, so the last sample's
            // distance equals the segment length.
            double dDistance = Math.Sqrt(dX * dX + dY * dY);
            for (int i = 0; i < sampleCount; i++)
            {
                // The first sample sits exactly on the start vertex at distance 0; each later
                // sample advances by one step.
                if (i == 0)
                {
                    currentX = startX; 
                    currentY = startY;
                }
                else
                {
                    currentX = currentX + dX;
                    currentY = currentY + dY;
                    distance += dDistance;
                }
                distances[i] = distance;       
                // Elevation is taken from the raster value nearest the sample point rather than
                // interpolated.
                elevations[i] = RasterEM.GetNearestValue(demGrid, currentX, currentY);
            }
            // An empty table means this is the first segment, so all 100 samples are kept.
            if (table.Rows.Count == 0)
            {
                for (int i = 0; i < elevations.Length; i++)
                {
                    DataRow row = table.NewRow();
                    row[0] = distances[i];
                    row[1] = elevations[i];
                    table.Rows.Add(row);
                }
            }
            else
            {
                // Later segments skip sample 0, because it repeats the previous segment's last
                // point. Their distances are shifted by the last stored distance so the profile
                // keeps increasing. For example, after a first segment of length 99, a step of 0.5
                // gives 99.5.
                double lastDistance = Convert.ToDouble(table.Rows[table.Rows.Count - 1][0]);
                for (int i = 1; i < elevations.Length; i++)
                {
                    DataRow row = table.NewRow();
                    row[0] = distances[i] + lastDistance;
                    row[1] = elevations[i];
                    table.Rows.Add(row);
                }
            }
        }

        public System.Drawing.Bitmap HelpImage
        {
            get { return null;  }
        }

        public string HelpText
        {
            get { return "Elevation Profile from DEM"; }
        }

        public string HelpURL
        {
            get { return "HTTP://velmefen.codeplex.com"; }
        }

        public System.Drawing.Bitmap Icon
        {
            get { return null; }
        }

        public System.Drawing.Bitmap IconSmall
        {
            get { return null; }
        }

        /// <summary>
        /// The order of entries here fixes the indices that Execute reads.
        /// </summary>
        public void Initialize()
        {
            _inputParam = new Parameter[2];
            _inputParam[0] = new RasterParam("DEM raster");
            _inputParam[0].HelpText = "The DEM with elevation values";
            _inputParam[1] = new LineFeatureSetParam("Line Feature Set");
            _inputParam[1].HelpText = "Polyline feature set. The elevation profile is calculated for the first polyline shape";

            _outputParam = new Parameter[1];
            _outputParam[0] = new FileParam("Output Data Table");
            _outputParam[0].HelpText = "The output data table contains distance along path and elevation values";
        }

        public Parameter[] InputParameters
        {
            get
            {
                return _inputParam;
            }
        }

        public string Name
        {
            get { return "Elevation Profile";  }
        }

        public Parameter[] OutputParameters
        {
            get
            {
                return _outputParam;
            }
        }

        /// <summary>
        /// Parameter changes need no reaction because no parameter depends on another.
        /// </summary>
        void ITool.ParameterChanged(Parameter sender)
        {
        }

        public string ToolTip
        {
            get { return "Calculate Elevation Profile";  }
        }

        public string UniqueName
        {
            get { return "velmeFenElevationProfile";  }
        }

        public string WorkingPath
        {
            set { _workingPath = value;  }
        }


        /// <summary>
        /// Writes one header line of column names, then one line per row, with fields joined by
        /// seperateChar.
        /// </summary>
        public static void DataTable2CSV(DataTable table, string filename, string seperateChar)
        {
            System.IO.StreamWriter writer = null;

            try
            {
                writer = new System.IO.StreamWriter(filename);

                // Starting with an empty separator keeps a delimiter from preceding the first
                // field of each line.
                string charToUse = "";
                System.Text.StringBuilder output = new System.Text.StringBuilder();
                foreach (System.Data.DataColumn col in table.Columns)
                {
                    output.Append(charToUse).Append(col.ColumnName);
                    charToUse = seperateChar;
                }
                writer.WriteLine(output.ToString());

                foreach (System.Data.DataRow dataRow in table.Rows)
                {
                    charToUse = "";
                    output = new System.Text.StringBuilder();

                    foreach (System.Data.DataColumn col in table.Columns)
                    {
                        // Invariant culture keeps a period as the decimal mark, so numbers do not
                        // gain a comma that would collide with a comma separator in other locales.
                        output.Append(charToUse).Append(Convert.ToString(dataRow[col.ColumnName], System.Globalization.CultureInfo.InvariantCulture));
                        charToUse = seperateChar;
                    }

                    writer.WriteLine(output.ToString());
                }
            }
            finally
            {
                // The writer is still null if opening the file threw, so the close is guarded;
                // otherwise the file is closed even when writing fails.
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

    }
}
