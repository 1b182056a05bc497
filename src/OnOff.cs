/*
 * Hides one object at Start, then shows it on Enter and hides it on Exit.
 */
using UnityEngine;

[System.Serializable]
public class OnOff : MonoBehaviour
{
    public GameObject stuff;
    
	public void Start () {
		stuff.SetActive(false);
	}
	
	public void Enter () {
		stuff.SetActive(true);
	}
	
	public void Exit () {
		stuff.SetActive(false);
	}
}
