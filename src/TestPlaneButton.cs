/*
 * Click handler that stores the chosen plane name in Settings, then loads the MenuMission scene.
 */
using UnityEngine;
using System;
[Serializable]
public class TestPlaneButton : MonoBehaviour {
	public string planeName;
	public virtual void OnClick (){
		Settings.planeName=planeName;
		Application.LoadLevel("MenuMission");
	}
}
