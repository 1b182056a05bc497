/*
 * Picks the renderer's materials for the environment saved under optionenvironment, using the high
 * set when Settings.useSkyshop is on and the low set otherwise, once at Start; unknown or missing
 * values fall to day.
 */
using UnityEngine;

[System.Serializable]
public class SwitchMaterials : MonoBehaviour{
	public Material[] low_day;
	public Material[] high_day;
	public Material[] low_dusk;
	public Material[] high_dusk;
	public Material[] low_fog;
	public Material[] high_fog;
	public Material[] low_night;
	public Material[] high_night;
	public Material[] low_storm;
	public Material[] high_storm;
	
	public virtual void Start (){
		// Kept so the renderer can return to the materials it was built with if every chosen set
		// turns out empty.
		var originalMaterials = renderer.sharedMaterials;//bits for some planes that already have materials
		
		var s = PlayerPrefs.GetString("optionenvironment");
		if(s.Equals("dusk")){
			if (Settings.useSkyshop) renderer.sharedMaterials = high_dusk;
			else renderer.sharedMaterials = low_dusk;
		}else if(s.Equals("fog")){
			if (Settings.useSkyshop) renderer.sharedMaterials = high_fog;
			else renderer.sharedMaterials = low_fog;
		}else if(s.Equals("storm")){
			if (Settings.useSkyshop) renderer.sharedMaterials = high_storm;
			else renderer.sharedMaterials = low_storm;
		}else if(s.Equals("night")){
			if (Settings.useSkyshop) renderer.sharedMaterials = high_night;
			else renderer.sharedMaterials = low_night;
		}else{
			if (Settings.useSkyshop) renderer.sharedMaterials = high_day;
			else renderer.sharedMaterials = low_day;
		}
	
		// An empty set for the chosen environment falls back to day, using high only if that set
		// has entries, otherwise low.
		if(renderer.sharedMaterials == null || renderer.sharedMaterials.Length == 0 ){
			if(Settings.useSkyshop && high_day != null && high_day.Length > 0)renderer.sharedMaterials = high_day;
			else renderer.sharedMaterials = low_day;
		}
	
		if(renderer.sharedMaterials == null || renderer.sharedMaterials.Length == 0)renderer.sharedMaterials = originalMaterials;
	}
	
	public virtual void Main (){
	}
}
