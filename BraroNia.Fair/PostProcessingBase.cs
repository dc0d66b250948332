/*
 * Base component for camera post-processing effects, required to sit on a Camera and run in edit
 * mode as well. It builds one material from the assigned shader on first use and caches the camera
 * lookup. FrustumCornersMatrix computes the four near-plane corners of the camera view and a ray
 * direction for each in world space. It packs these as matrix rows and uploads both matrices to
 * the material under the names in the two protected string fields. isResolutionDirty lets callers
 * detect a change of screen size between calls.
 */
using System;
using UnityEngine;

namespace BraroNia.Fair
{
    /// <summary>
    /// 所有后效脚本的基类，实现了以下功能：快捷矩阵函数
    /// </summary>
    [RequireComponent(typeof(Camera))][ExecuteInEditMode]
    public class PostProcessingBase : MonoBehaviour
    {
        /// <summary>
        /// Each value is the denominator of its fraction, so Quarter is 4 and Full is 1.
        /// </summary>
        public enum ResolutionScale
        {
            Eighth = 8,
            Quarter = 4,
            Half = 2,
            Full = 1,
        }

        public Shader shader;
        
        private Material material;
        private Camera _camera;
        
        protected string frustumDirectionName = "_FrustumDirection";
        protected string frustumOriginName = "_FrustumOrigin";
        protected Matrix4x4 frustumDirection;
        protected Matrix4x4 frustumOrigin;

        private Resolution lastResolution;
        
        protected bool IsShaderSupport => shader != null && shader.isSupported;
        
        protected Material GetMaterial
        {
            get
            {
                // Returns null while the shader is missing or unsupported; otherwise the same
                // material instance is returned on every later call.
                if (shader == null) return null;
                if (!shader.isSupported) return null;
                if (material == null) material = new Material(shader);

                return material;
            }
        }

        protected Camera GetCamera
        {
            get
            {
                if (_camera == null) _camera = GetComponent<Camera>();

                return _camera;
            }
        }

        protected bool IsSceneCamera()
        {
            // The editor scene view camera is recognised by its GameObject name alone.
            return gameObject.name == "SceneCamera";
        }

        /// <summary>
        /// 快速获取View方向向量：Frustum of World
        /// </summary>
        protected void FrustumCornersMatrix()
        {
            float fieldOfView = GetCamera.fieldOfView;
            float nearClipPlane = GetCamera.nearClipPlane;
            float aspectRatio = GetCamera.aspect;
            Vector3 offsetDir = GetCamera.transform.forward;
            Vector3 offsetPos = GetCamera.transform.position;
        
            // In orthographic mode the corners form the orthographic rectangle pushed forward to
            // the near plane. All four rays share the forward direction. For orthographicSize 5
            // and aspect 2, up has length 5 and right has length 10.
            if (GetCamera.orthographic)
            {
                float verticalSize = GetCamera.orthographicSize;
                float horizontalSize = GetCamera.aspect * GetCamera.orthographicSize;
                
                Vector3 up = GetCamera.transform.up * verticalSize;
                Vector3 right = GetCamera.transform.right * horizontalSize;
                
                var v0 = -up - right;
                var v1 = up - right;
                var v2 = up + right;
                var v3 = -up + right;
                
                frustumOrigin.SetRow(0, offsetPos + v0 + offsetDir * nearClipPlane);
                frustumOrigin.SetRow(1, offsetPos + v1 + offsetDir * nearClipPlane);
                frustumOrigin.SetRow(2, offsetPos + v2 + offsetDir * nearClipPlane);
                frustumOrigin.SetRow(3, offsetPos + v3 + offsetDir * nearClipPlane);
                
                frustumDirection.SetRow(0, offsetDir);
                frustumDirection.SetRow(1, offsetDir);
                frustumDirection.SetRow(2, offsetDir);
                frustumDirection.SetRow(3, offsetDir);
            }
            else
            {
                // For a field of view of 60 and near 0.3, halfHeight is tan(30°)·0.3 ≈ 0.173.
                float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * nearClipPlane;

                // this.transform is the camera's own transform, since the camera is fetched from
                // this same GameObject.
                var up = halfHeight * this.transform.up;
                var right = halfHeight * this.transform.right * aspectRatio;
                
                offsetDir = this.transform.forward * nearClipPlane;

                // The corner order matches the orthographic branch: bottom-left, top-left,
                // top-right, bottom-right. The shader reads the rows in this order.
                var v0 = offsetDir - right - up;
                var v1 = offsetDir - right + up;
                var v2 = offsetDir + right + up;
                var v3 = offsetDir + right - up;
            
                frustumOrigin.SetRow(0, offsetPos + v0);
                frustumOrigin.SetRow(1, offsetPos + v1);
                frustumOrigin.SetRow(2, offsetPos + v2);
                frustumOrigin.SetRow(3, offsetPos + v3);
                
                // Each direction runs from the camera position to its corner, so a point at
                // distance t along a ray is origin + t·direction.
                frustumDirection.SetRow(0, v0.normalized);
                frustumDirection.SetRow(1, v1.normalized);
                frustumDirection.SetRow(2, v2.normalized);
                frustumDirection.SetRow(3, v3.normalized);
            }
            
            for(int i = 0; i < 4; i++)
            {
                // Debug rays are drawn only for game cameras, not for scene view or preview
                // cameras.
                if(GetCamera.cameraType == CameraType.Game)
                {
                    Debug.DrawRay(frustumOrigin.GetRow(i), frustumDirection.GetRow(i), Color.cyan);
                }
            }
        
            // GetMaterial is null without a usable shader, so the shader must be set and supported
            // before this runs.
            GetMaterial.SetMatrix(frustumDirectionName, frustumDirection);
            GetMaterial.SetMatrix(frustumOriginName, frustumOrigin);
        }
        
        /// <summary>
        /// Reports a change if either width or height differs from lastResolution, then records res
        /// as lastResolution; the refresh rate is ignored.
        /// </summary>
        public bool isResolutionDirty(Resolution res)
        {
            bool dirty = false;
            dirty |= (lastResolution.width != res.width);
            dirty |= (lastResolution.height != res.height);
            // res is stored even when unchanged. The first call compares against a default
            // Resolution, which reports dirty for any nonzero size.
            lastResolution = res;
            return dirty;
        }
    }
}
