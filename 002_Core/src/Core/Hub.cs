/*
 * Holds shared core services for the whole program. The coroutine host and the message bus are
 * created the first time they are read. The platform must be passed to SetPlatform before Platform
 * is read, or reading it throws. Every caller gets the same cached instances.
 */
namespace Pewter.Core
{
    using System;
    using Platform;
    using Pewter.Core.Messaging;
    using UnityEngine;

    /// <summary>
    /// Provides static references to core services.
    /// </summary>
    public static class Hub
    {
        private static CoroutineManager _coroutineManager;
        private static IPlatform _platform;
        private static MessageBus _messageBus;

        /// <summary>
        /// Gets the coroutine manager.
        /// </summary>
        public static CoroutineManager CoroutineManager
        {
            get
            {
                CoroutineManager coroutineManager = _coroutineManager;
                // UnityEngine.Object overloads ==, so a destroyed CoroutineManager also counts as
                // null here and is replaced by a new GameObject.
                if (coroutineManager == null)
                {
                    coroutineManager = new GameObject().AddComponent<CoroutineManager>();
                    coroutineManager.name = "_CoroutineManager";
                    _coroutineManager = coroutineManager;
                }
                return coroutineManager;
            }
        }

        /// <summary>
        /// Gets the platform layer.
        /// </summary>
        public static IPlatform Platform
        {
            get
            {
                // Throwing instead of returning null makes a missing SetPlatform call fail at the
                // first platform access, with setup guidance.
                if (_platform == null)
                {
                    throw new InvalidOperationException("You need to use Hub.SetPlatform(...) to set a platform before you can use platform features. There should be multiple startup scenes in your project, one for each supportedplatform, where you can create the right platform instance and pass it to SetPlatform. Make sure that you have set the right startup scene as the first scene in the project.");
                }
                return _platform;
            }
        }

        /// <summary>
        /// Gets the persistent message bus for listening to message events.
        /// </summary>
        public static MessageBus MessageBus
        {
            // The bus is built on first access and kept for the rest of the run, so subscriptions
            // persist across callers.
            get { return _messageBus ?? (_messageBus = new MessageBus()); }
        }

        /// <summary>
        /// Sets the platform.
        /// </summary>
        /// <param name="platform">The platform.</param>
        public static void SetPlatform(IPlatform platform)
        {
            // The value is not checked, so passing null makes Platform throw again on its next
            // read.
            _platform = platform;
        }
    }
}
