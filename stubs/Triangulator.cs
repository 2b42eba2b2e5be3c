// Stand-in for the Unity community Triangulator script (not to be had here): triangulates a simple polygon
// and gives triangle indices into its points, handing on to NetTopologySuite's PolygonTriangulator.
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate.Polygon;
using UnityEngine;

public class Triangulator
{
    readonly Vector2[] points;

    public Triangulator(Vector2[] points)
    {
        this.points = points;
    }

    public int[] Triangulate()
    {
        if (points.Length < 3) return new int[0];
        List<Coordinate> ring = points.Select(p => new Coordinate(p.x, p.y)).ToList();
        ring.Add(ring[0]);
        Polygon polygon = new GeometryFactory().CreatePolygon(ring.ToArray());
        Geometry triangles = PolygonTriangulator.Triangulate(polygon);
        List<int> indices = new List<int>();
        for (int t = 0; t < triangles.NumGeometries; t++)
        {
            Coordinate[] corners = triangles.GetGeometryN(t).Coordinates;
            for (int k = 0; k < 3; k++) indices.Add(IndexOf(corners[k]));
        }
        return indices.ToArray();
    }

    int IndexOf(Coordinate c)
    {
        int best = 0;
        double bestDist = double.MaxValue;
        for (int i = 0; i < points.Length; i++)
        {
            double d = Math.Abs(points[i].x - c.X) + Math.Abs(points[i].y - c.Y);
            if (d < bestDist) { bestDist = d; best = i; }
        }
        return best;
    }
}
