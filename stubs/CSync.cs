// Small working replacement for CSync, the library that syncs config entries from the host to the
// clients, which is not served here. Entries are bound through the config file, and a registered config
// is kept by its GUID so that the host's values can be sent; the network that sends them is the game's,
// and is not rebuilt, so an entry's value is always the local one.
using BepInEx.Configuration;
using CSync.Lib;
using System;
using System.Collections.Generic;

namespace CSync.Lib
{
    /// <summary>
    /// Marks a field whose entries are synced.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncedEntryFieldAttribute : Attribute
    {
    }

    public class SyncedEntry<T>
    {
        public SyncedEntry(ConfigEntry<T> entry)
        {
            Entry = entry;
        }

        public ConfigEntry<T> Entry { get; }

        /// <summary>
        /// The local value, until the host's arrives.
        /// </summary>
        public T Value => Entry.Value;

        public static implicit operator T(SyncedEntry<T> entry)
        {
            return entry.Value;
        }
    }

    public class SyncedConfig2<T> where T : SyncedConfig2<T>
    {
        public SyncedConfig2(string guid)
        {
            GUID = guid;
        }

        public string GUID { get; }
    }

    public static class ConfigManager
    {
        private static readonly Dictionary<string, object> configs = new Dictionary<string, object>();

        public static void Register<T>(T config) where T : SyncedConfig2<T>
        {
            configs[config.GUID] = config;
        }
    }
}

namespace CSync.Extensions
{
    public static class SyncedBindingExtensions
    {
        public static SyncedEntry<T> BindSyncedEntry<T>(this ConfigFile configFile, string section, string key, T defaultValue, string description)
        {
            return new SyncedEntry<T>(configFile.Bind(section, key, defaultValue, description));
        }
    }
}
