/*
 * Pressed quits the app when exitButton is set; otherwise it loads the scene named levelToLoad.
 */
using UnityEngine;

public class BackButton2 : MonoBehaviour {

	public string levelToLoad;
	public bool exitButton;
	
	public BackButton2() {}
	
	public void Pressed () {
		if(exitButton)Application.Quit();
		else Application.LoadLevel(levelToLoad);	
	}
		
	public void Main () {}
}
