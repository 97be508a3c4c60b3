using System;
using System.IO;

namespace Pewter.Platform.Standalone
{
    /// <summary>
    /// This class is used to work out the path to a folder on disk that is secure 
    /// for a third party application to store files on the file system.
    /// </summary>
    /// <remarks>
    /// This class is for use on Linux machines and reports an approriate location in 
    /// the file system using the XDG base directory conventions.
    /// </remarks>
    /// <example>
    /// using UnityEngine;
    /// 
    /// public class Example : MonoBehaviour
    /// {
    ///     private string saveLocation;
    ///     void Start()
    ///     {
    ///         LinuxPathHelper linuxHelper = new LinuxPathHelper();
    ///         saveLocation = linuxHelper.GetPersistentDataFolder();
    ///     }
    /// }
    /// </example>
    public class LinuxPathHelper : IUnityPathHelper
    {
        /// <summary>
        /// https://developer.gnome.org/glib/stable/glib-Miscellaneous-Utility-Functions.html#g-get-user-data-dir
        /// </summary>
        const string HomeEnvVariable = "HOME";

        /// <summary>
        /// https://developer.gnome.org/glib/stable/glib-Miscellaneous-Utility-Functions.html#g-get-user-data-dir
        /// </summary>
        const string XdgDataHomeEnvVariable = "XDG_DATA_HOME";

        const string LinuxSaveLocation = ".local/share";

        /// <summary>
        /// Gets the path to the application persistance folder.
        /// </summary>
        /// <returns>A valid path to the application persistance folder.</returns>
        public string GetPersistentDataFolder ()
        {
            // XDG_DATA_HOME takes priority over HOME, and its value is returned as is, with
            // nothing appended.
            string saveLocation = Environment.GetEnvironmentVariable (XdgDataHomeEnvVariable);
            // An empty value counts as unset, so it falls through to the HOME-based default.
            if (!string.IsNullOrEmpty (saveLocation))
            {
                return saveLocation;
            }

            saveLocation = Environment.GetEnvironmentVariable (HomeEnvVariable);
            
            // The ?? "" keeps Path.Combine from throwing ArgumentNullException when HOME is unset.
            // With HOME=/home/u the result is /home/u/.local/share.
            return Path.Combine (
                saveLocation ?? "", 
                LinuxSaveLocation
            );
        }
    }
}
