/*
 * Steps three behaviours frame by frame in the test engine and checks their timing and motion
 * against the stub's fixed 0.02 s step.
 */
using PSXShaderKit;
using UnityEngine;
using Xunit;

public class CoreTests : EngineTest
{
    [Fact]
    public void DestroyMeRemovesItsObjectAfterDeathtimer()
    {
        var go = Make("Shell");
        Add<destroyMe>(go, ("deathtimer", 1f));
        go.SetActive(true);

        // 0.96 s stays under the 1 s deathtimer. The further 0.06 s passes it, and after that the
        // destroyed object compares equal to null.
        Seconds(0.96f);
        Assert.True(go != null);
        Seconds(0.06f);
        Assert.True(go == null);
    }

    [Fact]
    public void SpookyOrbFloatsBetweenItsHeightsAndTurns()
    {
        var go = Make("Orb");
        Add<SpookyOrbFloat>(go, ("MinHeight", 1f), ("MaxHeight", 3f), ("RotationSpeed", 90f));
        go.SetActive(true);

        float low = float.MaxValue, high = float.MinValue;
        for (int i = 0; i < 500; i++)
        {
            float lastUpdate = Time.time;
            Engine.Step();
            float y = go.transform.position.y;
            // Height is MinHeight plus sin(0.65 t) + 1, taken at Time.time before the step, so it
            // spans 1 to 3. Over 500 steps t reaches 10 s, which is 6.5 radians and more than a
            // full cycle, so both extremes are reached.
            Assert.Equal(1 + (Mathf.Sin(lastUpdate * 0.65f) + 1), y, 3);
            low = System.Math.Min(low, y);
            high = System.Math.Max(high, y);
        }
        Assert.InRange(low, 1f, 1.01f);
        Assert.InRange(high, 2.99f, 3f);
        // 500 × 0.02 s × 90°/s = 900°, which wraps to 180.
        Assert.Equal(500 * 0.02f * 90 % 360, go.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void CameraMovesAlongFlattenedAxes()
    {
        var go = Make("Camera");
        Add<PSXExample_CameraMovement>(go, ("speed", 2f));
        go.transform.rotation = Quaternion.Euler(30, 90, 0);
        go.SetActive(true);

        Engine.SetAxis("Vertical", 1);
        Seconds(1);
        // Pitch 30 and yaw 90 aim forward along +x, tilted down. The move drops the y part without
        // renormalising, so 1 s at speed 2 covers 2 cos 30° ≈ 1.73. Right is -z, so horizontal
        // input later moves the full 2.
        Assert.Equal(2 * Mathf.Cos(30 * Mathf.Deg2Rad), go.transform.position.x, 3);
        Assert.Equal(0, go.transform.position.y, 5);
        Assert.Equal(0, go.transform.position.z, 3);

        Engine.SetAxis("Vertical", 0);
        Engine.SetAxis("Horizontal", 1);
        Seconds(1);
        Assert.Equal(-2, go.transform.position.z, 3);
        Assert.Equal(0, go.transform.position.y, 5);
    }
}
