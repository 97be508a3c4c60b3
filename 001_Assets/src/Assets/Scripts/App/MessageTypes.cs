/*
 * Defines the integer message identifiers used with the message bus. Each static field is a helper
 * that takes the next value from a shared counter when it is constructed and converts implicitly
 * to that int wherever a message type is expected. The numbers come only from construction order,
 * so adding, removing or reordering fields renumbers every field after the change.
 */
using Pewter.Core.Messaging;

namespace Assets.Scripts.App
{
    /// <summary>
    /// Static field initializers run in textual order, so if no other helper was constructed first,
    /// SavesDisabled is 0, SavesEnabled is 1 and LanguageChanged, the twenty-first field, is 20.
    /// </summary>
    public static class MessageTypes
    {
		public static MessageTypeHelper SavesDisabled = new MessageTypeHelper();
		public static MessageTypeHelper SavesEnabled = new MessageTypeHelper();
		public static MessageTypeHelper XboxUserEngaged = new MessageTypeHelper();
		public static MessageTypeHelper XboxUserChangedWhileSuspended = new MessageTypeHelper();
		public static MessageTypeHelper MusicVolumeChanged = new MessageTypeHelper();
		public static MessageTypeHelper SfxVolumeChanged = new MessageTypeHelper();
		public static MessageTypeHelper DialogueVolumeChanged = new MessageTypeHelper();
		public static MessageTypeHelper SubtitleSettingChanged = new MessageTypeHelper();
        public static MessageTypeHelper InGameMenuOpened = new MessageTypeHelper();
        public static MessageTypeHelper InGameMenuClosed = new MessageTypeHelper();
        public static MessageTypeHelper ModalDialogueOpened = new MessageTypeHelper();
        public static MessageTypeHelper ModalDialogueClosed = new MessageTypeHelper();
		public static MessageTypeHelper ModalDialogueOpening = new MessageTypeHelper();
		public static MessageTypeHelper InputMethodChanged = new MessageTypeHelper();
		public static MessageTypeHelper GamePaused = new MessageTypeHelper();
		public static MessageTypeHelper GameResumed = new MessageTypeHelper();
		public static MessageTypeHelper NewGameStarted = new MessageTypeHelper();
		public static MessageTypeHelper PreviousGameContinued = new MessageTypeHelper();
		public static MessageTypeHelper GameQuit = new MessageTypeHelper();
		public static MessageTypeHelper InventoryItemUsedOnWorldItem = new MessageTypeHelper();
        public static MessageTypeHelper LanguageChanged = new MessageTypeHelper();
    }


    public class MessageTypeHelper
    {
        /// <summary>
        /// Shared by all instances and starting at 0; the post-increment hands out the current
        /// value and then advances it.
        /// </summary>
        static int MessageTypeIndex;
        int _messageType;

        public MessageTypeHelper()
        {
            _messageType = MessageTypeIndex++;
        }

        public static implicit operator int(MessageTypeHelper messageType)
        {
			// Converting a null helper throws NullReferenceException here.
			return messageType._messageType;
        }
    }
}
