/*
 * Test behaviour: Update reports joystick and fire button edges to the log and to a text field.
 * Func1 fades a canvas in, waits two seconds, then fades it out.
 */
using System.Collections;
using UnityEngine;
using TeltaNix.CrossPlatformInput;
using TeltaNix.UI;
using TeltaNix.Utils;

public class Parent : MonoBehaviour
{
    public CanvasFader fader;
    public UnityEngine.UI.Text text;

    private void Update()
    {
        // Later checks overwrite earlier ones, so when several edges occur in one frame only the
        // last match is shown, and Fire up wins. With no edge, an empty string is logged and
        // displayed.
        string str = string.Empty;
        if (CrossPlatformInputManager.GetButtonDown("JoyStick"))
        {
            str = "JoyStick is down.";
        }

        if (CrossPlatformInputManager.GetButtonUp("JoyStick"))
        {
            str = "JoyStick is up.";
        }

        if (CrossPlatformInputManager.GetButtonDown("Fire"))
        {
            str = "Fire is down.";
        }

        if (CrossPlatformInputManager.GetButtonUp("Fire"))
        {
            str = "Fire is up.";
        }

        Debug.Log(str);
        text.text = str;
    }

    public void Func1(string message)
    {
        Debug.Log(message);
        // CloseIntro runs after the 2 s fade-in and starts FadeOutAfterWait, which waits another 2
        // s before a 1 s fade-out.
        fader.FadeIn(2, CloseIntro);
    }

    private IEnumerator FadeOutAfterWait(string message)
    {
        Debug.Log(message);
        yield return new WaitForSeconds(2);
        fader.FadeOut(1, delegate
            {
                Debug.Log("CloseIntro end...");              
            });
    }

    private void CloseIntro()
    {
        Debug.Log("CloseIntro start...");
        StartCoroutine(FadeOutAfterWait(string.Empty));
    }
}
