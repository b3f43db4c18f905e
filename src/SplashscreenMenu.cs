using UnityEngine;

public class SplashscreenMenu : Menu {
	

	
	// Update is called once per frame
	void Update () {
			
	}

	/// <summary>
	/// This hides Menu.Start, so calling base.Start keeps the base setup running.
	/// </summary>
	new void Start () {
		base.Start();
	}
}
