/*
 * Builds and runs the scene's weather. Setup fills audioSource and the saved ambient colour that
 * Update later uses, spawns fair, storm and fog clouds under cloudsParent, attaches rain to the
 * target and picks the first wind. Update drifts the wind between random targets, toggles gentle
 * and violent rotational gusts, and runs the lightning cycle: a close strike with thunder, a short
 * delay, then a flash that flickers the skybox through settings and brightens the ambient light
 * before both are restored. Distant strikes and thunder are rolled on their own timer.
 */
using UnityEngine;

[System.Serializable]
public class StormEffect : MonoBehaviour{

	public Settings settings;
	public bool cloudy;
	public bool stormy;
	public bool windy;
	public bool foggy;
	public GameObject[] lightningPrefabs;
	public GameObject rainPrefab;
	public float delayAfterFirstStrike = 0.5f;
	public float maxLightningLength = 0.6f;
	public float minLightningLength = 0.1f;
	public float maxLightningFrequency = 30;
	public float minLightningAmbient = 0.75f;
	public float maxLightningAmbient = 3.5f;
	/// <summary>
	/// Time gathered since the last distant-lightning roll; once it passes distantLightningCheck it
	/// is reset and one roll is made.
	/// </summary>
	private float distantLightningTimePassed;
	public float distantLightningCheck = 0.5f;
	public float distantLightningChance = 0.15f;
	public bool distantLightningOn;
	public float distantLightningMin = 4000;
	public float distantLightningMax = 6000;
	public float lightningFactor = 2;

	/// <summary>
	/// Seconds to wait after lastLightningCheck before the next close strike, drawn from 0 to
	/// maxLightningFrequency*lightningFactor, e.g. 0 to 60 with the defaults.
	/// </summary>
	private float lightningFrequency;
	private float lightningFlashDelta;
	/// <summary>
	/// lightning is true while a flash flickers and firstStrike between a close strike and its
	/// flash; both are false while idle.
	/// </summary>
	private bool lightning;
	private bool firstStrike;
	private float firstStrikeTime;
	private float lightningStart;
	private float lastLightningCheck;
	private float lightningLength;
	private float lightningAmbientR;
	private float lightningAmbientG;
	private float lightningAmbientB;
	/// <summary>
	/// Ambient colour saved in Setup when stormy, put back each time a flash flickers off or ends.
	/// </summary>
	private float origAmbientR;
	private float origAmbientG;
	private float origAmbientB;

	public Transform cloudsParent;
	public Vector3 wind;
	public Vector3 windRot;
	public Vector3 violentWindRot;
	public bool doWindRot;
	public float windRotLerpDelta;
	public float windRotLerp;
	public bool doViolentWindRot;
	public float violentWindRotLerpDelta;
	public float violentWindRotLerp;
	/// <summary>
	/// Endpoints of the current wind transition; wind is lerped from origWind to changingWind.
	/// </summary>
	private Vector3 origWind;
	private Vector3 changingWind;
	private float startWindChange;
	private float endChangeTime;
	private float changeWindRotTime;
	private float changeViolentWindRotTime;	
	public float stormyEnvWindChangeFrequency = 25;
	public float windyEnvWindChangeFrequency = 90;
	/// <summary>
	/// Upper bound in seconds on one wind transition, taken from the stormy value when stormy, else
	/// the windy one.
	/// </summary>
	private float windChangeMaxTime;
	public float minCrossWind = 30;
	public float maxCrossWind = 50;
	public float minRotWind = 5;
	public float maxRotWind = 22;
	public float minVerticalWind = 6;
	public float maxVerticalWind = 12;
	public float windDistanceLerp = 20;
	public bool heavyWind;
	public float heavy_minCrossWind = 30;
	public float heavy_maxCrossWind = 50;
	public float heavy_minRotWind = 5;
	public float heavy_maxRotWind = 22;
	public float heavy_minVerticalWind = 6;
	public float heavy_maxVerticalWind = 12;
	public float heavy_windDistanceLerp = 20;

	public float cloudXMax;
	public float cloudXMin;
	public float cloudYMax;
	public float cloudYMin;
	public float dayCloudYMax;
	public float dayCloudYMin;
	public float cloudYRotMin;
	public float cloudZMax;
	public float cloudZMin;
	public int cloudCount;
	public int stormCloudCount;
	public GameObject[] cloudPrefabs;
	public GameObject[] stormCloudPrefabs;
	public bool optimize;

	public float fogXMax;
	public float fogXMin;
	public float fogYMax;
	public float fogYMin;
	public float fogYRotMin;
	public float fogZMax;
	public float fogZMin;
	public int fogCount;
	public GameObject[] fogPrefabs;

	public AudioSource audioSource;

	public	virtual void Setup (){
		audioSource = (AudioSource)settings.target.gameObject.GetComponent(typeof(AudioSource));
		// Only iOSHigh, AndroidHigh and Medium leave optimize as it was; it is never cleared here,
		// so a true value set beforehand stays.
		if(Locks.quality != Quality.iOSHigh
		&& Locks.quality != Quality.AndroidHigh
		&& Locks.quality != Quality.Medium)optimize = true;
		
		
		if(!stormy && cloudy && !optimize){
			var hit = new RaycastHit();
	
			for(var i=0;i<cloudCount;i++){
				var pos = new Vector3(Random.Range(cloudXMin,cloudXMax),
				Random.Range(dayCloudYMin,dayCloudYMax),
				Random.Range(cloudZMin,cloudZMax));
				// Casts straight down from the candidate point for cloudYMax+500 units; a cloud is
				// kept only over a collider tagged terrain.
				var did = Physics.Raycast(pos,new Vector3(0,-1,0), out hit, cloudYMax+500);
				if(did && hit.collider.CompareTag("terrain")){
					var cloud = (GameObject)Instantiate(cloudPrefabs[Random.Range(0,cloudPrefabs.Length)]);
					cloud.SetActive(true);
					cloud.transform.position = pos;
					cloud.transform.rotation = Quaternion.Euler(Random.Range(-10,10),Random.Range(0,360),Random.Range(-10,10));
					cloud.transform.parent = cloudsParent;
				}else{
					// A miss steps i back so the slot is retried with a new random point, so the
					// loop ends only after cloudCount clouds sit over terrain.
					i--;
					continue;
				}
			}
		}
		
		if(stormy){
		
			if(!optimize){
				for(var i=0;i<stormCloudCount;i++){
					var cloud = (GameObject)Instantiate(stormCloudPrefabs[Random.Range(0,stormCloudPrefabs.Length)]);
					cloud.SetActive(true);
					cloud.transform.position = new Vector3(Random.Range(cloudXMin,cloudXMax),Random.Range(cloudYMin,cloudYMax),Random.Range(cloudZMin,cloudZMax));
					cloud.transform.rotation = Quaternion.Euler(Random.Range(-10,10),Random.Range(0,360),Random.Range(-10,10));
					// Clouds below cloudYRotMin get the quaternion's x and z parts cleared,
					// keeping only its y and w parts.
					if(cloud.transform.position.y < cloudYRotMin){
						var rotation = cloud.transform.rotation;
						rotation.x = 0;
						cloud.transform.rotation = rotation;
						rotation = cloud.transform.rotation;
						rotation.z = 0;
						cloud.transform.rotation = rotation;
					}
					cloud.transform.parent = cloudsParent;
				}
			}
			
			origAmbientR = RenderSettings.ambientLight.r;
			origAmbientG = RenderSettings.ambientLight.g;
			origAmbientB = RenderSettings.ambientLight.b;
			
			lightningFrequency = Random.Range(0,maxLightningFrequency*lightningFactor);
			
			// Debug forces a close strike every 3 seconds and sets distantLightningChance to 1, so
			// each distant roll succeeds at 1/lightningFactor.
			if(settings.debug){
				lightningFrequency = 3;
				distantLightningChance = 1;
			}
	
			if(!optimize){
				var rainObject = (GameObject)Instantiate(rainPrefab);
				rainObject.SetActive(true);
				// Rain is parented to the target at local (0,30,20) so it moves with it, and is
				// handed the target's PlaneMovement.
				rainObject.transform.parent = settings.target;
				rainObject.transform.localPosition = new Vector3(0,30,20);
				rainObject.transform.localRotation = Quaternion.Euler(0,0,0);
				var rain = (RainEffect)rainObject.GetComponent("RainEffect");
				rain.planeMovement = (PlaneMovement)settings.target.gameObject.GetComponent(typeof(PlaneMovement));
			}
		}
		
		if(windy){
       		// The heavy values overwrite the normal fields, so every later wind and gust pick in
       		// Update uses them too.
       		if(heavyWind){
				minCrossWind = heavy_minCrossWind;
				maxCrossWind = heavy_maxCrossWind;
				minRotWind = heavy_minRotWind;
				maxRotWind = heavy_maxRotWind;
				minVerticalWind = heavy_minVerticalWind;
				maxVerticalWind = heavy_maxVerticalWind;
				windDistanceLerp = heavy_windDistanceLerp;
			}
			
			// Each axis takes a magnitude in its range and a random sign, e.g. limits 30 and 50
			// give x in -50..-30 or 30..50.
			wind = new Vector3(RandRangePossiblyNeg(minCrossWind,maxCrossWind),RandRangePossiblyNeg(minVerticalWind,maxVerticalWind),RandRangePossiblyNeg(minCrossWind,maxCrossWind));
			origWind = wind;
		}
		
		if(stormy){
			windChangeMaxTime = stormyEnvWindChangeFrequency;
		}else if(windy){
			windChangeMaxTime = windyEnvWindChangeFrequency;
		}
		
		if(foggy){
			if(!optimize){
				for(var i=0;i<fogCount;i++){
					var cloud = (GameObject)Instantiate(fogPrefabs[Random.Range(0,fogPrefabs.Length)]);
					cloud.SetActive(true);
					cloud.transform.position = new Vector3(Random.Range(fogXMin,fogXMax),Random.Range(fogYMin,fogYMax),Random.Range(fogZMin,fogZMax));
					cloud.transform.rotation = Quaternion.Euler(Random.Range(-10,10),Random.Range(0,360),Random.Range(-10,10));
					if(cloud.transform.position.y < fogYRotMin){
						var rotation = cloud.transform.rotation;
						rotation.x = 0;
						cloud.transform.rotation = rotation;
						rotation = cloud.transform.rotation;
						rotation.z = 0;
						cloud.transform.rotation = rotation;
					}
					cloud.transform.parent = cloudsParent;
				}
			}
		}
		
	}
	
	public virtual void Update (){
		if(windy) {
			// endChangeTime is a duration counted from startWindChange; both start at zero, so a
			// transition begins on the first frame and a new one whenever the old one runs out.
			if(Time.timeSinceLevelLoad > endChangeTime+startWindChange){
				origWind = wind;
				changingWind = new Vector3(RandRangePossiblyNeg(minCrossWind,maxCrossWind),RandRangePossiblyNeg(minVerticalWind,maxVerticalWind),RandRangePossiblyNeg(minCrossWind,maxCrossWind));
				startWindChange = Time.timeSinceLevelLoad;
				endChangeTime = UnityEngine.Random.Range(0,windChangeMaxTime);
			}else{
				// Fraction elapsed, e.g. start 10, duration 20, now 15 gives 0.25; a zero duration
				// is skipped, avoiding a division by zero, and the next frame starts a new
				// transition.
				if(endChangeTime != 0)wind = Vector3.Lerp(origWind, changingWind, Mathf.Clamp((Time.timeSinceLevelLoad-startWindChange)/endChangeTime,0,1));
			}
			
			// Gentle gusts alternate: on for 5 to 24 whole seconds with a new windRot and
			// windRotLerpDelta of 2/f (f 10 gives 0.2), then off for 0 to 4 whole seconds.
			if(Time.timeSinceLevelLoad > changeWindRotTime){
				if(!doWindRot){
					windRot = new Vector3(RandRangePossiblyNeg(minRotWind,maxRotWind)*0.3f,0,RandRangePossiblyNeg(minRotWind,maxRotWind));
					doWindRot = true;
					float f = UnityEngine.Random.Range(5,25);
					windRotLerpDelta = 1/f*2;
					windRotLerp = 0;
					changeWindRotTime = Time.timeSinceLevelLoad+f;
				}else{
					doWindRot = false;
					changeWindRotTime = Time.timeSinceLevelLoad+UnityEngine.Random.Range(0,5);
				}
			}
			
			if(heavyWind){
				// Violent gusts last 0.3 to 0.7 seconds; when one runs out it has a 20% chance of
				// renewal with the same violentWindRot and a new length, else they pause 3 to 15
				// whole seconds.
				if(Time.timeSinceLevelLoad > changeViolentWindRotTime){
					if(!doViolentWindRot){
						violentWindRot = new Vector3(RandRangePossiblyNeg(minRotWind,maxRotWind)*0.3f,RandRangePossiblyNeg(minRotWind,maxRotWind)*0.2f,RandRangePossiblyNeg(minRotWind,maxRotWind)*0.6f);
						doViolentWindRot = true;
						var f = UnityEngine.Random.Range(0.3f,0.7f);	
						violentWindRotLerpDelta = 1/f*1.5f;
						violentWindRotLerp = 0.25f;
						changeViolentWindRotTime = Time.timeSinceLevelLoad+f;
					}else if(UnityEngine.Random.value < 0.2f){
						var f1 = UnityEngine.Random.Range(0.3f,0.7f);	
						violentWindRotLerpDelta = 1/f1*1.5f;
						violentWindRotLerp = 0.25f;
						changeViolentWindRotTime = Time.timeSinceLevelLoad+f1;
					
					}else{
						doViolentWindRot = false;
						changeViolentWindRotTime = Time.timeSinceLevelLoad+UnityEngine.Random.Range(3,16);
					}
				}
			}
		}
		
		if(stormy){
			if(distantLightningOn){
				distantLightningTimePassed += Time.deltaTime;
				
				if(distantLightningTimePassed > distantLightningCheck){
					distantLightningTimePassed = 0;
				
				
					// Thunder and the visible strike are rolled separately; with the defaults
					// thunder has 0.5*0.15/2 = 0.0375 per roll and the strike 0.15/2 = 0.075.
					if(settings.soundOn && UnityEngine.Random.value < 0.5f*distantLightningChance/lightningFactor){
					
						var clipIndex = UnityEngine.Random.Range(0,settings.distantThunderAudioClips.Length);
						// The volume multiplier is read with the same clipIndex, so its array must
						// line up with the clip array.
						if(settings.debug)clipIndex = settings.distantThunderAudioClips.Length-1;
						var thunder = settings.distantThunderAudioClips[clipIndex];
						this.audioSource.PlayOneShot(thunder,settings.distantThunderVolumeMultiplier[clipIndex]*UnityEngine.Random.Range(0.3f,1f));
					}
				
					if(UnityEngine.Random.value < distantLightningChance/lightningFactor){
							
							var prefab = (GameObject)Instantiate(lightningPrefabs[UnityEngine.Random.Range(0,lightningPrefabs.Length)]);

							var dist = UnityEngine.Random.Range(distantLightningMin,distantLightningMax);
							// Heading is the target's yaw plus -80 to 59 whole degrees, so strikes
							// land mostly ahead of it.
							var rot = Quaternion.Euler(0,settings.target.rotation.eulerAngles.y+UnityEngine.Random.Range(-80,60),0);
							
							prefab.transform.position = settings.target.position + ((rot * Vector3.forward)*dist);
							// Lowers the strike by 8% of its height, e.g. y 1000 becomes 920.
							var y = prefab.transform.position.y-prefab.transform.position.y*0.08F;
							Vector3 strikePosition = prefab.transform.position;
							strikePosition.y = y;
							prefab.transform.position = strikePosition;
							prefab.transform.parent = cloudsParent;
							prefab.SetActive(true);
						
							Destroy(prefab,1);
					}
				}
			}
			
			// A close strike happens only from idle, once lightningFrequency seconds have passed
			// since the last flash flickered off or ended.
			if(!firstStrike && !lightning && Time.timeSinceLevelLoad-lastLightningCheck > lightningFrequency){
				firstStrike = true;
				var prefab = (GameObject)Instantiate(lightningPrefabs[UnityEngine.Random.Range(0,lightningPrefabs.Length)]);
				var dist = UnityEngine.Random.Range(500,4000);
				var rot = Quaternion.Euler(0,settings.target.rotation.eulerAngles.y+UnityEngine.Random.Range(-80,60),0);
				
				prefab.transform.position = settings.target.position + ((rot * Vector3.forward)*dist);
				prefab.transform.parent = cloudsParent;
				prefab.SetActive(true);
				
				Destroy(prefab,1);

				lightningFrequency = UnityEngine.Random.Range(0,maxLightningFrequency*lightningFactor);
				
				if(settings.debug)lightningFrequency = 3;
				
				firstStrikeTime = Time.timeSinceLevelLoad;
				
				if(settings.soundOn){
					var thunder = settings.closeThunderAudioClips[UnityEngine.Random.Range(0,settings.closeThunderAudioClips.Length)];
					if(settings.debug)thunder = settings.closeThunderAudioClips[settings.closeThunderAudioClips.Length-1];
					this.audioSource.PlayOneShot(thunder);
				}		
			}
			
			if(firstStrike && Time.timeSinceLevelLoad-firstStrikeTime > delayAfterFirstStrike){
				firstStrike = false;
				lightning = true;
				lightningFlashDelta = 0;
				lightningStart = Time.timeSinceLevelLoad;
				lightningLength = UnityEngine.Random.Range(minLightningLength,maxLightningLength);
			}
			 
			if(lightning){
				// h is a random value scaled by time since the last switch to the lightning
				// skybox, so flicker grows likelier as that time builds; a flash's first frame
				// always switches, and at 0.1 seconds going dark needs a draw above 0.6.
				var h = UnityEngine.Random.value;
				h *= lightningFlashDelta;
				
				if(lightningFlashDelta == 0 || (settings.currentSkybox != settings.lightningSkybox && h > 0.03f)){
					settings.SwitchSkybox(settings.lightningSkybox);
					
					var diffColorAmb = UnityEngine.Random.Range(minLightningAmbient,maxLightningAmbient);
					var ambient = RenderSettings.ambientLight;
					ambient.r = diffColorAmb;
			    	ambient.g = diffColorAmb;
			    	ambient.b = diffColorAmb;
					RenderSettings.ambientLight = ambient;

					lightningFlashDelta = 0;
				}else if(settings.currentSkybox == settings.lightningSkybox && h > 0.06f){
					lastLightningCheck = Time.timeSinceLevelLoad;
					settings.SwitchSkybox(settings.stormySkybox);
					var ambient = RenderSettings.ambientLight;
					ambient.r = origAmbientR;
			    	ambient.g = origAmbientG;
			    	ambient.b = origAmbientB;
					RenderSettings.ambientLight = ambient;
				}

				lightningFlashDelta += Time.deltaTime;
			}
			
			// Once lightningLength passes, the stormy skybox and saved ambient are restored
			// whatever state the flicker was in.
			if(lightning && Time.timeSinceLevelLoad-lightningStart > lightningLength){
				lastLightningCheck = Time.timeSinceLevelLoad;
				lightning = false;
				settings.SwitchSkybox(settings.stormySkybox);
				
				var ambient = RenderSettings.ambientLight;
				ambient.r = origAmbientR;
		    	ambient.g = origAmbientG;
		    	ambient.b = origAmbientB;
				RenderSettings.ambientLight = ambient;
			}
		}
	}
	
	/// <summary>
	/// Returns a value between min and max with an even chance of being negated.
	/// </summary>
	public virtual float RandRangePossiblyNeg (float min,float max){
		var f = UnityEngine.Random.Range(min,max);
		if(UnityEngine.Random.value < 0.5f)f = -f;
		
		return f;
	}
	
	public virtual void Main (){
	}
}
