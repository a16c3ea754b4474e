// Stand-in for the Unity engine (not the engine itself): the data holders of rendering and sound.
// Nothing is drawn or played; a camera projects points (perspective) so that Renderer.isVisible and
// WorldToScreenPoint work, and an AudioSource records that it was played.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((local.x / (local.z * tan * aspect) + 1f) * 0.5f * Screen.width,
                               (local.y / (local.z * tan) + 1f) * 0.5f * Screen.height, local.z);
        }

        internal bool Sees(Vector3 position)
        {
            Vector3 p = WorldToScreenPoint(position);
            return p.z > nearClipPlane && p.z < farClipPlane && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    /// <summary>
    /// The stand-in's one shader has a main colour, _Color.
    /// </summary>
    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            color = source.color;
            name = source.name;
        }

        public bool HasProperty(string propertyName) => propertyName == "_Color";
    }

    public class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        Vector2[] uvArray = new Vector2[0];

        public Vector3[] vertices { get => (Vector3[])vertexArray.Clone(); set => vertexArray = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uvArray.Clone(); set => uvArray = (Vector2[])value.Clone(); }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool ownMesh;

        /// <summary>
        /// As in Unity, the first read gives this filter its own copy of the shared mesh.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (!ownMesh && sharedMesh != null)
                {
                    sharedMesh = new Mesh { vertices = sharedMesh.vertices, uv = sharedMesh.uv, name = sharedMesh.name };
                    ownMesh = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                ownMesh = true;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool ownMaterial;

        /// <summary>
        /// As in Unity, the first read gives this renderer its own copy of the shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }

        /// <summary>
        /// Drawn, on an active object, in front of Camera.main and inside its view.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy && Camera.main != null && Camera.main.Sees(transform.position);
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class Light : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
