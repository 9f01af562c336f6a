// A plain stand-in for the Unity engine: only what the scripts in src/Standard_Assets call, and the frame loop that plays them.
using System.Collections;
using N = System.Numerics;

namespace UnityEngine;

public record struct Vector3 (float x, float y, float z) {
	public float x = x, y = y, z = z;
	public static implicit operator N.Vector3 (Vector3 v) => new(v.x, v.y, v.z);
	public static implicit operator Vector3 (N.Vector3 v) => new(v.X, v.Y, v.Z);
	public static Vector3 forward => new(0, 0, 1);
	public static Vector3 operator + (Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
	public static Vector3 operator - (Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
	public static Vector3 operator * (Vector3 a, float d) => N.Vector3.Multiply(a, d);
	public static Vector3 operator / (Vector3 a, float d) => N.Vector3.Divide(a, d);
	public static float Distance (Vector3 a, Vector3 b) => N.Vector3.Distance(a, b);
	public static float Angle (Vector3 from, Vector3 to) => MathF.Acos(Math.Clamp(N.Vector3.Dot(N.Vector3.Normalize(from), N.Vector3.Normalize(to)), -1, 1)) * 180 / MathF.PI;
	public void Normalize () { this = N.Vector3.Normalize(this); }
}

public record struct Quaternion (N.Quaternion q) {
	public static Quaternion Slerp (Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));
	public static Quaternion LookRotation (Vector3 forward) => new(N.Quaternion.CreateFromRotationMatrix(N.Matrix4x4.CreateWorld(N.Vector3.Zero, -(N.Vector3)forward, N.Vector3.UnitY)));
	public static Vector3 operator * (Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation.q);
}

public record struct Color (float r, float g, float b, float a) {
	public static Color green => new(0, 1, 0, 1);
}

public enum WrapMode { Once, Loop }
public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public static class Time { public static float time, deltaTime; }
public static class Mathf { public static float Abs (float f) => Math.Abs(f); }

public static class Gizmos {
	public static Color color;
	public static void DrawWireSphere (Vector3 center, float radius) => Console.WriteLine($"Gizmos.DrawWireSphere: center {center}, radius {radius}, color {color}");
}

public class Object {
	public static implicit operator bool (Object o) => o != null;
	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
		var source = (GameObject)original;
		var copy = new GameObject { tag = source.tag };
		foreach (var c in source.components.Skip(1)) copy.components.Add((Component)c.MemberwiseClone());
		copy.components.ForEach(c => c.gameObject = copy);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return copy;
	}
}

public class GameObject : Object {
	public static List<GameObject> all = new();
	public string tag = "Untagged";
	public List<Component> components = new();
	public Transform transform;
	public GameObject () { all.Add(this); transform = AddComponent<Transform>(); }
	public T AddComponent<T> () where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
	public T GetComponent<T> () where T : Component => (T)components.Find(c => c is T);
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public static GameObject FindWithTag (string tag) => all.Find(g => g.tag == tag);
	public static GameObject[] FindGameObjectsWithTag (string tag) => all.FindAll(g => g.tag == tag).ToArray();
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public Animation animation => GetComponent<Animation>();
	public T GetComponent<T> () where T : Component => gameObject.GetComponent<T>();
	public void SendMessage (string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		bool received = false;
		foreach (var c in gameObject.components) {
			var method = c.GetType().GetMethod(methodName);
			if (method?.GetParameters()[0].ParameterType == value.GetType()) { method.Invoke(c, new[] { value }); received = true; }
		}
		if (!received && options == SendMessageOptions.RequireReceiver) Console.WriteLine($"SendMessage {methodName} has no receiver!");
	}
}

public class Transform : Component {
	public Vector3 position;
	public Quaternion rotation = Quaternion.LookRotation(Vector3.forward);
	public Vector3 forward => rotation * Vector3.forward;
	public Vector3 up => rotation * new Vector3(0, 1, 0);
	public Vector3 right => rotation * new Vector3(1, 0, 0);
	public Vector3 TransformDirection (Vector3 direction) => rotation * direction;
}

public class SphereCollider : Component { public float radius = 0.5f; }

public class CharacterController : SphereCollider {
	/// <summary>
	/// Moves straight by speed times deltaTime with no gravity or collisions, unlike Unity's
	/// SimpleMove, which applies gravity and collides.
	/// </summary>
	public void SimpleMove (Vector3 speed) { transform.position += speed * Time.deltaTime; }
}

public class Rigidbody : Component {
	public Vector3 velocity;
	/// <summary>
	/// Velocity is only stored here; nothing in this stub ever moves the object by it, unlike
	/// Unity, whose physics steps carry a rigidbody along its velocity.
	/// </summary>
	public void AddForce (Vector3 force) { velocity += force * 0.02f; }
}

public struct RaycastHit { public Transform transform; }

public static class Physics {
	// The nearest sphere collider that the segment enters; one it starts inside does not count.
	public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo) {
		hitInfo = default;
		float nearest = 1;
		N.Vector3 d = end - start;
		foreach (var c in GameObject.all.SelectMany(g => g.components).OfType<SphereCollider>()) {
			N.Vector3 m = start - c.transform.position;
			float b = N.Vector3.Dot(m, d), k = m.LengthSquared() - c.radius * c.radius, t = (-b - MathF.Sqrt(b * b - d.LengthSquared() * k)) / d.LengthSquared();
			if (k > 0 && t >= 0 && t <= nearest) { nearest = t; hitInfo.transform = c.transform; }
		}
		return hitInfo.transform != null;
	}
}

public class AnimationState { public WrapMode wrapMode; public int layer; public float length = 1; }

public class Animation : Component {
	Dictionary<string, AnimationState> states = new();
	string playing;
	public WrapMode wrapMode;
	/// <summary>
	/// A name with no state gets a new default state here, where Unity's indexer gives null.
	/// </summary>
	public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
	public void Stop () { playing = null; }
	/// <summary>
	/// Switches at once and ignores fadeLength, where Unity blends over that time.
	/// </summary>
	public void CrossFade (string animation, float fadeLength = 0.3f) { playing = animation; }
	public bool IsPlaying (string name) => playing == name;
}

public class WaitForSeconds (float seconds) { internal float seconds = seconds; }

public class MonoBehaviour : Component {
	bool started;
	List<(float due, IEnumerator routine)> routines = new();
	public static void print (object message) => Console.WriteLine(message);
	public void StartCoroutine (IEnumerator routine) {
		if (routine.MoveNext()) routines.Add((Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
	}
	/// <summary>
	/// Reflection here finds only public methods, so a private Start or Update is never called,
	/// unlike Unity, which calls them whatever their access.
	/// </summary>
	void Call (string name) => GetType().GetMethod(name)?.Invoke(this, null);
	// The player loop: plays one frame of the scene.
	public static void Frame (float deltaTime) {
		Time.time += Time.deltaTime = deltaTime;
		var behaviours = GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; b.Call("Start"); }
		foreach (var b in behaviours) b.Call("Update");
		foreach (var b in behaviours)
			foreach (var r in b.routines.FindAll(r => r.due <= Time.time)) { b.routines.Remove(r); b.StartCoroutine(r.routine); }
	}
}
