// The start: does the engine's part for one frame of a camera with both effects, and prints what the
// stand-in renderer received from each.
using System;
using System.Reflection;
using BraroNia.Fair;
using UnityEngine;

var cameraObject = new GameObject("Main Camera");
cameraObject.AddComponent<Camera>();
var aberrations = cameraObject.AddComponent<ChromaticAberrations>();
aberrations.shader = Shader.Find("Hidden/ChromaticAberrations");
var toneMapping = cameraObject.AddComponent<ToneMapping>();

var source = new RenderTexture(1920, 1080);
var intermediate = new RenderTexture(1920, 1080);
var destination = new RenderTexture(1920, 1080);

Material material = Render(aberrations, source, intermediate);
Vector4 direction = material.GetVector("_Direction");
Console.WriteLine($"  _Intensity {material.GetFloat("_Intensity")}, _Amount {material.GetFloat("_Amount")}, " +
    $"_Samples {material.GetInt("_Samples")}, _Mode {material.GetInt("_Mode")}, _Direction ({direction.x}, {direction.y}), " +
    $"USE_TEXTURE {(material.IsKeywordEnabled("USE_TEXTURE") ? "on" : "off")}");

material = Render(toneMapping, intermediate, destination);
Console.WriteLine($"  _Exposure {material.GetFloat("_Exposure")}");

// The engine calls each effect's OnRenderImage in turn, whatever its access.
static Material Render(MonoBehaviour effect, RenderTexture src, RenderTexture dest)
{
    effect.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic)
        .Invoke(effect, new object[] { src, dest });
    var blit = Graphics.LastBlit;
    Console.WriteLine($"{effect.GetType().Name}: shader {blit.material.shader.name}, pass {blit.pass}");
    return blit.material;
}
