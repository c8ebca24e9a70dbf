// Stand-in for Unity's engine types: Application. Quit only sets quitRequested, which the host reads.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool quitRequested { get; internal set; }

        public static bool isPlaying => true;

        public static string dataPath => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        // GAME_PERSISTENT_DATA_PATH when set, read on every access.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StoreGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            quitRequested = true;
        }
    }
}
