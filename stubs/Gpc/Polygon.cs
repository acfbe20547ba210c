// Stand-in for the GPC polygon clipper's .NET wrapper: a polygon is a list of contours, each an outline or a hole;
// Clip hands the union (the one operation the add-in asks for) on to the served package Clipper2 (even-odd filling, as GPC fills).
// In the global namespace: the add-in's files name these types without importing a namespace.
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

public enum GpcOperation { Union }

public struct Vertex
{
    public double X, Y;
    public Vertex(double x, double y) { X = x; Y = y; }
}

public class VertexList
{
    public int NofVertices;
    public Vertex[] Vertex;
    public VertexList(Vertex[] vertices) { Vertex = vertices; NofVertices = vertices.Length; }
}

public class Polygon
{
    public int NofContours;
    public bool[] ContourIsHole = new bool[0];
    public VertexList[] Contour = new VertexList[0];

    public void AddContour(VertexList contour, bool contourIsHole)
    {
        Contour = Contour.Concat(new[] { contour }).ToArray();
        ContourIsHole = ContourIsHole.Concat(new[] { contourIsHole }).ToArray();
        NofContours++;
    }

    /// <summary>This polygon united with another; each contour of the result says whether it is a hole.</summary>
    public Polygon Clip(GpcOperation operation, Polygon other)
    {
        var result = new Polygon();
        foreach (var path in Clipper.BooleanOp(ClipType.Union, Paths(this), Paths(other), FillRule.EvenOdd, 6))
            result.AddContour(new VertexList(path.Select(p => new Vertex(p.x, p.y)).ToArray()), Clipper.Area(path) < 0);
        return result;
    }

    static PathsD Paths(Polygon p)
    {
        var paths = new PathsD();
        for (int i = 0; i < p.NofContours; i++)
            paths.Add(new PathD(p.Contour[i].Vertex.Take(p.Contour[i].NofVertices).Select(v => new PointD(v.X, v.Y))));
        return paths;
    }
}
