/*
 * Shows a modal message with optional OK and Cancel buttons. Show fills in the labels, hides any
 * button whose label is empty, records the current UI selection, pauses audio, and broadcasts
 * GamePaused. Pressing OK, Cancel or joystick button 1 stores Result and clears IsActive without
 * destroying the dialogue. OnDestroy restores the recorded selection, and it broadcasts
 * GameResumed and unpauses audio only when no object tagged ModalDialogue remains and the cursor
 * manager's inventory is not on display.
 */
using Debug = UnityEngine.Debug;
using System;
using Assets.Scripts.App;
using Pewter.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.Scenes
{
	public class ModalDialogue : MonoBehaviour
	{
		/// <summary>
		/// Zenject factory, used by Menu to create dialogues through injection.
		/// </summary>
		public class Factory : Factory<ModalDialogue>
		{
		}

		[SerializeField]
		Text _messageText;
		[SerializeField]
		Text _okText;
		[SerializeField]
		Text _cancelText;
		[SerializeField]
		private Button _okButton;
		[SerializeField]
		private Button _cancelButton;
		/// <summary>
		/// Label colour applied when the pointer leaves a button; on enter, the label turns white.
		/// </summary>
		[SerializeField]
		private Color _deslectedButtonColor;
		[SerializeField]
		private Image _backgroundImage;

		/// <summary>
		/// True from Show until OK or Cancel is pressed.
		/// </summary>
		private bool _isActive;
		/// <summary>
		/// Recorded in Show before the selection is cleared, and re-selected in OnDestroy.
		/// </summary>
		private GameObject _previouslySelectedUIItem;

		public event EventHandler OkClicked;
		public event EventHandler CancelClicked;

		public bool IsActive
		{
			get { return _isActive; }
		}

		public ModalDialogueResult Result { get; set; }

		public void Start()
		{
			var inputMethodSwitcher = FindObjectOfType<InputMethodSwitcher>();

			// Gamepad users start on OK; mouse users get no preselected button.
			if (EventSystem.current != null && inputMethodSwitcher != null && inputMethodSwitcher.CurrentInputMethod == InputMethod.Gamepad)
				EventSystem.current.SetSelectedGameObject(_okButton.gameObject);

			// A 1×1 white sprite lets the Image colour tint the whole background evenly.
			var texture = new Texture2D(1, 1);
			texture.SetPixel(0, 0, Color.white);
			_backgroundImage.sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.one);
		}

		void Update()
		{
			// Joystick button 1 is checked every frame and acts as Cancel.
			if (Input.GetKeyDown(KeyCode.Joystick1Button1))
			{
				OnCancelPressed();
			}
		}

		public void OnDestroy()
		{
			// select the previously active UI button so don't lose focus
			if (_previouslySelectedUIItem != null && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(_previouslySelectedUIItem);

			// Resuming requires a main camera with a CursorManager whose inventory is hidden;
			// without Camera.main or that component, the game stays paused.
			var modalDialogues = GameObject.FindGameObjectsWithTag("ModalDialogue");
			var cursorController = Camera.main == null ? null : Camera.main.GetComponent<CursorManager>();

			if ((modalDialogues != null && modalDialogues.Length == 0) && (cursorController != null && !cursorController.inventoryOnDisplay))
			{
				Hub.MessageBus.BroadcastMessage((int)MessageTypes.GameResumed);

				AudioListener.pause = false;
			}
		}

		public ModalDialogue Show(string message, string okButtonText = "", string cancelButtonText = "")
		{
			// Audio stays paused until OnDestroy's resume conditions are met or Menu.Start clears
			// it.
			AudioListener.pause = true;

			var modalDialogue = gameObject.GetComponent<ModalDialogue>();

			// If the scene has no EventSystem, one is created with a forced input module, so the
			// dialogue's buttons can still receive input.
			if (EventSystem.current == null)
			{
				var eventSystem = new GameObject("EventSystem");
				eventSystem.AddComponent<EventSystem>();

				var standaloneInputModule = eventSystem.AddComponent<CustomStandaloneInputModule>();
				standaloneInputModule.forceModuleActive = true;

				var touchInput = gameObject.AddComponent<TouchInputModule>();
				touchInput.forceModuleActive = true;
			}

			if (EventSystem.current != null)
				modalDialogue._previouslySelectedUIItem = EventSystem.current.currentSelectedGameObject;

			// Each label must have a FontAdjuster; a missing one makes GetComponent return null
			// and this call throw.
			modalDialogue._okText.GetComponent<FontAdjuster>().ChangeFont();
			modalDialogue._cancelText.GetComponent<FontAdjuster>().ChangeFont();
			modalDialogue._messageText.GetComponent<FontAdjuster>().ChangeFont();

			// Empty strings leave the label text set in the prefab.
			SetElementText(modalDialogue._okText, okButtonText);
			SetElementText(modalDialogue._cancelText, cancelButtonText);
			SetElementText(modalDialogue._messageText, message);
			// For example, Show("Saved", "OK") keeps OK and hides the Cancel button's parent
			// object.
			DisableEmptyButtons(okButtonText, cancelButtonText, modalDialogue);

			modalDialogue._isActive = true;
			DeselectAnySelectedUIElements();
			Hub.MessageBus.BroadcastMessage((int)MessageTypes.GamePaused);

			return modalDialogue;
		}

		public void OnOkPressed()
		{
			// Only records the choice; destroying the dialogue is left to the caller.
			Result = ModalDialogueResult.Ok;
			_isActive = false;
		}

		public void OnCancelPressed()
		{
			Result = ModalDialogueResult.Cancel;
			_isActive = false;
		}

		public void OnOkPointerEnter(BaseEventData eventData)
		{
			_okText.color = Color.white;
		}

		public void OnOkPointerExit(BaseEventData eventData)
		{
			_okText.color = _deslectedButtonColor;
		}

		public void OnCancelPointerEnter(BaseEventData eventData)
		{
			_cancelText.color = Color.white;
		}

		public void OnCancelPointerExit(BaseEventData eventData)
		{
			_cancelText.color = _deslectedButtonColor;
		}

		private static void DisableEmptyButtons(string okButtonText, string cancelButtonText, ModalDialogue modalDialogue)
		{
			if (modalDialogue == null)
				throw new ArgumentNullException("modalDialogue is null");

		    var okText = modalDialogue._okText;
		    // The label's parent is the button object, so deactivating it hides the whole button.
		    if (okText != null && okText.rectTransform != null &&
		        okText.rectTransform.parent != null &&
		        okText.rectTransform.parent.gameObject != null &&
		        string.IsNullOrEmpty(okButtonText))
		    {
		        okText.rectTransform.parent.gameObject.SetActive(false);
		    }

		    var cancelText = modalDialogue._cancelText;
		    if (cancelText != null && cancelText.rectTransform != null &&
		        cancelText.rectTransform.parent != null &&
		        cancelText.rectTransform.parent.gameObject != null &&
		        string.IsNullOrEmpty(cancelButtonText))
		    {
		        cancelText.rectTransform.parent.gameObject.SetActive(false);
		    }
		    
		}

		private static void SetElementText(Text element, string message)
		{
			// Null or empty text leaves the element's current text unchanged.
			if (!string.IsNullOrEmpty(message))
				element.text = message;
		}

		private static void DeselectAnySelectedUIElements()
		{
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(null);
		}
	}
}
