// The Player's Resources: each plane of Locks.planeNames as a prefab, the sky prefabs, skyboxes,
// thunder clips and the materials that SwitchSkyshop loads. All art is a blank placeholder.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Names in this list get vtol set in PlanePrefab and a GroundMark child with ShadowNoRotate;
	/// their plane type still comes from the other lists, so MD500 ends up SmallProp and CH53E,
	/// also in largeProps, LargeProp.
	/// </summary>
	static readonly string[] helicopters = { "MD530b", "Dauphin", "MD500", "CH53E" };
	/// <summary>
	/// Membership makes a plane a seaplane, and that branch is checked before the jet lists, so
	/// 747Float, also in largeJets, becomes LargeSeaplane rather than LargeJet.
	/// </summary>
	static readonly string[] flyingBoats = { "M130", "S44", "PBYCatalina", "B314", "747Float", "SuperScooper" };
	/// <summary>
	/// With largeJets this decides the large flag; a name here and in no other type list falls
	/// through to LargeProp, as B17 and Blimp do.
	/// </summary>
	static readonly string[] largeProps = { "B17", "M130", "S44", "PBYCatalina", "B314", "CH53E", "Blimp" };
	static readonly string[] smallJets = { "Citation", "F18", "Personal", "F35", "F16", "Stingray", "ME163", "ME262", "Mig29" };
	static readonly string[] largeJets = { "CRJ700b", "DC10", "C17b", "737b", "A380", "747", "757", "777", "A319", "747Float" };

	/// <summary>
	/// The Skies/, Skyboxes/ and Sounds/ keys registered here are the same strings that Game
	/// assigns to the settings sky, skybox and thunder name fields.
	/// </summary>
	static void RegisterResources ()
	{
		foreach (var sky in new[] { "Skies/Day1", "Skies/Day2", "Skies/Dusk1", "Skies/Dusk2", "Skies/Night1" }) {
			// Substring(6) drops the "Skies/" prefix, so "Skies/Dusk1" registers prefab Dusk1 with
			// a Dusk1Dome child, and key "Skies/Dusk1Sky" gets a material named Dusk1Sky.
			Host.RegisterResource(sky, SkyPrefab(sky.Substring(6)));
			Host.RegisterResource(sky + "Sky", Asset<Material>(sky.Substring(6) + "Sky"));
		}
		// Storm and Fog get sky prefabs but, unlike the five skies above, no matching ...Sky
		// material.
		Host.RegisterResource("Skies/Storm", SkyPrefab("Storm"));
		Host.RegisterResource("Skies/Fog", SkyPrefab("Fog"));
		Host.RegisterResource("Skyboxes/Storm", Asset<Material>("StormSkybox"));
		Host.RegisterResource("Skyboxes/Lightning", Asset<Material>("LightningSkybox"));
		Host.RegisterResource("Sounds/CloseThunder1", Asset<AudioClip>("CloseThunder1"));
		Host.RegisterResource("Sounds/DistantThunder1", Asset<AudioClip>("DistantThunder1"));
		Host.RegisterResource("#mats/Rock", Asset<Material>("Rock"));
	}

	/// <summary>The planes of Locks' catalogue, registered when the flight scene first loads.</summary>
	static void RegisterPlanes ()
	{
		// Null entries are skipped, and a name that Resources.Load already resolves is not
		// registered again.
		foreach (var name in Locks.planeNames)
			if (name != null && Resources.Load(name) == null)
				Host.RegisterResource(name, PlanePrefab(name));
	}

	/// <summary>A sky: its dome as a blank child, hidden by HideInMap while the map shows.</summary>
	static GameObject SkyPrefab (string name)
	{
		var sky = Host.CreatePrefab(name);
		sky.AddComponent<HideInMap>();
		Make(name + "Dome", sky);
		return sky;
	}

	/// <summary>
	/// Makes an empty asset whose only set state is its name; the new() constraint requires T to
	/// have a public parameterless constructor.
	/// </summary>
	static T Asset<T> (string name) where T : Object, new()
	{
		return new T { name = name };
	}

	static GameObject PlanePrefab (string name)
	{
		// large covers both large props and large jets; it chooses Large or Small types in the
		// seaplane and prop branches and the body size below.
		bool large = System.Array.IndexOf(largeProps, name) >= 0 || System.Array.IndexOf(largeJets, name) >= 0;
		var plane = Host.CreatePrefab(name);
		var movement = plane.AddComponent<PlaneMovement>();
		movement.seaplane = System.Array.IndexOf(flyingBoats, name) >= 0;
		if (movement.seaplane) {
			movement.planeType = large ? PlaneType.LargeSeaplane : PlaneType.SmallSeaplane;
			movement.waterSplash = Make("WaterSplash", plane).AddComponent<ParticleSystem>();
			movement.waterSplash2 = Make("WaterSplash2", plane).AddComponent<ParticleSystem>();
			movement.waterSplash3 = Make("WaterSplash3", plane).AddComponent<ParticleSystem>();
		}
		else if (System.Array.IndexOf(largeJets, name) >= 0)
			movement.planeType = PlaneType.LargeJet;
		else if (System.Array.IndexOf(smallJets, name) >= 0)
			movement.planeType = PlaneType.SmallJet;
		else
			movement.planeType = large ? PlaneType.LargeProp : PlaneType.SmallProp;
		movement.vtol = System.Array.IndexOf(helicopters, name) >= 0;
		movement.blimp = name == "Blimp";
		plane.AddComponent<AudioSource>().volume = 1;
		plane.AddComponent<Rigidbody>();
		// Large planes use 40×10×40, others 10×3×10; the collider keeps x and z but only 30% of
		// the height (10 becomes 3, 3 becomes 0.9), while the Body child is scaled to the full
		// size.
		var size = large ? new Vector3(40, 10, 40) : new Vector3(10, 3, 10);
		plane.AddComponent<BoxCollider>().size = new Vector3(size.x, size.y * 0.3f, size.z);
		plane.layer = 2;
		var body = Make(name + "Body", plane);
		body.transform.localScale = size;
		body.AddComponent<MeshRenderer>();
		Make(name + "Gear", plane);
		if (movement.vtol)
			Make("GroundMark", plane).AddComponent<ShadowNoRotate>();
		return plane;
	}
}
