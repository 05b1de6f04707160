// Plain stand-in for UnityEngine, the game engine, which is not served here: only the members that the
// plug-in, its example and its tests call, with no rendering. A GameObject runs a component's Awake when
// the component is added, as the engine does, and AssetBundle reads the plain text bundle in src/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return Activator.CreateInstance<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parent;

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        /// <summary>
        /// The components of type T on this object and on all of its children, at any depth.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = components.OfType<T>().ToList();
            foreach (Transform child in transform.children)
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }
    }

    public class Material : Object
    {
        public int renderQueue { get; set; } = 2000;
    }

    public class MeshRenderer : Component
    {
        public Material[] materials { get; set; } = new Material[0];
    }

    /// <summary>
    /// A bundle in plain text: its first line says what it is, its second names the fields, tab-separated
    /// after a first column "path", and every further line is one asset, its path and then its field values.
    /// A GameObject field holds a blank prefab, an object with one MeshRenderer holding one Material.
    /// </summary>
    public class AssetBundle : Object
    {
        private string[] fields;
        private Dictionary<string, string[]> assets;

        public static AssetBundle LoadFromFile(string path)
        {
            List<string[]> rows = File.ReadAllLines(path).Skip(1).Select(line => line.Split('\t')).ToList();
            return new AssetBundle { fields = rows[0], assets = rows.Skip(1).ToDictionary(row => row[0]) };
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!assets.TryGetValue(name, out string[] values))
                return null;
            T asset = Activator.CreateInstance<T>();
            for (int i = 1; i < fields.Length; i++)
            {
                FieldInfo field = typeof(T).GetField(fields[i]);
                field.SetValue(asset, field.FieldType == typeof(GameObject) ? BlankPrefab() : (object)values[i]);
            }
            return asset;
        }

        private static GameObject BlankPrefab()
        {
            GameObject prefab = new GameObject();
            prefab.AddComponent<MeshRenderer>().materials = new[] { new Material() };
            return prefab;
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
