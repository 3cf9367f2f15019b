using System.Linq;
using UnityEngine;
using Xunit;

public class LineTrailTests : EngineTest
{
    /// <summary>
    /// Moves a trail with the given points a little every frame, or swings it about its first point;
    /// returns its mesh after each frame's count of vertices.
    /// </summary>
    private static (Mesh mesh, int[] counts) Run(Vector3[] points, int maxSections, int frames, bool swing = false)
    {
        var go = Make("Blade");
        Add<LineTrail>(go, ("_vertices", points), ("_maxSections", maxSections));
        go.SetActive(true);
        var mesh = go.GetComponent<MeshFilter>().sharedMesh;
        var counts = new int[frames];
        for (int i = 0; i < frames; i++)
        {
            if (swing) go.transform.Rotate(new Vector3(0, 0, 5));
            else go.transform.position += new Vector3(0.05f, 0, 0);
            Engine.Step();
            counts[i] = mesh.vertices.Length;
        }
        return (mesh, counts);
    }

    /// <summary>Triangles of three distinct vertices in range, and a UV in 0–1 for each vertex.</summary>
    private static void AssertValid(Mesh mesh)
    {
        var t = mesh.triangles;
        Assert.Equal(0, t.Length % 3);
        Assert.True(t.Length > 0);
        Assert.All(t, i => Assert.InRange(i, 0, mesh.vertices.Length - 1));
        for (int k = 0; k < t.Length; k += 3) Assert.True(t[k] != t[k + 1] && t[k + 1] != t[k + 2] && t[k] != t[k + 2]);
        Assert.Equal(mesh.vertices.Length, mesh.uv.Length);
        Assert.All(mesh.uv, uv => Assert.True(uv.x >= 0 && uv.x <= 1 && uv.y >= 0 && uv.y <= 1));
    }

    [Fact]
    public void TrailAddsValidSectionsUpToItsCap()
    {
        var points = new[] { Vector3.zero, Vector3.up * 0.5f, Vector3.up };
        var (mesh, counts) = Run(points, 100, 30);
        Assert.True(counts[29] > counts[0] && counts[0] >= 6);
        AssertValid(mesh);

        Engine.Reset();
        var (capped, cappedCounts) = Run(points, 3, 30);
        Assert.True(cappedCounts[29] < counts[29]);
        Assert.All(cappedCounts, c => Assert.True(c <= 3 * points.Length + points.Length));
        AssertValid(capped);

        // Two vertices a point.
        Engine.Reset();
        AssertValid(Run(points, 2, 5).mesh);

        // Swung about its first point, which gets its sections from its neighbour, past the cap too.
        Engine.Reset();
        AssertValid(Run(points, 100, 30, true).mesh);
        Engine.Reset();
        var (swungCapped, swungCounts) = Run(points, 4, 30, true);
        Assert.All(swungCounts, c => Assert.True(c <= 4 * points.Length + points.Length));
        AssertValid(swungCapped);

        Engine.Reset();
        var (single, _) = Run(new[] { Vector3.zero }, 10, 10);
        Assert.Empty(single.vertices);
        Assert.Empty(single.triangles);
    }
}
