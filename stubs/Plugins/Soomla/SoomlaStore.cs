// Plugin stand-in: Soomla.Store.SoomlaStore (the catalogue, and each user's balances kept in a JSON file across runs).
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        internal static readonly Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();
        // Good id -> its upgrades, level 1 first.
        internal static readonly Dictionary<string, List<UpgradeVG>> Upgrades = new Dictionary<string, List<UpgradeVG>>();
        internal static readonly Dictionary<string, int> Balances = new Dictionary<string, int>();
        // Good id -> upgrade level (0: not upgraded).
        internal static readonly Dictionary<string, int> UpgradeLevels = new Dictionary<string, int>();
        private static string user = "";
        private static string file;
        private static string folder;

        // True once Initialize ran for the current persistentDataPath (a test that moves it starts a fresh store).
        public static bool Initialized
        {
            get { return file != null && folder == Application.persistentDataPath; }
        }

        // Keeps the current user (the default user at first).
        public static void Initialize(IStoreAssets storeAssets)
        {
            Initialize(storeAssets, user);
        }

        // Loads the catalogue, then the balances saved for userId (null or empty: the default user).
        public static void Initialize(IStoreAssets storeAssets, string userId)
        {
            // Only the currencies, goods and currency packs are read; this stub ignores GetVersion
            // and GetCategories, while Soomla's StoreInfo also keeps the categories.
            user = userId ?? "";
            Items.Clear();
            Upgrades.Clear();
            Add(storeAssets.GetCurrencies());
            Add(storeAssets.GetGoods());
            Add(storeAssets.GetCurrencyPacks());
            Dictionary<string, List<UpgradeVG>> groups = new Dictionary<string, List<UpgradeVG>>();
            foreach (VirtualItem item in Items.Values)
            {
                UpgradeVG up = item as UpgradeVG;
                if (up == null)
                {
                    continue;
                }
                if (!groups.ContainsKey(up.GoodItemId))
                {
                    groups[up.GoodItemId] = new List<UpgradeVG>();
                }
                groups[up.GoodItemId].Add(up);
            }
            foreach (KeyValuePair<string, List<UpgradeVG>> g in groups)
            {
                Upgrades[g.Key] = Chain(g.Value);
            }
            string name = user.Length == 0 ? "default" : user;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            folder = Application.persistentDataPath;
            // In this stub, each user's balances and upgrade levels are kept in a plain JSON file
            // under persistentDataPath, while Soomla keeps balances in its own encrypted key-value
            // storage.
            file = Path.Combine(folder, "soomla_" + name + ".json");
            Load();
        }

        private static void Add(VirtualItem[] items)
        {
            if (items == null)
            {
                return;
            }
            foreach (VirtualItem item in items)
            {
                Items[item.ItemId] = item;
            }
        }

        // Follows PrevItemId/NextItemId from the first upgrade; declaration order if the links do not cover them all.
        private static List<UpgradeVG> Chain(List<UpgradeVG> group)
        {
            Dictionary<string, UpgradeVG> byId = new Dictionary<string, UpgradeVG>();
            foreach (UpgradeVG up in group)
            {
                byId[up.ItemId] = up;
            }
            UpgradeVG cur = group.Find(u => string.IsNullOrEmpty(u.PrevItemId) || !byId.ContainsKey(u.PrevItemId));
            List<UpgradeVG> chain = new List<UpgradeVG>();
            while (cur != null && !chain.Contains(cur))
            {
                chain.Add(cur);
                UpgradeVG next;
                cur = cur.NextItemId != null && byId.TryGetValue(cur.NextItemId, out next) ? next : null;
            }
            return chain.Count == group.Count ? chain : group;
        }

        private static void Load()
        {
            Balances.Clear();
            UpgradeLevels.Clear();
            if (!File.Exists(file))
            {
                return;
            }
            try
            {
                JsonData data = JsonMapper.ToObject(File.ReadAllText(file));
                ReadInts(data, "balances", Balances);
                ReadInts(data, "upgrades", UpgradeLevels);
            }
            catch (Exception e)
            {
                Debug.LogError("Soomla: cannot read " + file + ": " + e.Message);
            }
        }

        private static void ReadInts(JsonData data, string key, Dictionary<string, int> into)
        {
            if (!data.IsObject || !data.Keys.Contains(key) || data[key] == null || !data[key].IsObject)
            {
                return;
            }
            foreach (string k in data[key].Keys)
            {
                into[k] = (int)data[key][k];
            }
        }

        // Written on every change.
        internal static void Save()
        {
            if (file == null)
            {
                return;
            }
            JsonWriter w = new JsonWriter();
            w.PrettyPrint = true;
            w.WriteObjectStart();
            WriteInts(w, "balances", Balances);
            WriteInts(w, "upgrades", UpgradeLevels);
            w.WriteObjectEnd();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, w.ToString());
        }

        private static void WriteInts(JsonWriter w, string key, Dictionary<string, int> values)
        {
            w.WritePropertyName(key);
            w.WriteObjectStart();
            foreach (KeyValuePair<string, int> kv in values)
            {
                w.WritePropertyName(kv.Key);
                w.Write(kv.Value);
            }
            w.WriteObjectEnd();
        }
    }
}
