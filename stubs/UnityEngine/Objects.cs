// Stand-in of the Unity engine: scene objects and components. No renderer and no physics: they
// hold the values the scripts set and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Player.scene.Add(this);
        }

        /// <summary>
        /// Awake runs here, as in Unity.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Player.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Looks on this object first, then up its parents.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        /// <summary>
        /// Plain stored values: giving a Transform a parent does not move, turn or scale it with
        /// that parent. In Unity, position is in world space and is worked out through the parent
        /// chain.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;

        public Quaternion localRotation { get => rotation; set => rotation = value; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class ConfigurableJoint : Component
    {
        public Quaternion targetRotation;
    }

    /// <summary>
    /// Looks straight down from its position: world x is viewport x, world z is viewport y, with a
    /// 60 degree vertical view.
    /// </summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor;

        /// <summary>
        /// This stub takes the first enabled camera in the scene, whatever its tag. Unity's
        /// Camera.main returns only an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Player.scene.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float depth = transform.position.y - position.y;
            float height = 2 * depth * (float)Math.Tan(Math.PI / 6);
            float width = height * Screen.width / Screen.height;
            return new Vector3(0.5f + (position.x - transform.position.x) / width, 0.5f + (position.z - transform.position.z) / height, depth);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetColor(string name, Color value) { properties[name] = value; }
    }

    public class Canvas : Behaviour
    {
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D
    {
        private readonly int width, height;
        private readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// With no renderer the screen is empty: every pixel read is the main camera's background.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
                for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
                    pixels[y * width + x] = Camera.main.backgroundColor;
        }

        /// <summary>
        /// Does nothing here, while Unity's Apply uploads the changed pixels to the graphics card;
        /// EncodeToPNG in this stub reads the pixel array directly.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            byte[] rgb = new byte[width * height * 3];
            for (int i = 0; i < pixels.Length; i++)
            {
                rgb[3 * i] = (byte)Mathf.RoundToInt(Mathf.Clamp(pixels[i].r, 0, 1) * 255);
                rgb[3 * i + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp(pixels[i].g, 0, 1) * 255);
                rgb[3 * i + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp(pixels[i].b, 0, 1) * 255);
            }
            MemoryStream stream = new MemoryStream();
            new ImageWriter().WritePng(rgb, width, height, ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }
    }
}

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
