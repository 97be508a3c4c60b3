namespace Pewter.Core.Messaging
{
    /// <summary>
    /// Interface for an object that handles messages from the message bus in Hub.
    /// </summary>
    public interface IMessageSubscriber
    {
        /// <summary>
        /// MessageBus only ever calls this overload; the struct constraint keeps payloads unboxed.
        /// </summary>
        void HandleMessage<T>(int messageType, T data)
            where T : struct;
    }

    /// <summary>
    /// Typed variant; implementers must still supply the generic overload.
    /// </summary>
    public interface IMessageSubscriber<in T> : IMessageSubscriber
        where T : struct
    {
        void HandleMessage(int messageType, T data);
    }
}
