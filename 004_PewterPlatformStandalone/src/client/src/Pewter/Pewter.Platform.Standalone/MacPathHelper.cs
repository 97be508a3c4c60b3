using System;
using System.IO;

namespace Pewter.Platform.Standalone
{
    /// <summary>
    /// This class is used to work out the path to a folder on disk that is secure 
    /// for a third party application to store files on the file system.
    /// </summary>
    /// <remarks>
    /// This class is for use on MAC machines and reports an approriate location in 
    /// the file system using MAC best practices.
    /// </remarks>
    /// <example>
    /// using UnityEngine;
    /// 
    /// public class Example : MonoBehaviour
    /// {
    ///     private string saveLocation;
    ///     void Start()
    ///     {
    ///         MacPathHelper macHelper = new MacPathHelper();
    ///         saveLocation = macHelper.GetPersistentDataFolder();
    ///     }
    /// }
    /// </example>
    public class MacPathHelper : IUnityPathHelper
    {
        /// <summary>
        /// The embedded forward slash is passed through unchanged by Path.Combine, which is fine on
        /// macOS.
        /// </summary>
        const string SaveFolder = "Library/Application Support";
        const string HomeEnvVariable = "HOME";

        /// <summary>
        /// Gets the path to the application persistance folder.
        /// </summary>
        /// <returns>A valid path to the application persistance folder.</returns>
        public string GetPersistentDataFolder ()
        {
            // The ?? "" keeps Path.Combine from throwing ArgumentNullException when HOME is unset.
            // With HOME=/Users/u the result is /Users/u/Library/Application Support.
            return Path.Combine (
                Environment.GetEnvironmentVariable (HomeEnvVariable) ?? "", 
                SaveFolder
            );
        }
    }
}
