using UnityEngine;

namespace ObleDor.Data
{
    /// <summary>
    /// Base class for generic purposes when utilising generic Library class.
    /// </summary>
    public abstract class BaseLibrary: ScriptableObject
    {
        // template class.
    }

    /// <summary>
    /// Flexible enumerationless scriptable object class for allowing developers to create dyanmic enumeration lists where in code access them like an enumeration.
    /// This class uses a singleton pattern i.e Instance. You are should sub-class this class, and instantiate relevant asset files.
    /// Note: This class has been split up into is different sub-classes to avoid generic assignment errors.
    /// This does create more classes, but does allow the creation of Library backed enums with any C# understood data type.
    /// For example, StringLibrary, Vector3Library, QuaternionLibrary etc.
    /// 
    /// Note: This requires a folder in the asset's root folder called 'Resources'.
    /// </summary>
    /// <typeparam name="T">The sub-class of this base class to then load in via its singleton.</typeparam>
    public abstract class Library<T> : BaseLibrary where T : ScriptableObject
    {
        /// <summary>
        /// A name to give to this library instance. This is useful for seeing which library has a collision if a loading error occurs.
        /// </summary>
        [SerializeField]
        private string libraryName;

        /// <summary>
        /// Static per closed generic type, so each T caches its own instance.
        /// </summary>
        private static T instance = null;

        /// <summary>
        /// Returns a loaded instanced version of a library.
        /// This object will be dontdestroyonload instead to maintain singleton of library data.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (null == instance)
                {
                    // Retried on every access while the asset is missing, since instance stays
                    // null.
                    Load();
                }

                return instance;
            }
        }

        public static void Load()
        {
            if (null == instance)
            {
                // Loads from a Resources path equal to T's full type name including namespace; a
                // missing asset leaves instance null.
                instance = Resources.Load<T>(typeof(T).ToString());
                // DontDestroyOnLoad is called even when the load found nothing.
                DontDestroyOnLoad(instance);
            }
        }
    }
}
