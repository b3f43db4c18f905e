/*
 * Switches the game UI between three submenus: each event handler hides every entry in
 * containedMenus through ResetView, then shows the one at a fixed index, 0, 1 or 2, so the list
 * needs at least three entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameuiMenu : Menu {
	public Text			gametimerText;
	public Text			preGametimerText;
	public Text			scoreText;
	private bool 		phaseOne;
	private bool 		phaseTwo;


	// Update is called once per frame
	void Update() {
			
	}

	/// <summary>
	/// Declared with new, so base.Start is called explicitly to keep Menu's own setup running.
	/// </summary>
	new void Start() {
		base.Start();
	}

	public void ResetView() {
		foreach (Submenu menu in containedMenus) {
			HideMenu(menu);
		}
	}
    //Event
    public void ShowScrambleScreen() {
        ResetView();
        ShowMenu(containedMenus[0]);
    }
    //Event
    public void OnPhaseTwoStarted() {
        ResetView();
        ShowMenu(containedMenus[1]);
    }
    //Event
    public void OnGameEnd() {
        ResetView();
        ShowMenu(containedMenus[2]);
    }
}
