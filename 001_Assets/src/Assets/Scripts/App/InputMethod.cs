namespace Assets.Scripts.App
{
	// The mouse first: InputMethodSwitcher.Start sets Gamepad itself only on consoles.
	public enum InputMethod
	{
		MouseAndKeyboard,
		Gamepad
	}
}
