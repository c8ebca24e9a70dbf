using UnityEngine;
using ObleDor.Debug;

namespace ObleDor.Data
{
    /// <summary>
    /// A library of strings. See the Library class for more details.
    /// </summary>
    public abstract class StringLibrary : Library<StringLibrary>
    {
        /// <summary>
        /// An array of preset strings you wish to have accessed.
        /// This is edited and validated via the editor.
        /// </summary>
        public string[] strings;
    }
}
