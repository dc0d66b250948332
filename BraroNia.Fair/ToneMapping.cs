/*
 * Applies a full-screen post-processing pass to each rendered camera frame. OnRenderImage gets a
 * material that is built from a shader found by name and then cached, sets its exposure, and blits
 * the frame through the pass selected by mappingFunction. If the shader is missing or unsupported,
 * the frame is copied unchanged.
 */
using UnityEngine;

namespace BraroNia.Fair
{
    [AddComponentMenu("Post Processing/Tone Mapping")]
    [ImageEffectAllowedInSceneView]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class ToneMapping : MonoBehaviour
    {
        /// <summary>
        /// Order matters: each value's position is cast to the shader pass index, so FilmACES
        /// selects pass 0 and Photographic selects pass 6.
        /// </summary>
        public enum MappingFunction
        {
            FilmACES,
            linear,
            Hable,
            filmic,
            Reinhard,
            Luma,
            Photographic
        }

        private Shader shader;

        private Material material;

        public MappingFunction mappingFunction = MappingFunction.Photographic;

        public float exposure = 1f;

        protected Material GetMaterial
        {
            get
            {
                if (shader == null)
                {
                    shader = Shader.Find("Hidden/ToneMapping");
                }

                // The lookup is retried on every call while the shader stays null.
                if (shader == null || !shader.isSupported)
                {
                    return null;
                }

                if (material == null)
                {
                    material = new Material(shader);
                }

                return material;
            }
        }

        private void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            Material mat = GetMaterial;
            if (mat == null)
            {
                // A plain copy still fills dest, so the frame is passed through untouched instead
                // of being dropped.
                Graphics.Blit(src, dest);
                return;
            }

            mat.SetFloat("_Exposure", exposure);
            Graphics.Blit(src, dest, mat, (int)mappingFunction);
        }
    }
}
