/*
 * Tests that the tone mapping and chromatic aberration effects, when their OnRenderImage is
 * invoked as the engine would invoke it, hand Graphics.Blit the expected shader, pass and material
 * values. Each test adds its effect to a camera object, then reads back the blit the stub
 * recorded, so the assertions see only the most recent Render call.
 */
using System.Reflection;
using BraroNia.Fair;
using UnityEngine;
using Xunit;

// Graphics.LastBlit is static: the tests that blit stay in this one class, which xunit runs in turn.
public class EffectTests
{
    /// <summary>
    /// xunit builds a new instance of the class for each test, so every test starts with its own
    /// camera object and textures.
    /// </summary>
    private readonly GameObject cameraObject = new GameObject("Main Camera");
    private readonly RenderTexture source = new RenderTexture(64, 32);
    private readonly RenderTexture destination = new RenderTexture(64, 32);

    public EffectTests() => cameraObject.AddComponent<Camera>();

    // As the engine does: OnRenderImage is found and called whatever its access.
    private (Texture source, RenderTexture destination, Material material, int pass) Render(MonoBehaviour effect)
    {
        effect.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(effect, new object[] { source, destination });
        return Graphics.LastBlit;
    }

    [Fact]
    public void ToneMappingBlitsWithItsShaderExposureAndTheFunctionsPass()
    {
        var toneMapping = cameraObject.AddComponent<ToneMapping>();
        toneMapping.mappingFunction = ToneMapping.MappingFunction.Hable;
        toneMapping.exposure = 2.5f;

        var blit = Render(toneMapping);

        Assert.Equal("Hidden/ToneMapping", blit.material.shader.name);
        Assert.Equal(2.5f, blit.material.GetFloat("_Exposure"));
        Assert.Equal(2, blit.pass);
    }

    [Fact]
    public void ChromaticAberrationsWithTextureFilterSetsValuesLutAndKeyword()
    {
        var aberrations = cameraObject.AddComponent<ChromaticAberrations>();
        aberrations.shader = Shader.Find("Hidden/ChromaticAberrations");
        aberrations.filterType = ChromaticAberrations.FilterType.Texture;
        aberrations.spectralLut = new Texture2D(3, 1);
        aberrations.intensity = 0.5f;
        aberrations.amount = 0.2f;
        aberrations.samples = 8;
        aberrations.mode = ChromaticAberrations.Mode.Center;
        aberrations.direction = new Vector2(0, 1);

        Material material = Render(aberrations).material;

        Assert.Equal(0.5f, material.GetFloat("_Intensity"));
        Assert.Equal(0.2f, material.GetFloat("_Amount"));
        Assert.Equal(8, material.GetInt("_Samples"));
        // Mode.Center is expected to reach the shader as the integer 1.
        Assert.Equal(1, material.GetInt("_Mode"));
        Assert.Equal(1f, material.GetVector("_Direction").y);
        Assert.Same(aberrations.spectralLut, material.GetTexture("_SpectralLut"));
        Assert.True(material.IsKeywordEnabled("USE_TEXTURE"));

        // Rendering again after the switch checks that the effect clears the keyword as well as
        // setting it.
        aberrations.filterType = ChromaticAberrations.FilterType.Equation;
        Assert.False(Render(aberrations).material.IsKeywordEnabled("USE_TEXTURE"));
    }

    [Fact]
    public void ChromaticAberrationsWithoutShaderCopiesTheFrameThrough()
    {
        // No shader is assigned here, so the blit is expected to carry no material and to pass the
        // same source and destination through, a plain copy.
        var blit = Render(cameraObject.AddComponent<ChromaticAberrations>());

        Assert.Null(blit.material);
        Assert.Same(source, blit.source);
        Assert.Same(destination, blit.destination);
    }
}
