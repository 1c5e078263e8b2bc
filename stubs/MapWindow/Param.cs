// Stands in for MapWindow 6's tool parameters (MapWindow.Tools.Param), which no package registry serves.
namespace MapWindow.Tools.Param
{
    public class Parameter
    {
        public Parameter(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string HelpText { get; set; }

        public object Value { get; set; }
    }

    public class RasterParam : Parameter
    {
        public RasterParam(string name) : base(name)
        {
        }
    }

    public class LineFeatureSetParam : Parameter
    {
        public LineFeatureSetParam(string name) : base(name)
        {
        }
    }

    public class FileParam : Parameter
    {
        public FileParam(string name) : base(name)
        {
        }
    }
}
