using System.IO;
using UnityEngine;

namespace ObleDor.IO
{
    /// <summary>
    /// Builds file paths and reads and writes whole text files.
    /// </summary>
    public static class FileIO
    {
        public static string UseApplicationDirectory(string file)
        {
            return UseSpecificDirectory(Application.persistentDataPath, file);
        }

        public static string UseSpecificDirectory(string directory, string file)
        {
            return Path.Combine(directory, file);
        }

        /// <summary>
        /// False, with a null text, when there is no such file.
        /// </summary>
        public static bool GetTextFromFile(string path, out string text)
        {
            if (!File.Exists(path))
            {
                text = null;
                return false;
            }

            text = File.ReadAllText(path);
            return true;
        }

        public static void WriteToFile(string path, string text)
        {
            File.WriteAllText(path, text);
        }
    }
}
