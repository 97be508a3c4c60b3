using UnityEngine;
using Random = System.Random;

namespace Trials.Cave {
public class Button : MonoBehaviour
{
	/// <summary>
	/// Must match myGlow's active state, since both hover methods decide what to do from this flag
	/// alone.
	/// </summary>
	public bool Glowing;
	public GameObject myGlow;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void	OnHover()
	{
		// Repeated hover calls while already glowing change nothing.
		if(Glowing == true)
		{
			return;
		}

		// Turn on Glow
		if(Glowing == false)
		{
			myGlow.gameObject.SetActive(true);
			Glowing = true;
		}
	}

	public void NotHover()
	{
		// if we aren.t glowing then dont do this
		if (Glowing == false)
		{
			return;
		}

		// Turn OFF Glow
		if(Glowing == true)
		{
			myGlow.gameObject.SetActive(false);
			Glowing = false;
		}

	}

}
}
