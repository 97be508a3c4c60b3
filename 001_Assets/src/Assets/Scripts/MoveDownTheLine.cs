/*
 * Keeps a row of Slot objects packed toward the start of the slots array. Update empties a clicked
 * Plant-tagged slot: it swaps in emptyTexture and marks the slot not in use. CheckState is public
 * and is not called from Update. When run, it finds the first free slot before the last and hands
 * it to MoveOneOver. MoveOneOver pulls the next slot's item back one place and calls CheckState
 * again, so items shift one gap at a time.
 */
using UnityEngine;
using Assets.Scripts.Utils;
using Zenject;

public class MoveDownTheLine : MonoBehaviour {
    public Texture2D emptyTexture;
    RaycastHit hit;

    [Inject]
    private InputWrapper _inputWrapper;

    public GameObject[] slots;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            
            // The button check reads Input directly, while the pointer position comes through the
            // injected wrapper.
            Ray ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
            Physics.Raycast(ray, out hit, 1000);
            if (hit.transform)
            {
                if (hit.transform.tag == "Plant")
                {
                    hit.transform.GetComponent<Renderer>().material.mainTexture = emptyTexture;
                    Slot clickedOn = hit.transform.gameObject.GetComponent<Slot>();
                    clickedOn.inUse = false;
                }
            }
        }
	}

    public void CheckState()
    {
        int slotsInOrder = 0;
        // The index of the last slot; for example, four slots give 3.
        int amountOfSlots = slots.Length - 1;
        for (int i = 0; i < slots.Length; i ++)
        {
            Slot slotState = slots[i].GetComponent<Slot>();
            if (slotState.inUse)
            {
                slotsInOrder++;
            }
        }

        // Example with slots [A, free, B, C]: B moves to index 1, then C to index 2. With three
        // slots in use, j = 3 equals slotsInOrder, so the last slot is cleared, leaving [A, B, C,
        // free].
        for(int j = 0; j < slots.Length; j++)
        {
            Slot slotChecker = slots[j].GetComponent<Slot>();
            if(!slotChecker.inUse && j != amountOfSlots)
            {
                
                MoveOneOver(j);
                return;
                
            }

            else if(j == slotsInOrder && !slotChecker.inUse)
            {
                slotChecker.transform.transform.GetComponent<Renderer>().material.mainTexture = emptyTexture;
                slotChecker.currentItem = null;

            }
         
        }
    }

    void MoveOneOver(int currentSlot)
    {
        // Stops when currentSlot is the last index, since there is no next slot to pull from.
        int desiredSpace = currentSlot + 1;
        if (desiredSpace < slots.Length)
        {
            Slot currentSpace = slots[currentSlot].GetComponent<Slot>();
            Slot nextSpace = slots[desiredSpace].GetComponent<Slot>();
            if (nextSpace.inUse)
            {
                currentSpace.inUse = true;
                currentSpace.currentItem = nextSpace.currentItem;
                currentSpace.currentTexture = nextSpace.currentTexture;
                // The next slot is freed before recursing, so the next CheckState pass finds the
                // gap one place further along.
                nextSpace.inUse = false;
    
                CheckState();
                
            }
            else
            {
                
                currentSpace.transform.transform.GetComponent<Renderer>().material.mainTexture = emptyTexture;
                currentSpace.currentItem = null;

            }
        }
        else
        {
            return;
        }
        
    }


}
