// Stand-in for Corale.Colore (the Razer Chroma SDK wrapper), written for this project from its caller
// (RazerEffect.cs), not Colore's source. The Razer SDK is a device driver that is not on this machine:
// Chroma.SdkAvailable is false unless a test sets it. Each device (Keyboard, Mouse, Mousepad, Headset)
// keeps the colour last set on it in Current, null if none, so a test can read what the game lit.
namespace Corale.Colore.Core
{
	public struct Color
	{
		public readonly byte R;
		public readonly byte G;
		public readonly byte B;

		public Color(byte red, byte green, byte blue)
		{
			R = red;
			G = green;
			B = blue;
		}

		public static readonly Color Black = new Color(0, 0, 0);
		public static readonly Color Blue = new Color(0, 0, 255);
		public static readonly Color Purple = new Color(128, 0, 128);
		public static readonly Color Red = new Color(255, 0, 0);
		public static readonly Color White = new Color(255, 255, 255);
		public static readonly Color Yellow = new Color(255, 255, 0);

		public override string ToString()
		{
			return "Color(" + R + ", " + G + ", " + B + ")";
		}
	}

	public static class Chroma
	{
		/// <summary>Whether the Razer SDK is installed. False here (there is no driver); a test may set it.</summary>
		public static bool SdkAvailable { get; set; }

		/// <summary>Not Colore API: SdkAvailable false and no colour on any device, for a fresh test.</summary>
		public static void Reset()
		{
			SdkAvailable = false;
			Keyboard.Instance.Current = null;
			Mouse.Instance.Current = null;
			Mousepad.Instance.Current = null;
			Headset.Instance.Current = null;
		}
	}

	/// <summary>A Chroma device: it remembers the colour it was last set to.</summary>
	public abstract class Device
	{
		/// <summary>The colour last given to SetAll, or null if none has been.</summary>
		public Color? Current { get; internal set; }

		public void SetAll(Color color)
		{
			// Only stores the colour, where Colore's SetAll lights the device.
			Current = color;
		}
	}

	public sealed class Keyboard : Device
	{
		public static readonly Keyboard Instance = new Keyboard();

		private Keyboard()
		{
		}
	}

	public sealed class Mouse : Device
	{
		public static readonly Mouse Instance = new Mouse();

		private Mouse()
		{
		}
	}

	public sealed class Mousepad : Device
	{
		public static readonly Mousepad Instance = new Mousepad();

		private Mousepad()
		{
		}
	}

	public sealed class Headset : Device
	{
		public static readonly Headset Instance = new Headset();

		private Headset()
		{
		}
	}
}
