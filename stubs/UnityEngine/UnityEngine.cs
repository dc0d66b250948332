// Plain stand-in for the Unity engine, which cannot run here: only the members that the scripts, the
// example and the tests call. The renderer is not rebuilt; Graphics.Blit records the last blit instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    public class ExecuteInEditMode : Attribute { }
    public class DisallowMultipleComponent : Attribute { }
    public class ImageEffectAllowedInSceneView : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Object
    {
        public string name;

        /// <summary>
        /// Gives true for any non-null reference, unlike Unity, whose check also turns false once
        /// the object has been destroyed.
        /// </summary>
        public static implicit operator bool(Object exists) => exists != null;
    }

    public class GameObject : Object
    {
        public Transform transform = new Transform();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name) => this.name = name;

        /// <summary>
        /// Appends a fresh instance on each call and ignores RequireComponent and
        /// DisallowMultipleComponent, unlike Unity, which adds the required components and refuses
        /// a second instance of a class marked to disallow it.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Transform
    {
        public Vector3 position;
        /// <summary>
        /// forward, up and right are fixed fields that follow no rotation, unlike Unity, which
        /// derives them from the transform's rotation.
        /// </summary>
        public Vector3 forward = new Vector3(0, 0, 1);
        public Vector3 up = new Vector3(0, 1, 0);
        public Vector3 right = new Vector3(1, 0, 0);
    }

    public enum CameraType
    {
        Game = 1
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        /// <summary>
        /// Stays at 1 unless set, unlike Unity, which by default computes the aspect from the
        /// camera's viewport size.
        /// </summary>
        public float aspect = 1;
        public bool orthographic;
        public float orthographicSize = 5;
        public CameraType cameraType = CameraType.Game;
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 right => new Vector2(1, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3 normalized
        {
            get
            {
                float length = (float)Math.Sqrt(x * x + y * y + z * z);
                return length > 0 ? this * (1 / length) : this;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static implicit operator Vector4(Vector2 v) => new Vector4(v.x, v.y, 0, 0);
        public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
        public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
    }

    public struct Matrix4x4
    {
        private Rows rows;

        public Vector4 GetRow(int index) => rows[index];
        public void SetRow(int index, Vector4 row) => rows[index] = row;

        [InlineArray(4)]
        private struct Rows
        {
            private Vector4 row;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)Math.PI / 180;

        public static float Tan(float f) => (float)Math.Tan(f);
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color cyan => new Color { g = 1, b = 1, a = 1 };
    }

    public static class Debug
    {
        // Editor drawing: nothing to draw on here.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>
        /// Always true, unlike Unity, where the answer depends on the graphics hardware that runs
        /// the shader.
        /// </summary>
        public bool isSupported => true;

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count;
                return id;
            }
        }

        // A .shader file in the program's output folder whose text declares Shader "name", else null.
        public static Shader Find(string name)
        {
            var declaration = new Regex("^\\s*Shader\\s+\"" + Regex.Escape(name) + "\"", RegexOptions.Multiline);
            bool found = Directory.EnumerateFiles(AppContext.BaseDirectory, "*.shader", SearchOption.AllDirectories)
                .Any(path => declaration.IsMatch(File.ReadAllText(path)));
            return found ? new Shader { name = name } : null;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> properties = new Dictionary<int, object>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        public Shader shader { get; }

        public Material(Shader shader) => this.shader = shader;

        public void SetFloat(int nameID, float value) => properties[nameID] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        // As in Unity, integers are kept as floats.
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);
        public void SetVector(int nameID, Vector4 value) => properties[nameID] = value;
        public void SetTexture(int nameID, Texture value) => properties[nameID] = value;
        public void SetMatrix(string name, Matrix4x4 value) => properties[Shader.PropertyToID(name)] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);

        public float GetFloat(string name) => Get<float>(name);
        public int GetInt(string name) => (int)GetFloat(name);
        public Vector4 GetVector(string name) => Get<Vector4>(name);
        public Texture GetTexture(string name) => Get<Texture>(name);
        public Matrix4x4 GetMatrix(string name) => Get<Matrix4x4>(name);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        private T Get<T>(string name) =>
            properties.TryGetValue(Shader.PropertyToID(name), out object value) ? (T)value : default;
    }

    public class Texture : Object
    {
        public int width;
        public int height;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height) : base(width, height) { }
    }

    public static class Graphics
    {
        // The renderer is not rebuilt: the last blit is kept for a caller to read; pass -1 is all passes.
        public static (Texture source, RenderTexture destination, Material material, int pass) LastBlit { get; private set; }

        public static void Blit(Texture source, RenderTexture dest, Material mat = null, int pass = -1) =>
            LastBlit = (source, dest, mat, pass);
    }
}
