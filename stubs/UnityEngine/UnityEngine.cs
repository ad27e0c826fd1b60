// A stand-in for the Unity engine, not the engine itself: only the members that src/ calls, plus
// what the start (stubs/Player) needs to feed input and read the scene. What it does compute, it
// computes for real: rays of an orthographic camera, raycasts against box colliders, PNG sizes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0.0f); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
	}

	public struct Color
	{
		public float r, g, b;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
	}

	public struct Rect
	{
		public float width, height;
		public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Vector3 GetPoint(float distance)
		{
			return new Vector3(origin.x + direction.x * distance, origin.y + direction.y * distance, origin.z + direction.z * distance);
		}
	}

	public class Transform
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	/// <summary>Every object made, in the order made, so Find, Raycast and the start can see the scene.</summary>
	public class GameObject
	{
		public static List<GameObject> all = new List<GameObject>();
		public string name;
		public bool isStatic;
		public bool activeSelf = true;
		public Transform transform = new Transform();
		List<Component> components = new List<Component>();

		public GameObject(string name) { this.name = name; all.Add(this); }

		public void SetActive(bool value) { activeSelf = value; }

		public static GameObject Find(string name)
		{
			return all.Find(go => go.activeSelf && go.name == name);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return null;
		}

		/// <summary>A BoxCollider added to a sprite takes the sprite's size, 100 pixels per unit.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T() { gameObject = this };
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (c is BoxCollider box && sr != null && sr.sprite != null)
				box.size = new Vector3(sr.sprite.rect.width / sr.sprite.pixelsPerUnit, sr.sprite.rect.height / sr.sprite.pixelsPerUnit, 0.2f);
			components.Add(c);
			return c;
		}
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public class MonoBehaviour : Component { }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Component
	{
		public static Camera main;
		public bool orthographic;
		public float orthographicSize = 5.0f;
		public int pixelWidth = 600, pixelHeight = 1000;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;

		public Camera() { if (main == null) main = this; }

		/// <summary>Orthographic: the ray starts at the camera's plane under the pixel and looks along +z.</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float unit = 2.0f * orthographicSize / pixelHeight;
			Vector3 c = transform.position;
			return new Ray() { origin = new Vector3(c.x + (p.x - pixelWidth / 2.0f) * unit, c.y + (p.y - pixelHeight / 2.0f) * unit, c.z), direction = new Vector3(0.0f, 0.0f, 1.0f) };
		}
	}

	public class Texture2D
	{
		public int width, height;
		/// <summary>The PNG last loaded, so the start can tell which image a sprite shows.</summary>
		public byte[] png;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Reads the size from the PNG header (IHDR: big-endian width, then height).</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			png = data;
			return true;
		}
	}

	public class Sprite
	{
		public Texture2D texture;
		public Rect rect;
		public float pixelsPerUnit;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite() { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest BoxCollider of an active object that the ray enters (slab test).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (GameObject go in GameObject.all)
			{
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null || !go.activeSelf)
					continue;
				float tmin = 0.0f, tmax = best;
				for (int i = 0; i < 3 && tmin <= tmax; i++)
				{
					float half = Math.Abs(box.size[i] * go.transform.localScale[i]) / 2.0f;
					float lo = go.transform.position[i] - half - ray.origin[i], hi = lo + 2.0f * half;
					if (ray.direction[i] == 0.0f)
					{
						if (lo > 0.0f || hi < 0.0f)
							tmin = float.MaxValue;
						continue;
					}
					float t1 = lo / ray.direction[i], t2 = hi / ray.direction[i];
					tmin = Math.Max(tmin, Math.Min(t1, t2));
					tmax = Math.Min(tmax, Math.Max(t1, t2));
				}
				if (tmin <= tmax && tmin < best)
				{
					best = tmin;
					hit.collider = box;
				}
			}
			return hit.collider != null;
		}
	}

	public static class Time
	{
		public static float deltaTime = 1.0f / 60.0f;
	}

	public enum KeyCode { Backspace, Escape, Question, Q, RightArrow, LeftArrow }

	public enum TouchPhase { Began, Stationary, Ended }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The start sets what is pressed and released; NextFrame ends one frame's events.</summary>
	public static class Input
	{
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		public static bool mouseDown, mouseUp;
		public static Vector3 mousePosition;
		public static int touchCount;
		public static Touch touch;

		public static Touch GetTouch(int index) { return touch; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		public static void NextFrame()
		{
			keysDown.Clear();
			keysUp.Clear();
			mouseDown = mouseUp = false;
			if (touch.phase == TouchPhase.Ended)
				touchCount = 0;
			touch.phase = TouchPhase.Stationary;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Application
	{
		public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }
		public static void Quit() { Console.WriteLine("quit"); Environment.Exit(0); }
	}
}
