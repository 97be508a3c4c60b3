/*
 * Swaps the button's sprite to match the first recognised connected joystick when a controller is
 * in use, then replays a scale pop each time the object is enabled. Awake caches the scale that
 * Pop grows toward, and Unity calls Awake before the first OnEnable, so that value is ready when
 * the first pop starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonPop : MonoBehaviour 
{
    Vector3 _buttonStartScale;

    public Sprite xboxButton;
    public Sprite playstationButton;

    public void Awake() 
    {
        if(Camera.main.GetComponent<CursorManager>().FindIfControllerIsBeingUsed())
        {
            var list = Input.GetJoystickNames();     
            
            for(int i = 0; i < list.Length; i++)
            {
                // Names are lower-cased before comparison; the first matching joystick wins, and a
                // list with no match leaves the scene's sprite in place.
                if(list[i].ToLower() == "controller (xbox one for windows)" || list[i].ToLower() == "windows.xbox.input.gamepad")
                {
                    GetComponent<SpriteRenderer>().sprite = xboxButton;
                    break;
                }
                else if(list[i].ToLower() == "wireless controller")
                {
                    GetComponent<SpriteRenderer>().sprite = playstationButton;
                    break;
                }
            }
        }

        _buttonStartScale = transform.localScale;
    }

    void OnEnable()
    {
        StartCoroutine(Pop());
    }

    IEnumerator Pop()
    {
        Vector3 origScal = _buttonStartScale;
        var elapsedTime = 0.0f;
        float duration = 0.5f;
        while(elapsedTime < duration)
        {
            float t = EaseOutBounce(elapsedTime, 0, 1, duration);
            transform.localScale = Vector3.LerpUnclamped(Vector3.zero, origScal, t);
            elapsedTime += Time.deltaTime;

            yield return null;
        }
        
        transform.localScale = _buttonStartScale;
    }

    float EaseOutBounce(float time, float start, float end, float duration)
    {
        time = time/duration;
        float t2 = time * time;
        float t3 = t2 * time;
        // With start 0 and end 1 this cubic gives 0 at time 0, peaks at 1.25 at half the duration
        // and returns to 1 at the end, so LerpUnclamped briefly grows the button past its cached
        // scale.
        return start + end * (4 * t3 + -9 * t2 + 6 * time);
    }
}
