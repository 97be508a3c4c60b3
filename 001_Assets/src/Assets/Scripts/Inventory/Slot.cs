using UnityEngine;
using UnityEngine.UI;

// One inventory button: InventoryManager.FindAFreeSlot fills it and shows currentTexture on its Image;
// highlighting swaps in HighlightedTexture and writes the item's description under the inventory.
public class Slot : MonoBehaviour
{
	public string currentItem;
	public string cursorText;
	public string itemDescription;
	public Sprite currentTexture;
	public Sprite HighlightedTexture;
	public bool inUse;
	public GameObject itemDescriber;

	public void SetToHighlighted()
	{
		if (!inUse)
		{
			return;
		}
		SetSprite(HighlightedTexture);
		Describe(itemDescription);
	}

	public void NotHighlighted()
	{
		if (inUse)
		{
			SetSprite(currentTexture);
		}
		Describe(string.Empty);
	}

	// InventoryManager calls this on every slot, used or not, before it highlights the one it selects.
	public void SetToControllerNotHighlighted()
	{
		NotHighlighted();
	}

	public void EmptyThisSlot()
	{
		inUse = false;
		currentItem = string.Empty;
		cursorText = string.Empty;
		itemDescription = string.Empty;
		currentTexture = null;
		HighlightedTexture = null;

		Image image = GetComponent<Image>();
		if (image != null)
		{
			image.sprite = null;
			image.enabled = false;
		}
		Describe(string.Empty);
	}

	private void SetSprite(Sprite sprite)
	{
		Image image = GetComponent<Image>();
		if (image != null)
		{
			image.sprite = sprite;
		}
	}

	private void Describe(string description)
	{
		if (itemDescriber != null)
		{
			itemDescriber.GetComponent<Text>().text = description;
		}
	}
}
