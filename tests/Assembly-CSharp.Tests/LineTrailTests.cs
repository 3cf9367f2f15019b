using System.Linq;
using UnityEngine;
using Xunit;

public class LineTrailTests : EngineTest
{
    /// <summary>Moves a trail with the given points a little every frame; returns its mesh after each frame's count of vertices.</summary>
    private static (Mesh mesh, int[] counts) Run(Vector3[] points, int maxSections, int frames)
    {
        var go = Make("Blade");
        Add<LineTrail>(go, ("_vertices", points), ("_maxSections", maxSections));
        go.SetActive(true);
        var mesh = go.GetComponent<MeshFilter>().sharedMesh;
        var counts = new int[frames];
        for (int i = 0; i < frames; i++)
        {
            go.transform.position += new Vector3(0.05f, 0, 0);
            Engine.Step();
            counts[i] = mesh.vertices.Length;
        }
        return (mesh, counts);
    }

    [Fact]
    public void TrailAddsValidSectionsUpToItsCap()
    {
        var points = new[] { Vector3.zero, Vector3.up * 0.5f, Vector3.up };
        var (mesh, counts) = Run(points, 100, 30);
        Assert.True(counts[29] > counts[0] && counts[0] >= 6);
        Assert.Equal(0, mesh.triangles.Length % 3);
        Assert.True(mesh.triangles.Length > 0);
        Assert.All(mesh.triangles, t => Assert.InRange(t, 0, mesh.vertices.Length - 1));
        Assert.Equal(mesh.vertices.Length, mesh.uv.Length);
        Assert.All(mesh.uv, uv => Assert.True(uv.x >= 0 && uv.x <= 1 && uv.y >= 0 && uv.y <= 1));

        Engine.Reset();
        var (capped, cappedCounts) = Run(points, 3, 30);
        Assert.True(cappedCounts[29] < counts[29]);
        Assert.All(cappedCounts, c => Assert.True(c <= 3 * points.Length + points.Length));
        Assert.All(capped.triangles, t => Assert.InRange(t, 0, capped.vertices.Length - 1));

        Engine.Reset();
        var (single, _) = Run(new[] { Vector3.zero }, 10, 10);
        Assert.Empty(single.vertices);
        Assert.Empty(single.triangles);
    }
}
