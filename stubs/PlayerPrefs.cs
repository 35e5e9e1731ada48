// Stand-in for UnityEngine.PlayerPrefs and UnityEngine.SceneManagement.SceneManager: integers kept
// in a small file that the host names; a scene load happens at the end of the frame.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, int> values = new Dictionary<string, int>();

        internal static void Open(string file)
        {
            path = file;
            values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }

        /// <summary>0 for a missing key.</summary>
        public static int GetInt(string key) => values.GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Only scene 0 is built, by the builder that the host registered.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.loadPending = true;
    }
}
