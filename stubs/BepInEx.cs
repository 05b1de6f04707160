// Stand-in for BepInEx, the mod loader, which is not served here. The loader itself is not rebuilt: a
// plug-in is started by adding it to a GameObject, as the loader does. Its config file works for real:
// values are read from it and every bound entry is written back, so that a user can edit a value there.
using BepInEx.Configuration;
using BepInEx.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        /// <summary>
        /// The config file is named after the plug-in's GUID, in the loader's folder BepInEx/config under
        /// the game's folder, which is the folder of the running program.
        /// </summary>
        protected BaseUnityPlugin()
        {
            BepInPlugin info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine(AppContext.BaseDirectory, "BepInEx", "config", info.GUID + ".cfg"));
        }

        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public void LogInfo(object data)
        {
            Console.WriteLine($"[Info: {sourceName}] {data}");
        }
    }
}

namespace BepInEx.Configuration
{
    /// <summary>
    /// A file of [section] headers, each followed by its entries as "key = value" lines, the description
    /// of each entry above it as "## " comment lines.
    /// </summary>
    public class ConfigFile
    {
        private readonly string configPath;
        private readonly Dictionary<(string, string), string> fileValues = new Dictionary<(string, string), string>();
        private readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();

        public ConfigFile(string configPath)
        {
            this.configPath = configPath;
            if (!File.Exists(configPath))
                return;
            string section = "";
            foreach (string line in File.ReadAllLines(configPath).Select(l => l.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && line.Contains("="))
                {
                    string[] keyAndValue = line.Split(new[] { '=' }, 2);
                    fileValues[(section, keyAndValue[0].Trim())] = keyAndValue[1].Trim();
                }
            }
        }

        /// <summary>
        /// The value is the file's where the key stands there under its section, else the default. Binding
        /// the same section and key again hands back the same entry.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            ConfigEntryBase bound = entries.FirstOrDefault(e => e.Section == section && e.Key == key);
            if (bound != null)
                return (ConfigEntry<T>)bound;
            ConfigEntry<T> entry = new ConfigEntry<T>(section, key, description, defaultValue);
            if (fileValues.TryGetValue((section, key), out string text))
                entry.Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            entries.Add(entry);
            Save();
            return entry;
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(configPath));
            List<string> lines = new List<string>();
            foreach (string section in entries.Select(e => e.Section).Distinct())
            {
                lines.Add($"[{section}]");
                lines.Add("");
                foreach (ConfigEntryBase entry in entries.Where(e => e.Section == section))
                {
                    lines.AddRange(entry.Description.Split('\n').Select(l => "## " + l));
                    lines.Add($"{entry.Key} = {Convert.ToString(entry.BoxedValue, CultureInfo.InvariantCulture)}");
                    lines.Add("");
                }
            }
            File.WriteAllLines(configPath, lines);
        }
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(string section, string key, string description)
        {
            Section = section;
            Key = key;
            Description = description;
        }

        public string Section { get; }
        public string Key { get; }
        public string Description { get; }
        public abstract object BoxedValue { get; }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        public ConfigEntry(string section, string key, string description, T value) : base(section, key, description)
        {
            Value = value;
        }

        public T Value { get; set; }
        public override object BoxedValue => Value;
    }
}
