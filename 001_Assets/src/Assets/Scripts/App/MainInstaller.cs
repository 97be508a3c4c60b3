/*
 * Registers app-wide services with the Zenject container: one shared input wrapper that is also
 * ticked each frame, the input method switcher found or created in the scene, game settings kept
 * across scenes, prefab-based factories for the pause menu, settings screen and modal dialogue, a
 * ticking pause menu opener and a string localiser. The localiser resolves GameSettings from the
 * container, so InstallGameSettings must run before that last binding.
 */
using UnityEngine;
using Zenject;
using Assets.Scripts.Utils;
using Assets.Scripts.Scenes;
using Assets.Scripts.App.Localisation;

namespace Assets.Scripts.App
{
    public class MainInstaller : MonoInstaller
    {
        string _settingPrefab = "Prefabs/Settings";

        public override void InstallBindings()
        {
            InputWrapper inputWrapper = new InputWrapper();
			// The same instance is bound as itself and as ITickable, so the object Zenject ticks
			// is the one every consumer gets injected.
			Container.Bind<InputWrapper>().FromInstance(inputWrapper).AsSingle();
			Container.Bind<ITickable>().FromInstance(inputWrapper).AsSingle();

            InstallInputMethodSwitcher();
            InstallGameSettings();
            Container.BindFactory<PauseMenuUI, PauseMenuUI.Factory>().FromPrefab(Resources.Load<GameObject>("Prefabs/PauseMenu"));
            Container.BindFactory<GameSettingsUI, GameSettingsUI.Factory>().FromPrefab(Resources.Load<GameObject>(_settingPrefab));
            Container.BindFactory<ModalDialogue, ModalDialogue.Factory>().FromPrefab(Resources.Load<GameObject>("Prefabs/ModalDialogue"));
            PauseMenuOpener opener = new PauseMenuOpener();
            Container.BindAllInterfacesAndSelf<PauseMenuOpener>().FromInstance(opener);
            // The opener is built with new rather than by the container, so its [Inject] factory
            // field is only filled by this call.
            Container.Inject(opener);
            Container.Bind<StringLocaliser>().FromInstance(new StringLocaliser(Container.Resolve<GameSettings>())).AsSingle();
        }

        private void InstallInputMethodSwitcher()
        {
            var switchObject = GameObject.Find("InputMethodSwitcher") ?? new GameObject("InputMethodSwitcher");
            if (switchObject.GetComponent<InputMethodSwitcher>() == null) switchObject.AddComponent<InputMethodSwitcher>();
            Container.Bind<InputMethodSwitcher>().FromInstance(switchObject.GetComponent<InputMethodSwitcher>()).AsSingle();
            // Injected by hand because the component was added with AddComponent, not created by
            // the container.
            Container.Inject(switchObject.GetComponent<InputMethodSwitcher>());
        }

        public void InstallGameSettings()
		{
			// Skips binding when this container already holds GameSettings, so a second call adds
			// no duplicate binding.
			if (!Container.HasBinding<GameSettings>())
			{
				// Since the GameSettings object needs to be shared between scenes, we'll use a container to store the instance.
				if (GameSettingsContainer.Settings == null)
				{
					GameSettingsContainer.Settings = new GameSettings();
  				}

				Container.Bind<GameSettings>().FromInstance(GameSettingsContainer.Settings).AsSingle();
			}
		}
    }
}
