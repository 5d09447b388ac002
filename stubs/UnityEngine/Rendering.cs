// Stand-in for the engine's rendering, not rebuilt: a camera fills its target with its background
// colour, textures hold plain pixels, and EncodeToPNG writes them as a real PNG. Meshes, lights,
// particles and colliders are only there to be referenced.
using System;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24,
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        internal readonly Color[] pixels;
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            pixels = new Color[width * height];
        }

        public static RenderTexture active;
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        // Reads from RenderTexture.active, else from the screen.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active ?? Screen.Pixels;
            for (int y = 0; y < (int)source.height; y++)
            {
                Array.Copy(from.pixels, ((int)source.y + y) * from.width + (int)source.x, pixels, (destY + y) * width + destX, (int)source.width);
            }
        }

        // Uploads the pixels to the GPU in the engine; there is none here.
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            byte[] rgb = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Row 0 of a texture is its bottom, the first row of a PNG its top.
                    Color pixel = pixels[(height - 1 - y) * width + x];
                    int at = (y * width + x) * 3;
                    rgb[at] = (byte)(Math.Clamp(pixel.r, 0f, 1f) * 255);
                    rgb[at + 1] = (byte)(Math.Clamp(pixel.g, 0f, 1f) * 255);
                    rgb[at + 2] = (byte)(Math.Clamp(pixel.b, 0f, 1f) * 255);
                }
            }
            using var png = new MemoryStream();
            new ImageWriter().WritePng(rgb, width, height, ColorComponents.RedGreenBlue, png);
            return png.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source) : this(source.shader)
        {
        }
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;

        // As in the engine, the first use gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public RenderTexture targetTexture;

        // The enabled camera of an active object tagged MainCamera.
        public static Camera main => EngineLoop.objects.Select(o => o.tag == "MainCamera" && o.activeInHierarchy ? o.GetComponent<Camera>() : null).FirstOrDefault(camera => camera && camera.enabled);

        // Fills the target, or the screen when there is none, with the background colour.
        public void Render() => Array.Fill((targetTexture ?? Screen.Pixels).pixels, backgroundColor);
    }

    public class Light : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
    }

    public class Collider : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}
