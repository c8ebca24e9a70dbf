using UnityEngine;

namespace ObleDor.Data
{
    /// <summary>
    /// A singleton class that instantiates itself if to generic passed in parameter is null.
    /// Automatically destroys a dublicate instance creation if detected.
    /// </summary>
    /// <typeparam name="T">Generic type forcing singleton of this monobehaviour type.</typeparam>
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        /// <summary>
        /// Sets whether if singleton will persistent until the game is once again destroyed.
        /// </summary>
        public bool persistent = false;

        /// <summary>
        /// Returns existing singleton instance.
        /// </summary>
        public static T Instance { get; private set; }

        /// <summary>
        /// Return the name of template type param.
        /// </summary>

        public string TypeName { get; private set; }

        /// <summary>
        /// Return if this is active.
        /// </summary>
        public static bool IsActive
        {
            get
            {
                return Instance != null;
            }
        }

        /// <summary>
        /// Initialising class.
        /// Generates singleton of type T.
        /// </summary>
        void Awake()
        {
            // Set before the duplicate check, so even a duplicate about to be destroyed gets
            // TypeName.
            TypeName = typeof(T).FullName;
            if (Instance != null)
            {
                if (Instance != this)
                {
                    // Destroys the whole GameObject of the duplicate, including any other
                    // components on it.
                    GameObject.Destroy(gameObject);
                }
                return;
            }

            // Null if T is not this subclass's own type, leaving Instance unset and IsActive
            // false.
            Instance = this as T;
            if (persistent)
            {
                // Only the root takes effect for DontDestroyOnLoad, so a persistent singleton
                // should sit on a root object.
                DontDestroyOnLoad(gameObject);
            }
            // Subclasses set up in Init, which runs only on the instance that wins the slot.
            Init();
        }

        /// <summary>
        /// Validates singleton of this type.
        /// </summary>
        void OnDestroy()
        {
            // A destroyed duplicate never touches the registered instance or calls DoDestroy.
            if (Instance == this)
            {
                DoDestroy();
                Instance = null;
            }
        }

        protected virtual void Init() { }

        protected virtual void DoDestroy() { }
    }
}
