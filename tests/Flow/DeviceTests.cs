using Corale.Colore.Core;
using UnityEngine;
using Xunit;
using Color = Corale.Colore.Core.Color;

namespace Game.Tests.Flow
{
	public class DeviceTests : FlowTest
	{
		private static readonly Device[] Devices = { Keyboard.Instance, Mouse.Instance, Mousepad.Instance, Headset.Instance };

		// A RazerEffect as a scene holds it: red from the start, blue after two seconds.
		private static void RedThenBlue()
		{
			var go = new GameObject("Razer");
			go.SetActive(false);
			var razer = go.AddComponent<RazerEffect>();
			Set(razer, "colourFromStart", true);
			Set(razer, "red", true);
			Set(razer, "timerFromStart", true);
			Set(razer, "blueTimer", true);
			Set(razer, "time", 2f);
			go.SetActive(true);
		}

		[Fact]
		public void RazerEffectLightsEveryDeviceAtStartAndAfterItsTimerOnlyWhenTheSdkIsThere()
		{
			RedThenBlue();
			EngineHost.RunFor(3f);
			Assert.All(Devices, device => Assert.Null(device.Current));

			Chroma.SdkAvailable = true;
			RedThenBlue();
			EngineHost.RunFrame();
			Assert.All(Devices, device => Assert.Equal(Color.Red, device.Current));
			EngineHost.RunFor(2f);
			Assert.All(Devices, device => Assert.Equal(Color.Blue, device.Current));
		}

		[Fact]
		public void CaptureReturnsATextureOfTheScreenOrOfTheZoneMovedByItsOffset()
		{
			EngineHost.ScreenWidth = 640;
			EngineHost.ScreenHeight = 360;

			var screen = RenderTextureFree.Capture();
			var zone = RenderTextureFree.Capture(new Rect(0, 0, 100, 50), 10, 5);

			Assert.IsType<Texture2D>(screen);
			Assert.Equal(new[] { 640, 360 }, new[] { screen.width, screen.height });
			Assert.Equal(new[] { 110, 55 }, new[] { zone.width, zone.height });
		}
	}
}
