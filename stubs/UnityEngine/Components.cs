// Stands in for Unity's rendering, animation, audio, physics and navigation classes: they keep state only (nothing draws, sounds, collides or walks).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		// The enabled camera tagged MainCamera, else the first enabled camera.
		public static Camera main => allCameras.OrderBy(c => c.gameObject.tag == "MainCamera" ? 0 : 1).FirstOrDefault();
		// Only set while a camera renders, which never happens here.
		public static Camera current => null;
		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
		public float aspect => (float)Screen.width / Screen.height;
		public void Render() { }

		// An orthographic view two units high, centred on the camera.
		static float Unit => 2f / Screen.height;
		public Vector3 ScreenToWorldPoint(Vector3 position) =>
			transform.TransformPoint(new Vector3((position.x - Screen.width / 2f) * Unit, (position.y - Screen.height / 2f) * Unit, position.z));
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			return new Vector3(p.x / Unit + Screen.width / 2f, p.y / Unit + Screen.height / 2f, p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position) => ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = WorldToScreenPoint(position);
			return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		}
		public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(position), transform.forward);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material() };

		public Material material
		{
			// Unlike Unity, where reading material clones the shared material for this renderer
			// alone, this stub hands back the first entry of the array itself, so a change shows
			// on every renderer sharing that Material.
			get => materials[0];
			set => materials[0] = value;
		}
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		/// <summary>
		/// Unity gives the world-space box enclosing the drawn geometry; this stub gives a box of
		/// zero size at the transform's position.
		/// </summary>
		public Bounds bounds => new Bounds { center = transform.position };
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		internal readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();

		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;

		public void RecalculateNormals() { }
		public void Optimize() { }
	}

	public class Material : Object
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(string contents) { }

		public Shader shader;
		public Color color = Color.white;
		public void SetFloat(string name, float value) => values[name] = value;
		public void SetColor(string name, Color value) => values[name] = value;
		public void SetTextureOffset(string name, Vector2 offset) => values[name] = offset;
		public bool SetPass(int pass) => true;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Unity returns null for a shader name it cannot find; this stub always returns a new
		/// Shader carrying the requested name.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public bool isSupported => true;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels = new Color[0];

		internal Texture2D() { }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
		public Color GetPixel(int x, int y) => pixels[y * width + x];
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture active { get; set; }
	}

	public class Font : Object { }

	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class LightmapData
	{
		public Texture2D lightmapFar;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; }
	}

	public class Avatar : Object { }

	public class RuntimeAnimatorController : Object { }

	// Remembers the state it was told to play and the parameters it was given.
	public class Animator : Behaviour
	{
		internal string state = "";
		internal readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		public Avatar avatar;
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public void Play(string stateName) => state = stateName;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetTrigger(string name) => parameters[name] = true;
		public void Rebind()
		{
			state = "";
			parameters.Clear();
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state };
	}

	public struct AnimatorStateInfo
	{
		internal string name;

		// No clips play here, so a state takes no time.
		public float length => 0f;
		public bool IsName(string name) => name == this.name || name.EndsWith("." + this.name);
	}

	// Legacy animation: a clip plays out at once, as no clip has any length here.
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip = new AnimationClip();
		/// <summary>
		/// Unity returns null for a clip name the component does not hold; this stub instead
		/// creates and keeps a fresh state for any name asked for.
		/// </summary>
		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState();
		public bool isPlaying => false;
		public bool Play() => true;
		public bool Play(string animation) => true;
		public void Stop() { }
		public void Rewind(string name) => this[name].time = 0f;
		public AnimationClip GetClip(string name) => new AnimationClip { name = name };
	}

	public class AnimationState
	{
		public float time, speed = 1f;
	}

	public class AnimationClip : Object
	{
		public float length => 0f;
	}

	public class AnimationEvent
	{
		public string stringParameter;
	}

	public class AudioClip : Object
	{
		public float length => 0f;
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2f;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		// No geometry here: a ray hits the object under the touch that the player gives, where it has a collider on.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			Collider c = Host.Touched != null ? Host.Touched.GetComponent<Collider>() : null;
			hitInfo = new RaycastHit { transform = c != null && c.enabled ? c.transform : null };
			return hitInfo.transform is not null;
		}
	}

	// Keeps its settings; the agent does not walk. Warp and Move place it at once.
	public class NavMeshAgent : Behaviour
	{
		public float stoppingDistance, baseOffset, speed = 3.5f, angularSpeed = 120f, radius = 0.5f, height = 2f;
		public int avoidancePriority = 50;
		public bool updateRotation = true;
		internal bool stopped;
		public Vector3 destination;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return true;
		}
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			// Unity searches the navigation mesh and may report a partial or invalid path; this
			// stub always reports a complete straight path from the agent's position to the
			// target.
			path.corners = new[] { transform.position, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
		public void ResetPath() => destination = transform.position;
		public void Stop() => stopped = true;
		public void Stop(bool stopUpdates) => stopped = true;
		public void Resume() => stopped = false;
		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			return true;
		}
		public void Move(Vector3 offset) => transform.position = transform.position + offset;
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		// The whole world counts as walkable: the nearest point is the point itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}
}
