// Engine stand-in: UnityEngine.SystemInfo (a device id kept in a file under the data folder).
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // Made once per data folder and kept there, so it stays the same across runs.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device-id");
                if (File.Exists(path))
                {
                    string id = File.ReadAllText(path).Trim();
                    if (id.Length > 0)
                    {
                        return id;
                    }
                }
                string made = Guid.NewGuid().ToString().ToUpperInvariant();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, made);
                return made;
            }
        }
    }
}
