using UnityEngine;

namespace Pewter.Platform.Standalone
{
    /// <summary>
    /// This class is used to work out the path to a folder on disk that is secure 
    /// for a third party application to store files on the file system.
    /// </summary>
    /// <remarks>
    /// This class is for use on any Unity platform and reports the location in 
    /// the file system that Unity provides for persistent data.
    /// </remarks>
    /// <example>
    /// using UnityEngine;
    /// 
    /// public class Example : MonoBehaviour
    /// {
    ///     private string saveLocation;
    ///     void Start()
    ///     {
    ///         NativePathHelper nativeHelper = new NativePathHelper();
    ///         saveLocation = nativeHelper.GetPersistentDataFolder();
    ///     }
    /// }
    /// </example>
    public class NativePathHelper : IUnityPathHelper
    {
        /// <summary>
        /// Gets the path to the application persistance folder.
        /// </summary>
        /// <returns>A valid path to the application persistance folder.</returns>
        public string GetPersistentDataFolder ()
        {
            // This is the only helper that needs UnityEngine at runtime. Unity picks the folder
            // per platform and application, while the other helpers build a shared base path from
            // the environment.
            return Application.persistentDataPath;
        }
    }
}
