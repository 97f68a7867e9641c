// A plain stand-in for the Unity engine (namespace UnityEngine): only the members that the
// scripts in src/ and the console host use. It renders nothing; the camera keeps screen points as
// they are and a ray hits the collider whose screen rectangle holds its point.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public class GameObject
	{
		// The scene: every object made, in the order it was made.
		public static readonly List<GameObject> all = new List<GameObject> ();
		readonly List<Component> components = new List<Component> ();
		public string name;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject (string name)
		{
			this.name = name;
			all.Add (this);
			transform = AddComponent<Transform> ();
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }

		public static GameObject FindWithTag (string tag) { return all.Find (go => go.tag == tag); }

		// Calls the method of that name, public or not, on every component that has one.
		public void SendMessage (string methodName)
		{
			foreach (Component component in components.ToArray ()) {
				MethodInfo method = component.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null) {
					method.Invoke (component, BindingFlags.DoNotWrapExceptions, null, null, null);
				}
			}
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
	}

	public class Transform : Component
	{
		public Vector3 position;
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class MonoBehaviour : Component
	{
		public static T FindObjectOfType<T> ()
		{
			return GameObject.all.Select (go => go.GetComponent<T> ()).FirstOrDefault (c => c != null);
		}

		// Runs the coroutine through at once: what it waits for is already done.
		public void StartCoroutine (IEnumerator routine)
		{
			while (routine.MoveNext ()) {
			}
		}
	}

	public class Texture
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D (int width, int height) { this.width = width; this.height = height; }
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material ();
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
	}

	public class Collider : Component
	{
		// The screen rectangle that the collider covers, corner to corner.
		public Vector2 screenMin, screenMax;
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public class Camera : Component
	{
		public static Camera main {
			get {
				GameObject go = GameObject.FindWithTag ("MainCamera");
				return go == null ? null : go.GetComponent<Camera> ();
			}
		}

		public Ray ScreenPointToRay (Vector3 position) { return new Ray { origin = position }; }

		public Vector3 ScreenToWorldPoint (Vector3 position) { return position; }
	}

	public static class Physics
	{
		public static bool Raycast (Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit ();
			foreach (GameObject go in GameObject.all) {
				Collider c = go.GetComponent<Collider> ();
				if (c != null && ray.origin.x >= c.screenMin.x && ray.origin.x <= c.screenMax.x
					&& ray.origin.y >= c.screenMin.y && ray.origin.y <= c.screenMax.y) {
					hitInfo.collider = c;
					return true;
				}
			}
			return false;
		}
	}

	public static class Input
	{
		// Both set by the host: where the mouse is, and the button pressed in this frame (-1: none).
		public static Vector3 mousePosition;
		public static int buttonDown = -1;

		public static bool GetMouseButtonDown (int button) { return button == buttonDown; }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class JsonUtility
	{
		public static T FromJson<T> (string json)
		{
			return JsonSerializer.Deserialize<T> (json, new JsonSerializerOptions { IncludeFields = true });
		}
	}

	// Downloads its URL at once with the framework's web client, so the proxy setting applies.
	public class WWW : IDisposable
	{
		public readonly Texture2D texture;

		public WWW (string url)
		{
			byte[] png = new WebClient ().DownloadData (url);
			// A PNG's width and height stand big-endian at bytes 16 and 20, in its IHDR chunk.
			texture = new Texture2D (BinaryPrimitives.ReadInt32BigEndian (png.AsSpan (16)),
				BinaryPrimitives.ReadInt32BigEndian (png.AsSpan (20)));
		}

		public void Dispose ()
		{
		}
	}
}
