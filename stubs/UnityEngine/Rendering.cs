// Stand-in for Unity's rendering side (Camera, Canvas, Renderer, Material, Shader, textures, Sprite, Mesh, Gizmos,
// Graphics, Screen, ScreenCapture, ParticleSystem): plain state, nothing is drawn.
using System;
using System.IO;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public enum Space { World, Self }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first enabled camera, or null.
        public static Camera main
        {
            // Unlike Unity, no MainCamera tag is needed: any enabled camera that is found
            // qualifies.
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled) return camera;
                return null;
            }
        }

        static float Aspect => (float)Screen.width / Screen.height;
        float TanHalfFov => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (2f * pos.x / Screen.width - 1f) * TanHalfFov * Aspect;
            float y = (2f * pos.y / Screen.height - 1f) * TanHalfFov;
            return new Ray(transform.position, transform.TransformDirection(new Vector3(x, y, 1f)));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            return new Vector3(local.x / (local.z * TanHalfFov * Aspect) * 0.5f + 0.5f, local.y / (local.z * TanHalfFov) * 0.5f + 0.5f, local.z);
        }
    }

    public class Canvas : Behaviour { }

    public class Shader : Object
    {
        /// <summary>
        /// Always a new Shader here; Unity gives null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name) => Animator.StringToHash(name);
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { }

        public void SetFloat(int nameID, float value) { }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];

        /// <summary>
        /// Gives the shared instance; Unity's getter hands back a per-renderer copy.
        /// </summary>
        public Material material => m_Materials.Length > 0 ? m_Materials[0] : null;
        public Material[] materials => (Material[])m_Materials.Clone();
        public Material[] sharedMaterials { set => m_Materials = (Material[])value.Clone(); }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
    }

    public class Mesh : Object { }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture { }

    public class RenderTexture : Texture
    {
        public RenderTextureFormat format;

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) =>
            new RenderTexture { width = width, height = height, format = format };

        public static void ReleaseTemporary(RenderTexture temp) { }

        public void DiscardContents() { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class ScreenCapture
    {
        // A 1x1 black PNG.
        static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC");

        public static void CaptureScreenshot(string filename, int superSize)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(folder);
            // Writes a fixed image and ignores superSize; Unity saves the rendered frame.
            File.WriteAllBytes(filename, blankPng);
        }
    }

    public class ParticleSystem : Component
    {
        public struct SubEmittersModule
        {
            public int subEmittersCount => 0;
            public ParticleSystem GetSubEmitterSystem(int index) => null;
        }

        [NonSerialized] float playStart = float.NegativeInfinity;

        public SubEmittersModule subEmitters => default;

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
                ps.playStart = Time.time;
        }

        // Alive for a second after Play; children count too.
        public bool IsAlive()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                if (Time.time < ps.playStart + 1f) return true;
            return false;
        }
    }
}
