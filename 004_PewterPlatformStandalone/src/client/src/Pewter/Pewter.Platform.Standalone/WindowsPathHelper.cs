using System;
using System.IO;

namespace Pewter.Platform.Standalone
{
    /// <summary>
    /// This class is used to work out the path to a folder on disk that is secure 
    /// for a third party application to store files on the file system.
    /// </summary>
    /// <remarks>
    /// This class is for use on Windows machines and reports an approriate location in 
    /// the user's documents folder.
    /// </remarks>
    /// <example>
    /// using UnityEngine;
    /// 
    /// public class Example : MonoBehaviour
    /// {
    ///     private string saveLocation;
    ///     void Start()
    ///     {
    ///         WindowsPathHelper windowsHelper = new WindowsPathHelper();
    ///         saveLocation = windowsHelper.GetPersistentDataFolder();
    ///     }
    /// }
    /// </example>
    public class WindowsPathHelper : IUnityPathHelper
    {
        const string SaveFolder = "My Games";

        /// <summary>
        /// Gets the path to the application persistance folder.
        /// </summary>
        /// <returns>A valid path to the application persistance folder.</returns>
        public string GetPersistentDataFolder ()
        {
            return Path.Combine (
                Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments),
                SaveFolder
            );
        }
    }
}
