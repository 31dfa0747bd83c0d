// Stand-in for the Unity engine's cameras, physics, renderers, particles and sound (UnityEngine).
// The maths is real (screen rays, frustum planes, box raycasts); the renderer, particles and the
// sound device are not rebuilt: drawing and playing only log what would be seen or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
        public float aspect = (float)Screen.width / Screen.height;
        public RenderTexture targetTexture;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(C => C.enabled && C.CompareTag("MainCamera"));

        float TanHalf => System.MathF.Tan(fieldOfView * System.MathF.PI / 360);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 D = new Vector3((pos.x / Screen.width * 2 - 1) * TanHalf * aspect, (pos.y / Screen.height * 2 - 1) * TanHalf, 1);
            return new Ray(transform.position, transform.TransformDirection(D));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 L = transform.InverseTransformPoint(position);
            return new Vector3((L.x / L.z / (TanHalf * aspect) + 1) / 2 * Screen.width, (L.y / L.z / TanHalf + 1) / 2 * Screen.height, L.z);
        }

        /// <summary>Logs the meshes whose centres are in view, and the texture they are drawn into.</summary>
        public void Render()
        {
            // Without a target texture this stub draws nothing, and with one it only logs the
            // meshes whose centres lie inside the frustum. Unity's Render draws the camera's view,
            // to the screen when targetTexture is null.
            if (targetTexture == null) return;
            Plane[] Planes = GeometryUtility.CalculateFrustumPlanes(this);
            IEnumerable<string> Seen = FindObjectsOfType<MeshFilter>().Where(M => Planes.All(P => P.GetDistanceToPoint(M.transform.position) >= 0)).Select(M => M.name);
            Debug.Log(name + " draws " + string.Join(", ", Seen) + " into " + targetTexture.name);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near and far planes, their normals pointing inwards.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform T = camera.transform;
            float Y = System.MathF.Tan(camera.fieldOfView * System.MathF.PI / 360), X = Y * camera.aspect;
            Vector3 F = T.TransformDirection(new Vector3(0, 0, 1));
            return new[] {
                new Plane(T.TransformDirection(new Vector3(1, 0, X)), T.position),
                new Plane(T.TransformDirection(new Vector3(-1, 0, X)), T.position),
                new Plane(T.TransformDirection(new Vector3(0, 1, Y)), T.position),
                new Plane(T.TransformDirection(new Vector3(0, -1, Y)), T.position),
                new Plane(F, T.position + F * camera.nearClipPlane),
                new Plane(-F, T.position + F * camera.farClipPlane) };
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public class BoxCollider : Behaviour
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box collider of an active object on a layer of the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            hitInfo = default;
            foreach (BoxCollider B in Object.FindObjectsOfType<BoxCollider>())
            {
                // Only enabled BoxColliders are tested here, and the default mask of -1 includes
                // every layer. Unity's Raycast hits all collider types and by default skips the
                // Ignore Raycast layer.
                if (!B.enabled || (layerMask & 1 << B.gameObject.layer) == 0) continue;
                Vector3 O = B.transform.InverseTransformPoint(ray.origin), D = B.transform.InverseTransformPoint(ray.origin + ray.direction) - O;
                float Near = 0, Far = hitInfo.transform == null ? maxDistance : hitInfo.distance;
                for (int i = 0; i < 3; i++)
                {
                    float T1 = (B.center[i] - B.size[i] / 2 - O[i]) / D[i], T2 = (B.center[i] + B.size[i] / 2 - O[i]) / D[i];
                    if (float.IsNaN(T1) || float.IsNaN(T2)) Far = -1;
                    Near = System.Math.Max(Near, System.Math.Min(T1, T2));
                    Far = System.Math.Min(Far, System.Math.Max(T1, T2));
                }
                if (Near <= Far) hitInfo = new RaycastHit { transform = B.transform, distance = Near };
            }
            return hitInfo.transform != null;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material : Object
    {
        // Shader values only matter to the renderer, which is not rebuilt.
        public void SetFloat(string name, float value) { }
    }

    public class Renderer : Behaviour
    {
        Material[] Materials = { new Material { name = "" } };

        /// <summary>
        /// Returns the shared first material, whereas Unity's Renderer.material gives the renderer
        /// its own copy.
        /// </summary>
        public Material material => Materials[0];

        public Material[] materials
        {
            get => (Material[])Materials.Clone();
            set
            {
                Materials = value;
                Debug.Log(name + " now shows " + string.Join<Material>(", ", value));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public void Play() => Debug.Log(name + " play at " + transform.position);
    }

    public class Texture : Object { }

    public class RenderTexture : Texture { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
    }
}
