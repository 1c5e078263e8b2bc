/*
 * Reads an ESRI ASCII grid and a polyline from the command line, runs ElevationProfileTool on
 * them, and exits with 0 if the tool reports success and 1 otherwise. Before running, it prints
 * the tool's category, name, description and the help text of each parameter. args[0] is the grid
 * file, args[1] the output CSV path, and each further argument is one X,Y vertex. All vertices
 * form a single feature.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MapWindow.Data;
using MapWindow.Geometries;
using MapWindow.Tools.Param;
using SkiingTools;

namespace ElevationProfile
{
    // Plays the MapWindow toolbox's part: ElevationProfile DEM_FILE OUTPUT_CSV X,Y X,Y [X,Y ...]
    public class Program
    {
        public static int Main(string[] args)
        {
            ElevationProfileTool tool = new ElevationProfileTool();
            tool.Initialize();
            Console.WriteLine(tool.Category + " / " + tool.Name);
            Console.WriteLine(tool.Description);
            foreach (Parameter param in tool.InputParameters)
            {
                Console.WriteLine("Input: " + param.Name + " - " + param.HelpText);
            }
            foreach (Parameter param in tool.OutputParameters)
            {
                Console.WriteLine("Output: " + param.Name + " - " + param.HelpText);
            }

            List<Coordinate> vertices = new List<Coordinate>();
            // Vertices start at index 2 because the first two arguments are file paths. An
            // argument without a comma throws IndexOutOfRangeException at xy[1].
            for (int i = 2; i < args.Length; i++)
            {
                string[] xy = args[i].Split(',');
                vertices.Add(new Coordinate(Parse(xy[0]), Parse(xy[1])));
            }
            FeatureSet lines = new FeatureSet();
            lines.Features.Add(new Feature(vertices));

            // The indices follow the slots used by the tests as well: input 0 takes the raster,
            // input 1 the line feature set, output 0 the CSV path.
            tool.InputParameters[0].Value = ReadAsciiGrid(args[0]);
            tool.InputParameters[1].Value = lines;
            tool.OutputParameters[0].Value = args[1];
            bool succeeded = tool.Execute(null);
            Console.WriteLine((succeeded ? "Succeeded: " : "Failed: ") + args[1]);
            return succeeded ? 0 : 1;
        }

        // ESRI ASCII grid: ncols, nrows, xllcorner, yllcorner, cellsize, NODATA_value, then the rows, the northern first.
        private static Raster ReadAsciiGrid(string fileName)
        {
            // A null separator splits on any whitespace, so header keys and values alternate.
            // words[1], [3], [5], [7], [9] and [11] are the six values in the order of the comment
            // above, and cell values start at words[12].
            string[] words = File.ReadAllText(fileName).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int columns = int.Parse(words[1]);
            // The array is sized [nrows, ncols], with nrows taken from words[3].
            double[,] values = new double[int.Parse(words[3]), columns];
            for (int i = 0; i < values.Length; i++)
            {
                // The flat index is folded row by row. With 4 columns, i = 9 lands in row 2,
                // column 1, so the northern row stays first, as Raster expects.
                values[i / columns, i % columns] = Parse(words[12 + i]);
            }
            return new Raster(values, Parse(words[5]), Parse(words[7]), Parse(words[9]), Parse(words[11]));
        }

        private static double Parse(string text)
        {
            // The invariant culture keeps "1.5" readable as a decimal whatever the current locale
            // is.
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
