/*
 * Manages a full-screen toggle button. Start records the initial screen size. In a build, it keeps
 * the button active only on WebGL and desktop players and disables it elsewhere. In the editor,
 * pressing the button makes it non-interactable and activates its children. In a build, pressing
 * it flips full-screen mode and then sets the resolution: the current display resolution in full
 * screen, or the recorded size in a window.
 */
using UnityEngine;

public class GE_ToggleFullScreenUI : MonoBehaviour
{
    private int		m_DefWidth;
    private int		m_DefHeight;

    // Use this for initialization
    void Start()
    {
        // These values are the windowed size that the toggle returns to later.
        m_DefWidth		= Screen.width;
        m_DefHeight		= Screen.height;

        if (Application.isEditor == false)
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.LinuxPlayer)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnButton_ToggleFullScreen()
    {
        if (Application.isEditor == true)
        {
            if (gameObject.activeSelf == true)
            {
                gameObject.GetComponent<UnityEngine.UI.Button>().interactable = false;

                // Iterating a Transform visits its direct children only.
                foreach (Transform trans in transform)
                {
                    trans.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            Screen.fullScreen = !Screen.fullScreen;

            // This branch reads Screen.fullScreen after the flip above, so the value it checks is
            // the one just requested.
            if(Screen.fullScreen == false)
            {
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
            else
            {
                Screen.SetResolution(m_DefWidth, m_DefHeight, false);
            }
        }
    }
}
