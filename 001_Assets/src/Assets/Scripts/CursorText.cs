/*
 * Shows the CursorManager's cursor text in a UI Text label and moves the label with the pointer
 * each frame. Update clears the label while the cursor is hidden and copies the text only when no
 * using flag is set. It then raycasts from the mouse into the scene and places the label there, or
 * at joystickInput's position. Start must run first, because it sets cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CursorText : MonoBehaviour
{

	void Start ()
	{
		cursor=Camera.main.GetComponent<CursorManager>();
		cursorText=GetComponent<Text>();
	}
	
	RaycastHit hit;
	public Text cursorText;
	public float xOffSet, yOffSet;
	CursorManager cursor;
	
	public Font poetson;
	public Font bitter;
	
	[Inject]
	private Assets.Scripts.Utils.InputWrapper _inputWrapper;
	
	
	public void ChangeFontToRussian()
	{
		GetComponent<Text>().font=bitter;
	}
	
	public void ChangeFontToNotRussian()
	{
		GetComponent<Text>().font=poetson;
	}
	
	
	void Update ()
	{
		if (cursor.HideCursor==true)
		{
			cursorText.text=string.Empty;
		}
		else if (!cursor.usingBugsy && ! cursor.usingDougal && !cursor.usingRope & !cursor.usingSledgehammer)
		{
			cursorText.text=cursor.cursorText;
		}


        Ray ray = new Ray();
        ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        
        // A ray that hits nothing within 2000 units leaves hit.transform null, so the joystick
        // branch runs.
        Physics.Raycast(ray, out hit, 2000);
		if(hit.transform && !cursor.FindIfControllerIsBeingUsed() )
		{
			// Only x and z follow the hit point, shifted by the two offsets; the label keeps its
			// own height.
			transform.position = new Vector3(hit.point.x-xOffSet,transform.position.y,hit.point.z-yOffSet);
		}
		else
		{
			if (cursor.joystickInput==null)return;
			if (cursor.joyStickCursor==null) return;
			
			transform.position = new Vector3 (cursor.joystickInput.transform.position.x,transform.position.y,cursor.joystickInput.transform.position.z);
		}		
	}
}
