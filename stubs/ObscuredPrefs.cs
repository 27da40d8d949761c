// Stand-in for the anti-cheat library's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes), the
// game's save store: values live in memory, are read on first use from a plain text file in the
// working directory and written there by Save. Nothing is obscured.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        const string FilePath = "prefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                return values ??= File.Exists(FilePath)
                    ? File.ReadLines(FilePath).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
                    : new Dictionary<string, int>();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out int value) ? value : defaultValue; }

        public static bool GetBool(string key, bool defaultValue = false) { return Values.TryGetValue(key, out int value) ? value != 0 : defaultValue; }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void SetBool(string key, bool value) { Values[key] = value ? 1 : 0; }

        public static void Save() { File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "\t" + pair.Value)); }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(FilePath);
        }
    }
}
