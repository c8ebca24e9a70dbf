using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ObleDor.Data
{
    /// <summary>
    /// MonoBehaviour that contains libraries under different paths.
    /// </summary>
    public class LibraryLoader : MonoBehaviour
    {
        /// <summary>
        /// Cleared in OnDestroy so the next Instance access loads a fresh copy.
        /// </summary>
        private static LibraryLoader instance;

        private Dictionary<string, BaseLibrary> libraries = new Dictionary<string, BaseLibrary>();

        /// <summary>
        /// Returns the library of the given name from the resources libraries folder, loading and caching it if needed.
        /// </summary>
        /// <typeparam name="T">The template type to fetch a meta library for.</typeparam>
        /// <param name="name">The name of the library to load.</param>
        /// <returns>The loaded library, or null if none could be loaded.</returns>
        public Library<T> GetLibrary<T>(string name) where T : ScriptableObject
        {
            BaseLibrary lib;
            // Results are cached by name; a failed load is not cached and is retried next time.
            if (!libraries.TryGetValue(name, out lib))
            {
                lib = Resources.Load<BaseLibrary>("libraries/" + name);
                
                if(null == lib)
                {
                    return null;
                }
                
                // We want to make sure this doesn't destroy!
                GameObject.DontDestroyOnLoad(lib);
                
                libraries.Add(name, lib);
            }
            
            // Returns null if the asset is a library of a different T, even though it remains
            // cached under this name.
            return lib as Library<T>;
        }

        /// <summary>
        /// Loads the LibraryLoader singleton.
        /// </summary>
        public static LibraryLoader Instance
        {
            get
            {
                if (null == instance)
                {
                    // Loads the prefab asset from Resources without instantiating it, so the
                    // instance is the asset itself.
                    instance = Resources.Load<LibraryLoader>("librariesLoader");
                    DontDestroyOnLoad(instance);
                }

                return instance;
            }
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
