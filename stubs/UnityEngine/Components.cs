// Stand-in for Unity's record-keeping components and assets: Camera, Animator, AudioSource, ParticleSystem,
// meshes, renderers, materials, textures, TextMesh. Nothing is drawn or heard; values are kept and
// what plays is printed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>The first active enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }
        float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; } }

        // camera space: x right, y up, z forward (the view direction), as Unity's transform sees it
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            Rect p = pixelRect;
            float hx, hy;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else { hy = v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); hx = hy * aspect; }
            if (hx == 0 || hy == 0) return new Vector3(p.x, p.y, v.z);
            return new Vector3(p.x + (v.x / hx + 1) * 0.5f * p.width, p.y + (v.y / hy + 1) * 0.5f * p.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Rect p = pixelRect;
            float nx = (screen.x - p.x) / p.width * 2 - 1, ny = (screen.y - p.y) / p.height * 2 - 1;
            float hy = orthographic ? orthographicSize : screen.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 v = new Vector3(nx * hy * aspect, ny * hy, screen.z);
            return transform.position + transform.rotation * v;
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            if (orthographic)
                return new Ray(ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane)), transform.forward);
            Vector3 far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, 1f));
            // Perspective rays start at the camera's position here, while Unity's start on the
            // near clip plane.
            return new Ray(transform.position, far - transform.position);
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float volume = 1f, pitch = 1f;
        public int timeSamples;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; if (isPlaying) print("plays " + clip.name); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip shot) { if (shot != null) print("plays " + shot.name); }
        void print(string what) { Engine.Notice("Audio " + name + (mute ? " (muted)" : "") + ": " + what); }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity, axisOfRotation;
            public float rotation, lifetime, startLifetime;
        }

        public int maxParticles = 100;
        public float emissionRate = 10f, startSize = 1f;
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        // Nothing is emitted: the live particles are those last given to SetParticles.
        Particle[] live = new Particle[0];
        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(live.Length, particles.Length);
            System.Array.Copy(live, particles, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            live = new Particle[size];
            System.Array.Copy(particles, live, size);
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Color[] colors = new Color[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        /// <summary>
        /// mesh and sharedMesh are one object here, whereas in Unity reading mesh gives this filter
        /// its own copy of the shared mesh, so edits through it reach no other object.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class Texture : Object { }

    public enum TextureFormat { RGB24, ARGB32 }

    public class Texture2D : Texture
    {
        public int width, height;
        /// <summary>
        /// The format and mipmap arguments are ignored here, unlike Unity, and EncodeToPNG always
        /// writes 8-bit greyscale.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
        /// <summary>
        /// Copies nothing, unlike Unity, which reads these screen pixels into the texture, so
        /// EncodeToPNG stays blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>A blank PNG of the texture's size (white, 8-bit grey).</summary>
        public byte[] EncodeToPNG()
        {
            System.IO.MemoryStream png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            System.IO.MemoryStream ihdr = new System.IO.MemoryStream();
            ihdr.Write(be(width)); ihdr.Write(be(height)); ihdr.Write(new byte[] { 8, 0, 0, 0, 0 });
            chunk(png, "IHDR", ihdr.ToArray());
            System.IO.MemoryStream raw = new System.IO.MemoryStream();
            for (int y = 0; y < height; y++) { raw.WriteByte(0); for (int x = 0; x < width; x++) raw.WriteByte(255); }
            System.IO.MemoryStream z = new System.IO.MemoryStream();
            using (System.IO.Compression.ZLibStream zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true))
                raw.WriteTo(zs);
            chunk(png, "IDAT", z.ToArray());
            chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static byte[] be(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static void chunk(System.IO.Stream s, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(be(data.Length));
            s.Write(t); s.Write(data);
            uint crc = 0xffffffff;
            foreach (byte[] part in new[] { t, data })
                foreach (byte b in part)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
                }
            s.Write(be((int)~crc));
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }
}
