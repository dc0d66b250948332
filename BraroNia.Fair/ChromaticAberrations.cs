/*
 * Applies a chromatic aberration effect as a camera post-processing step whenever the base class
 * supplies a material. On each rendered frame it copies the inspector fields into shader
 * properties, switches the USE_TEXTURE keyword to match filterType, and blits the source through
 * the material. Without a material the frame is copied unchanged.
 */
using UnityEngine;
namespace BraroNia.Fair
{
    [AddComponentMenu("Post Processing/Chromatic Aberrations")]
    [RequireComponent(typeof (Camera))]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class ChromaticAberrations : PostProcessingBase
    {
        public enum FilterType
        {
            Texture,
            Equation
        }
        
        public enum Mode
        {
            Direction,
            Center,
            Photology
        }

        /// <summary>
        /// Property IDs are hashed once per type, so the per-frame Set calls avoid string lookups.
        /// </summary>
        private static readonly int Intensity = Shader.PropertyToID("_Intensity");
        private static readonly int Amount = Shader.PropertyToID("_Amount");
        private static readonly int Samples = Shader.PropertyToID("_Samples");
        private static readonly int SpectralLut = Shader.PropertyToID("_SpectralLut");
        private static readonly int ModeId = Shader.PropertyToID("_Mode");
        private static readonly int Direction = Shader.PropertyToID("_Direction");
        
        public FilterType filterType = FilterType.Equation;
        
        [Range(0, 1f)]
        public float intensity = 1;
        [Range(0, 1f)]
        public float amount = 0.05f;
        [Range(3, 64f)]
        public int samples = 3;
        public Mode mode = Mode.Photology;
        public Vector2 direction = Vector2.right;
        public Texture2D spectralLut;

        
        
        void OnRenderImage(RenderTexture source, RenderTexture dest)
        {
            if (GetMaterial)
            {
                GetMaterial.SetFloat(Intensity, intensity);
                GetMaterial.SetFloat(Amount, amount);
                GetMaterial.SetInt(Samples, samples);
                // The shader receives the enum's integer (Direction 0, Center 1, Photology 2), so
                // reordering Mode changes what the shader does.
                GetMaterial.SetInt(ModeId, (int) mode);
                GetMaterial.SetVector(Direction, direction);
                // Only Texture mode binds spectralLut; Equation mode just disables the keyword.
                if (filterType == FilterType.Texture)
                {
                    GetMaterial.SetTexture(SpectralLut, spectralLut);
                    GetMaterial.EnableKeyword("USE_TEXTURE");
                }
                else
                {
                    GetMaterial.DisableKeyword("USE_TEXTURE");
                }
                
                Graphics.Blit(source, dest, GetMaterial);
            }
            else
            {
                // A plain copy still fills dest, so the frame is displayed even without the
                // effect.
                Graphics.Blit(source, dest);    
            }
        }
    }
}
