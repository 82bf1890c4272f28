/*
 * Menu button that blinks for about half a second after a click, raises the base click event, then
 * shows or hides objects, loads a scene, or quits.
 */
using UnityEngine;
using System.Collections;

public class Button : ButtonSimple {

    public static readonly float BLINK_FLIP_TIME = 0.095f;

    public enum ButtonType
    {
        show_this, close_this, load_scene, nothing
    }
	
    public ButtonType type;
    public GameObject showThis;
    public GameObject closeThis;
    public string loadScene;
    public GameObject[] closeWhenShow;
	public bool isExit;
	

    protected override IEnumerator Blink()
    {
		renderer.enabled = false;
        ButtonLocked = true;

        // Starts hidden and flips five times at 0.095 s, ending visible after about 0.475 s; the
        // lock blocks new clicks meanwhile.
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(BLINK_FLIP_TIME);
            renderer.enabled = !renderer.enabled;
        }

        Action();

        renderer.enabled = true;

        ButtonLocked = false;
    }

    protected override void Action()
    {
		// Subscribers run first, even when the button quits or loads a scene.
		base.Action();
		
		if (isExit){ // Если выход, то выйти
			Application.Quit();
			return;
		}
		
        switch (type)
        {
            case ButtonType.show_this:
                showThis.SetActive(true);
                // Every object in closeWhenShow is hidden after showThis appears.
                for (int i = 0; i < closeWhenShow.Length; i++)
                {
                    closeWhenShow[i].SetActive(false);
                }
                break;
            case ButtonType.close_this:
                closeThis.SetActive(false);
                break;
            case ButtonType.load_scene:
                Application.LoadLevel(loadScene);
                break;
            default :
                break;
        }

    }
}
