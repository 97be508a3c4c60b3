namespace Assets.Scripts.App
{
	// English first: ShedLightSwitch compares CurrentLanguage with 0. The rest follow Translation's constructor.
	public enum Language
	{
		English,
		French,
		German,
		Spanish,
		Russian,
		Portuguese
	}
}
