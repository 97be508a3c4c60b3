namespace Pewter.Platform.Standalone
{
    /// <summary>
    /// This interface is used to work out the path to a folder on disk that is secure 
    /// for a third party application to store files on the file system.
    /// </summary>
    /// <example>
    /// This class is for use on any Unity platform:
    /// 
    /// using UnityEngine;
    /// 
    /// public class Example : MonoBehaviour
    /// {
    ///     private string saveLocation;
    ///     void Start()
    ///     {
    ///         IUnityPathHelper helper;
    ///         switch(Application.platform)
    ///         {
    ///             case RuntimePlatform.WindowsPlayer:
    ///                 helper = new WindowsPathHelper();
    ///                 break;
    ///             case RuntimePlatform.OSXPlayer:
    ///                 helper = new MacPathHelper();
    ///                 break;
    ///             default:
    ///                 helper = new NativePathHelper();
    ///                 break;
    ///         }
    ///         saveLocation = helper.GetPersistentDataFolder();
    ///     }
    /// }
    /// </example>
    public interface IUnityPathHelper
    {
        /// <summary>
        /// Implementations only return a base folder path. They never create it or add an
        /// application-specific subfolder, so callers should append their own folder name and
        /// create the directory before writing.
        /// </summary>
        string GetPersistentDataFolder ();
    }
}
