/*
 * Drives the colour of the Razer Chroma keyboard, mouse, mousepad and headset from inspector
 * flags. Start can set one colour at once and can start a coroutine that sets a second colour
 * after a delay. Each public SetAll method paints all four devices with one colour. Nothing runs
 * when the Chroma SDK is unavailable.
 */
using System.Collections;
using Corale.Colore.Core;
using UnityEngine;
using Color = Corale.Colore.Core.Color;

public class RazerEffect : MonoBehaviour 
{
	/// <summary>
	/// Gates the first group of flags; only the first true flag in the order red, blue, purple,
	/// yellow, white, off is applied.
	/// </summary>
	[SerializeField]private bool colourFromStart;
	
	[SerializeField]private bool red;    
	[SerializeField]private bool blue;
	[SerializeField]private bool purple;
	[SerializeField]private bool yellow;
	[SerializeField]private bool white;
	[SerializeField]private bool off;
	
	/// <summary>
	/// Gates the delayed group, which is read by TimerCall and has no "off" choice.
	/// </summary>
	[SerializeField]private bool timerFromStart;

	[SerializeField]private bool redTimer;    
	[SerializeField]private bool blueTimer;
	[SerializeField]private bool purpleTimer;
	[SerializeField]private bool yellowTimer;
	[SerializeField]private bool whiteTimer;
	/// <summary>
	/// Delay in seconds before TimerCall applies its colour.
	/// </summary>
	[SerializeField]private float time;

    private void Start()
    {
		// Leaving here skips both the immediate colour and the timer coroutine.
		if (!Chroma.SdkAvailable)
		{
			return;
		}

		if (colourFromStart)
		{
			// If red and blue are both ticked, red wins because the else-if chain stops at the
			// first match; if no flag is ticked, nothing changes.
			if (red)
			{
				SetAllRed();
			}
			
			else if (blue)
			{
				SetAllBlue();
			}
			
			else if (purple)
			{
				SetAllPurple();
			}
			
			else if (yellow)
			{
				SetAllYellow();
			}
			
			else if (white)
			{
				SetAllWhite();
			}
			
			else if (off)
			{
				SetAllOff();
			}
		}

		if (timerFromStart)
		{
			StartCoroutine(TimerCall());
		}
    }

	/// <summary>
	/// Waits the configured time, then applies the first ticked timer flag, or does nothing if none
	/// is ticked.
	/// </summary>
	private IEnumerator TimerCall()
	{
		yield return new WaitForSeconds(time);
		
		if (redTimer)
		{
			SetAllRed();
		}
			
		else if (blueTimer)
		{
			SetAllBlue();
		}
			
		else if (purpleTimer)
		{
			SetAllPurple();
		}
			
		else if (yellowTimer)
		{
			SetAllYellow();
		}
			
		else if (whiteTimer)
		{
			SetAllWhite();
		}
	}
	
	/// <summary>
	/// Each setter checks the SDK itself, because public callers can reach it without going through
	/// Start.
	/// </summary>
	public void SetAllRed()
	{
		if (!Chroma.SdkAvailable)
		{
			return;
		}
		Keyboard.Instance.SetAll(Color.Red);
		Mouse.Instance.SetAll(Color.Red);
		Mousepad.Instance.SetAll(Color.Red);
		Headset.Instance.SetAll(Color.Red);
	}

	public void SetAllBlue()
	{
		if (!Chroma.SdkAvailable)
		{
			return;
		}
		Keyboard.Instance.SetAll(Color.Blue);
		Mouse.Instance.SetAll(Color.Blue);
		Mousepad.Instance.SetAll(Color.Blue);
		Headset.Instance.SetAll(Color.Blue);
	}
	
	public void SetAllPurple()
	{
		if (!Chroma.SdkAvailable)
		{
			return;
		}
		Keyboard.Instance.SetAll(Color.Purple);
		Mouse.Instance.SetAll(Color.Purple);
		Mousepad.Instance.SetAll(Color.Purple);
		Headset.Instance.SetAll(Color.Purple);
	}
	
	public void SetAllYellow()
	{
		if (!Chroma.SdkAvailable)
		{
			return;
		}
		Keyboard.Instance.SetAll(Color.Yellow);
		Mouse.Instance.SetAll(Color.Yellow);
		Mousepad.Instance.SetAll(Color.Yellow);
		Headset.Instance.SetAll(Color.Yellow);
	}
	
	public void SetAllWhite()
	{
		if (!Chroma.SdkAvailable)
		{
			return;
		}
		Keyboard.Instance.SetAll(Color.White);
		Mouse.Instance.SetAll(Color.White);
		Mousepad.Instance.SetAll(Color.White);
		Headset.Instance.SetAll(Color.White);
	}
	
	public void SetAllOff()
	{
		if (!Chroma.SdkAvailable)
		{
			return;
		}
		// "Off" is done by setting every device to black.
		Keyboard.Instance.SetAll(Color.Black);
		Mouse.Instance.SetAll(Color.Black);
		Mousepad.Instance.SetAll(Color.Black);
		Headset.Instance.SetAll(Color.Black);
	}
}
