// Stand-in for the Unity engine, which does not run here: it draws nothing and holds only what
// src/Patator.cs calls, with Engine as the engine's own part that runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum KeyCode { LeftArrow, RightArrow, DownArrow }

	public record struct Color(float r, float g, float b, float a);

	// Euler angles in degrees: enough for turns about one axis.
	public struct Quaternion {
		public float x, y, z;
		public static Quaternion identity => new Quaternion();
	}

	public record WaitForSeconds(float seconds);

	public static class Random {
		static System.Random random = new();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Input {
		internal static KeyCode[] held = { }, down = { };
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
	}

	public class Component {
		public GameObject gameObject;
	}

	public class Transform : Component {
		public Quaternion rotation;
		Transform parent;
		/// <summary>
		/// Angles are added per axis and wrapped with %, so y can go negative; Unity's Rotate
		/// combines quaternions instead.
		/// </summary>
		public void Rotate(float x, float y, float z) => rotation = new Quaternion { x = (rotation.x + x) % 360, y = (rotation.y + y) % 360, z = (rotation.z + z) % 360 };
		public void SetParent(Transform parent) { this.parent = parent; }
		public IEnumerator GetEnumerator() => Engine.scene.Select(o => o.transform).Where(t => t.parent == this).GetEnumerator();
	}

	public class TextMesh : Component {
		public string text;
	}

	public class GameObject {
		public string name;
		public Transform transform;
		public bool activeSelf = true;
		internal List<Component> components = new();
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}
		public void SetActive(bool value) { activeSelf = value; }
		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(o => o.name == name && o.activeSelf);
	}

	public class MonoBehaviour : Component {
		internal bool started;
		public static void print(object message) => Console.WriteLine(message);
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
		public void StopAllCoroutines() => Engine.waiting.RemoveAll(w => w.owner == this);
	}

	public static class Engine {
		internal static List<GameObject> scene = new();
		internal static List<(double due, IEnumerator routine, MonoBehaviour owner)> waiting = new();
		static double time;
		const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions;

		public static void Load() {
			scene.Clear();
			waiting.Clear();
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
			// Each yielded value is cast to WaitForSeconds, so only those waits are honoured;
			// Unity also accepts null, which waits one frame.
			if (routine.MoveNext()) waiting.Add((time + ((WaitForSeconds)routine.Current).seconds, routine, owner));
		}

		static void Call(MonoBehaviour behaviour, string name) => behaviour.GetType().GetMethod(name, Private)?.Invoke(behaviour, Private, null, null, null);

		public static void Frame(float seconds, params KeyCode[] keys) {
			Input.down = keys.Except(Input.held).ToArray();
			Input.held = keys;
			time += seconds;
			// Update runs on every MonoBehaviour in the scene, even under an inactive GameObject,
			// which Unity skips.
			foreach (var behaviour in scene.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList()) {
				if (!behaviour.started) Call(behaviour, "Start");
				behaviour.started = true;
				Call(behaviour, "Update");
			}
			while (waiting.Any(w => w.due <= time)) {
				var next = waiting.MinBy(w => w.due);
				waiting.Remove(next);
				Resume(next.owner, next.routine);
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : Component {
		public Color color;
	}
	public class Text : Graphic { }
	public class RawImage : Graphic { }
	public class InputField : Component {
		public string text;
	}
}
