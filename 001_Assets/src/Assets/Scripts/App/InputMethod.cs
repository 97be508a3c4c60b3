namespace Assets.Scripts.App
{
	public enum InputMethod
	{
		Gamepad,
		MouseAndKeyboard
	}
}
