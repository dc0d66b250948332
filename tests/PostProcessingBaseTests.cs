/*
 * Tests the resolution change check and the frustum corner matrices of the post-processing base
 * class, through a small subclass that exposes the corner step and the material it fills.
 */
using BraroNia.Fair;
using UnityEngine;
using Xunit;

public class FrustumEffect : PostProcessingBase
{
    public Material Frustum() { FrustumCornersMatrix(); return GetMaterial; }
}

public class PostProcessingBaseTests
{
    private readonly Camera camera;
    private readonly FrustumEffect effect;

    public PostProcessingBaseTests()
    {
        var cameraObject = new GameObject("Camera");
        camera = cameraObject.AddComponent<Camera>();
        effect = cameraObject.AddComponent<FrustumEffect>();
        effect.shader = Shader.Find("Hidden/ToneMapping");
    }

    private bool Dirty(int width, int height) => effect.isResolutionDirty(new Resolution { width = width, height = height });

    [Fact]
    public void ResolutionIsDirtyOnceForEachNewWidthOrHeight()
    {
        // The first call sees a new size, and repeating it reports no change; a change of width
        // alone or of height alone each counts once.
        Assert.Equal(new[] { true, false, true, true },
            new[] { Dirty(1920, 1080), Dirty(1920, 1080), Dirty(1280, 1080), Dirty(1280, 720) });
    }

    // Rows bottom-left, top-left, top-right, bottom-right, on the near plane at z 0.3.
    [Theory]
    [InlineData(false, 16f / 9, 0.308f, 0.173f)]
    [InlineData(true, 2f, 10f, 5f)]
    public void FrustumCornersLieOnTheNearPlane(bool orthographic, float aspect, float halfWidth, float halfHeight)
    {
        camera.orthographic = orthographic;
        camera.aspect = aspect;
        Material material = effect.Frustum();
        float[] xSigns = { -1, -1, 1, 1 }, ySigns = { -1, 1, 1, -1 };
        for (int i = 0; i < 4; i++)
        {
            Vector3 origin = material.GetMatrix("_FrustumOrigin").GetRow(i);
            AssertNear(new Vector3(xSigns[i] * halfWidth, ySigns[i] * halfHeight, 0.3f), origin);
            AssertNear(orthographic ? new Vector3(0, 0, 1) : origin.normalized, material.GetMatrix("_FrustumDirection").GetRow(i));
        }
    }

    /// <summary>
    /// The tolerance of 1e-3 matches the expected values above, which are rounded to three
    /// decimals.
    /// </summary>
    private static void AssertNear(Vector3 expected, Vector3 actual) => Assert.Equal(
        new[] { expected.x, expected.y, expected.z }, new[] { actual.x, actual.y, actual.z }, (a, b) => System.Math.Abs(a - b) < 1e-3);
}
