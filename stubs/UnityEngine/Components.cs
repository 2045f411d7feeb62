// Stand-in for Unity 4's built-in components: Renderer, SpriteRenderer, TextMesh, AudioSource, Camera, BoxCollider2D, CharacterController, Physics2D.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material mat;
		public bool enabled = true;
		public int sortingOrder;
		public Material material { get { return mat ?? (mat = new Material("")); } set { mat = value; } }
		/// <summary>
		/// This always holds one material here, the same instance that material returns.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public TextAnchor anchor;
		public Font font;
	}

	/// <summary>
	/// Move returns nothing here, while Unity's Move returns CollisionFlags.
	/// </summary>
	public class CharacterController : Component
	{
		// Nothing collides here, so the whole motion is applied.
		public void Move(Vector3 motion) { transform.position += motion; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, mute;
		bool playing, paused;
		float start, pausedAt;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || clip.length <= 0 || Time.time - start < clip.length); }
		}

		public void Play()
		{
			start = paused ? Time.time - pausedAt : Time.time;
			playing = true; paused = false;
			PlayOneShot(clip);
		}

		public void Pause()
		{
			if (!isPlaying) return;
			pausedAt = Time.time - start;
			playing = false; paused = true;
		}

		public void Stop() { playing = paused = false; }

		// For the host: told of each sound that starts (a clip played or a one-shot), so it can show what is heard.
		public static Action<AudioSource, AudioClip> Started;

		// A one-shot plays over the clip without changing the source's own state.
		public void PlayOneShot(AudioClip clip) { if (clip != null && Started != null) Started(this, clip); }
		/// <summary>
		/// volumeScale is ignored in this stub.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor = Color.black;

		// The first active, enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.AllObjects())
				{
					if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public float pixelWidth { get { return Screen.width * Mathf.Clamp01(rect.width); } }
		public float pixelHeight { get { return Screen.height * Mathf.Clamp01(rect.height); } }
		public float aspect { get { return pixelHeight > 0 ? pixelWidth / pixelHeight : 1; } }

		// Orthographic, looking along +z, not rotated.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (orthographicSize * aspect) * pixelWidth / 2 + pixelWidth / 2 + rect.x * Screen.width,
				(p.y - c.y) / orthographicSize * pixelHeight / 2 + pixelHeight / 2 + rect.y * Screen.height, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (s.x - rect.x * Screen.width - pixelWidth / 2) / (pixelWidth / 2) * orthographicSize * aspect,
				c.y + (s.y - rect.y * Screen.height - pixelHeight / 2) / (pixelHeight / 2) * orthographicSize, c.z + s.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			position.z = nearClipPlane;
			return new Ray(ScreenToWorldPoint(position), Vector3.forward);
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1), offset;

		internal bool Contains(Vector2 p)
		{
			Vector3 s = transform.lossyScale, c = transform.position;
			// Rotation is not applied, so the box stays axis-aligned.
			return Math.Abs(p.x - c.x - offset.x * s.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y - offset.y * s.y) <= Math.Abs(size.y * s.y) / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Physics2D
	{
		// The active, enabled BoxCollider2D under origin; the lowest z wins, then the one made last.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			// direction is ignored: only the point at origin is tested, and only against
			// BoxCollider2D, unlike Unity, which casts along the direction.
			BoxCollider2D best = null;
			float bestZ = 0;
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (BoxCollider2D b in go.GetComponents<BoxCollider2D>())
				{
					float z = b.transform.position.z;
					if (b.enabled && b.Contains(origin) && (best == null || z <= bestZ)) { best = b; bestZ = z; }
				}
			}
			return new RaycastHit2D { collider = best, point = origin };
		}
	}
}
