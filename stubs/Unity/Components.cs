// Stand-in for the Unity engine: cameras, renderers, colliders, sound and assets, with only the
// members that the scripts call. Nothing is drawn or heard: a renderer keeps what it would draw,
// an AudioSource what it would play.
using System;

namespace UnityEngine
{
	// Orthographic only, as every camera of the game is.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor;
		public bool isOrthoGraphic = true;
		public float depth;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 center = transform.position;
			return new Vector3(center.x + (2 * position.x / Screen.width - 1) * orthographicSize * aspect,
			                   center.y + (2 * position.y / Screen.height - 1) * orthographicSize,
			                   center.z + position.z);
		}

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
						return go.GetComponent<Camera>();
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		public int sortingOrder;
		public Material material;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 size = sprite == null ? Vector3.zero : new Vector3(sprite.rect.width / sprite.pixelsPerUnit * scale.x, sprite.rect.height / sprite.pixelsPerUnit * scale.y, 0);
				return new Bounds(transform.position, size);
			}
		}
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions;

		public void SetPosition(int index, Vector3 position)
		{
			if (positions == null)
				positions = new Vector3[2];
			positions[index] = position;
		}
	}

	// A 3D collider, as NGUI's buttons have: the host sets its bounds.
	public class Collider : Behaviour
	{
		public Bounds bounds;
	}

	public class Collider2D : Behaviour
	{
		public virtual bool OverlapPoint(Vector2 point)
		{
			return false;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 center = transform.position;
			Vector3 scale = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
			return (point.x - center.x) * (point.x - center.x) + (point.y - center.y) * (point.y - center.y) <= r * r;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 center = transform.position;
			Vector3 scale = transform.lossyScale;
			return Math.Abs(point.x - center.x) <= size.x * Math.Abs(scale.x) / 2 && Math.Abs(point.y - center.y) <= size.y * Math.Abs(scale.y) / 2;
		}
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			return OverlapPoint(point, -1);
		}

		// The first enabled collider of an active object on a layer in the mask that holds the point.
		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy && ((1 << go.layer) & layerMask) != 0)
					foreach (Component component in go.components)
					{
						Collider2D collider = component as Collider2D;
						if (collider != null && collider.enabled && collider.OverlapPoint(point))
							return collider;
					}
			return null;
		}
	}

	// Animation is not played here; the calls are taken and nothing moves by them.
	public class Animator : Behaviour
	{
		public static int StringToHash(string name)
		{
			return name.GetHashCode();
		}

		public void SetBool(int id, bool value)
		{
		}

		public void SetTrigger(string name)
		{
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class Material : Object
	{
		public Material(string name)
		{
			this.name = name;
		}
	}

	public class Font : Object
	{
		public Font(string name)
		{
			this.name = name;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	// Holds the PNG it was loaded from; its size is read from the PNG's header.
	public class Texture2D : Texture
	{
		byte[] png;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			png = data;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}

		public byte[] EncodeToPNG()
		{
			return png;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public float pixelsPerUnit;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite();
			sprite.name = texture.name;
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.pixelsPerUnit = pixelsPerUnit;
			return sprite;
		}
	}
}
