// 替身:Unity引擎中本项目调用的部分。场景是物体列表,协程当场跑完,RunFrame()跑一帧各组件的Update。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 zero;

		public Vector3(float x, float y, float z)
		{
			this.x = x; this.y = y; this.z = z;
		}
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// Only the name is copied here. Unity's Instantiate also clones the components and
		/// children and adds "(Clone)" to the name.
		/// </summary>
		public static GameObject Instantiate(GameObject original) => new GameObject(original.name);

		public static void Destroy(Object obj) => GameObject.scene.Remove(obj as GameObject);
	}

	public class GameObject : Object
	{
		public static List<GameObject> scene = new();
		internal List<Component> components = new();
		public Transform transform = new();

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			foreach (Type type in types)
			{
				AddComponent(type);
			}
			scene.Add(this);
		}

		public static GameObject Find(string name) => scene.Find(o => o.name == name);

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() => (T)AddComponent(typeof(T));

		private object AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
	}

	public class Transform : Component
	{
		public void SetParent(Transform parent, bool worldPositionStays) { }
	}

	public class Camera : Component
	{
		public static Camera main => GameObject.Find("Main Camera")?.GetComponent<Camera>();
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			while (routine.MoveNext())
			{
			}
		}

		public static void RunFrame()
		{
			foreach (Component c in GameObject.scene.ToList().SelectMany(o => o.components))
			{
				c.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(c, null);
			}
		}
	}

	public class WaitUntil
	{
		public WaitUntil(Func<bool> predicate) { }
	}

	public struct LayerMask
	{
		/// <summary>
		/// This stub has a fixed mapping: only "Terrain" gives 8. Unity reads the project's layer
		/// settings and gives -1 only for names that are not defined.
		/// </summary>
		public static int NameToLayer(string layerName) => layerName == "Terrain" ? 8 : -1;
	}

	public static class Resources
	{
		internal static string FullPath(string path) => Path.Combine(AppContext.BaseDirectory, "src/Assets/Resources", path);

		public static T Load<T>(string path) where T : Object
		{
			if (!File.Exists(FullPath(path + ".prefab")))
			{
				return null;
			}
			GameObject prefab = new GameObject(path);
			GameObject.scene.Remove(prefab);
			return prefab as T;
		}

		public static void UnloadUnusedAssets() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public static class SceneManager
	{
		public static void LoadScene(string scenePath, LoadSceneMode mode)
		{
			GameObject.scene.Clear();
			new GameObject("Main Camera", typeof(Camera));
			new GameObject("Canvas");
		}
	}
}
