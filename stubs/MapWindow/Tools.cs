// Stands in for MapWindow 6's toolbox contract (MapWindow.Tools), which no package registry serves.
using System;
using System.Drawing;
using MapWindow.Tools.Param;

namespace MapWindow.Tools
{
    public interface ITool
    {
        string Name { get; }
        string Category { get; }
        string Description { get; }
        string ToolTip { get; }
        string HelpText { get; }
        string HelpURL { get; }
        Bitmap HelpImage { get; }
        Bitmap Icon { get; }
        Bitmap IconSmall { get; }
        string Author { get; }
        Version Version { get; }
        string UniqueName { get; }
        string WorkingPath { set; }
        Parameter[] InputParameters { get; }
        Parameter[] OutputParameters { get; }
        void Initialize();
        void ParameterChanged(Parameter sender);
        bool Execute(ICancelProgressHandler cancelProgressHandler);
    }

    /// <summary>
    /// Empty here, whereas MapWindow's handler reports progress and cancellation.
    /// </summary>
    public interface ICancelProgressHandler
    {
    }
}
