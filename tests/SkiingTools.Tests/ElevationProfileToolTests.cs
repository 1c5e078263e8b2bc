/*
 * xUnit tests for ElevationProfileTool. They cover a full toolbox run that writes a CSV (also
 * under a comma-decimal locale), failure with no raster, profiling of only the first feature, and
 * DataTable2CSV's separator. The shared raster encodes each cell's position in its value, so a
 * sample's elevation shows which cell was hit.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using MapWindow.Data;
using MapWindow.Geometries;
using SkiingTools;
using Xunit;

namespace SkiingTools.Tests
{
    public class ElevationProfileToolTests
    {
        // 200 x 200 cells of size 1 from (0, 0); a cell's value is its column + 1000 x its row counted from the south.
        private static Raster MakeRaster()
        {
            double[,] values = new double[200, 200];
            for (int row = 0; row < 200; row++)
            {
                for (int column = 0; column < 200; column++)
                {
                    // Row 0 is the northern one, so 199 - row counts rows from the south. The
                    // point (100.5, 100.5) therefore reads column 100 plus 1000 × 100, which is
                    // 100100.
                    values[row, column] = column + 1000 * (199 - row);
                }
            }
            return new Raster(values, 0, 0, 1, -9999);
        }

        private static FeatureSet MakeFeatureSet(params Coordinate[][] lines)
        {
            FeatureSet featureSet = new FeatureSet();
            foreach (Coordinate[] line in lines)
            {
                featureSet.Features.Add(new Feature(line));
            }
            return featureSet;
        }

        /// <summary>
        /// OneSegment runs 99 units east along the southern row. TwoSegments runs 100 units east,
        /// then 100 units north.
        /// </summary>
        private static readonly Coordinate[] OneSegment = { new Coordinate(0.5, 0.5), new Coordinate(99.5, 0.5) };

        private static readonly Coordinate[] TwoSegments =
            { new Coordinate(0.5, 0.5), new Coordinate(100.5, 0.5), new Coordinate(100.5, 100.5) };

        /// <summary>
        /// The tool always starts with OneSegment. Tests that need another line replace input 1
        /// afterwards.
        /// </summary>
        private static ElevationProfileTool MakeTool(IRaster raster, string fileName)
        {
            ElevationProfileTool tool = new ElevationProfileTool();
            tool.Initialize();
            tool.InputParameters[0].Value = raster;
            tool.InputParameters[1].Value = MakeFeatureSet(OneSegment);
            tool.OutputParameters[0].Value = fileName;
            return tool;
        }

        [Fact]
        public void ToolboxRunWritesProfile()
        {
            string fileName = Path.GetRandomFileName();
            ElevationProfileTool tool = MakeTool(MakeRaster(), fileName);

            Assert.True(tool.Execute(null));

            string[] lines = File.ReadAllLines(fileName);
            // The file holds a header plus 100 samples along the 99-unit segment. The last sample,
            // at distance 99, reads column 99, whose value is 99.
            Assert.Equal(101, lines.Length);
            Assert.Equal("distance,elevation", lines[0]);
            Assert.Equal("0,0", lines[1]);
            Assert.Equal("99,99", lines[100]);

            // A locale that writes decimals with a comma must not split the fields.
            string step = (100 / 99.0).ToString(CultureInfo.InvariantCulture);
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE, 100 / 99 would print as "1,0101…" and add a third field. The check at
            // the end expects exactly two fields on every line.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            tool.InputParameters[1].Value = MakeFeatureSet(TwoSegments);
            Assert.True(tool.Execute(null));
            CultureInfo.CurrentCulture = culture;

            lines = File.ReadAllLines(fileName);
            // The file is deleted before the assertions, so it is removed even if one of them
            // fails.
            File.Delete(fileName);
            Assert.Equal(step + ",1", lines[2]);
            Assert.All(lines, line => Assert.Equal(2, line.Split(',').Length));
        }

        [Fact]
        public void EmptyRasterParameterFailsAndWritesNothing()
        {
            string fileName = Path.GetRandomFileName();

            // A null raster must make Execute return false without creating the output file.
            Assert.False(MakeTool(null, fileName).Execute(null));
            Assert.False(File.Exists(fileName));
        }

        [Fact]
        public void ProfileFollowsOnlyTheFirstLine()
        {
            // Each feature set holds both lines, only in opposite order. The row counts, 100
            // versus 199, show that only the first feature is profiled.
            DataTable oneSegment = ElevationProfileTool.CalculateElevationProfile(MakeFeatureSet(OneSegment, TwoSegments), MakeRaster());
            DataTable twoSegments = ElevationProfileTool.CalculateElevationProfile(MakeFeatureSet(TwoSegments, OneSegment), MakeRaster());

            Assert.Equal(100, oneSegment.Rows.Count);
            Assert.Equal(199, twoSegments.Rows.Count);
            // Row 99 is the corner at (100.5, 0.5): distance 100 (compared to 6 decimals),
            // elevation column 100 in south row 0. Row 198 is the end at (100.5, 100.5): distance
            // 200, elevation 100100.
            Assert.Equal(100, Convert.ToDouble(twoSegments.Rows[99][0]), 6);
            Assert.Equal(100, Convert.ToDouble(twoSegments.Rows[99][1]));
            Assert.Equal(200, Convert.ToDouble(twoSegments.Rows[198][0]), 6);
            Assert.Equal(100100, Convert.ToDouble(twoSegments.Rows[198][1]));
        }

        [Fact]
        public void DataTable2CSVJoinsBySeparator()
        {
            DataTable table = new DataTable();
            table.Columns.Add("name");
            table.Columns.Add("height");
            table.Rows.Add("Top", "2100");
            string fileName = Path.GetRandomFileName();

            // The separator joins both the column names of the header line and each row's values.
            ElevationProfileTool.DataTable2CSV(table, fileName, ";");

            string[] lines = File.ReadAllLines(fileName);
            File.Delete(fileName);
            Assert.Equal(new[] { "name;height", "Top;2100" }, lines);
        }
    }
}
