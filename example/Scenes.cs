// The Player's scene builders: for each scene the game loads, the objects its scripts find by name or
// use without a null check, with the inspector values they need. Art is a blank placeholder.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Each scene is registered under the name that Host.LoadScene and the levelToLoad fields use;
	/// scene builders run later, when their scene loads, while the resources are registered once
	/// here.
	/// </summary>
	public static void Register ()
	{
		Host.QualityNames = new[] { "Lowest", "Low", "Medium", "iOSHigh", "AndroidHigh" };
		// The project's script execution order: Settings after the others, so that the flight
		// scene's scripts have started when its Start sends them SwitchPlane.
		Host.SetExecutionOrder(typeof(Settings), 100);
		Host.RegisterScene("Start", Start);
		Host.RegisterScene("MenuMain", MenuMain);
		Host.RegisterScene("MenuEnvironment", MenuEnvironment);
		Host.RegisterScene("MenuPlane", MenuPlane);
		Host.RegisterScene("MenuMission", MenuMission);
		Host.RegisterScene("MenuOptions", MenuOptions);
		Host.RegisterScene("Tutorial", Tutorial);
		Host.RegisterScene("InterstitialAd", InterstitialAd);
		Host.RegisterScene("Game", Game);
		RegisterResources();
	}

	/// <summary>
	/// With a null parent the object stays at the root; an inactive object is parented first and
	/// then deactivated.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent)
			go.transform.parent = parent.transform;
		if (!active)
			go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The position is applied after parenting and is a world position; the scale is local.
	/// </summary>
	static GameObject Make (string name, GameObject parent, Vector3 position, Vector3 scale)
	{
		var go = Make(name, parent);
		go.transform.position = position;
		go.transform.localScale = scale;
		return go;
	}

	/// <summary>An NGUI button that sends method (with the argument, if any) to target when clicked.</summary>
	static UIButton Button (string name, GameObject parent, GameObject target, string method, object argument = null)
	{
		var button = Make(name, parent).AddComponent<UIButton>();
		// A null target makes the button send to its own object, where callers such as the
		// environment and Back buttons put the script that handles Pressed.
		button.target = target ?? button.gameObject;
		button.functionName = method;
		button.argument = argument;
		return button;
	}

	static UILabel Label (string name, GameObject parent, string text = "")
	{
		var label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// The bottom anchor sits 60 below the top, so top 300 gives bottom 240.
	/// </summary>
	static T Widget<T> (string name, GameObject parent, int top) where T : UIWidget
	{
		var widget = Make(name, parent).AddComponent<T>();
		widget.topAnchor.absolute = top;
		widget.bottomAnchor.absolute = top - 60;
		return widget;
	}

	/// <summary>A GUITexture at a viewport position with a pixel size, for the touch scripts.</summary>
	static GUITexture Texture (string name, GameObject parent, float x, float y, float size = 80)
	{
		var go = Make(name, parent);
		go.transform.position = new Vector3(x, y, 0);
		var texture = go.AddComponent<GUITexture>();
		// The inset is centred on the position: the default size 80 gives -40, -40, 80, 80.
		texture.pixelInset = new Rect(-size / 2, -size / 2, size, size);
		return texture;
	}

	static GameObject UIRoot ()
	{
		Camera cam;
		Transform center;
		return UIRoot(out cam, out center);
	}

	/// <summary>NGUI's root: an orthographic UI camera and a root scaled so one unit is one pixel.</summary>
	static GameObject UIRoot (out Camera cam, out Transform center)
	{
		var root = Make("UI Root");
		cam = Make("UICamera", root).AddComponent<Camera>();
		cam.orthographic = true;
		// An orthographic size of 1 shows 2 units of height, and scaling the root by 2 /
		// Screen.height makes Screen.height pixels span those 2 units; a 768-pixel screen gives a
		// scale of about 0.0026.
		cam.orthographicSize = 1;
		cam.transform.position = new Vector3(0, 0, -10);
		center = Make("Center", root).transform;
		root.transform.localScale = Vector3.one * (2f / Screen.height);
		return root;
	}

	static void Start ()
	{
		var locks = Make("Locks");
		// Locks and both store scripts share one object.
		locks.AddComponent<Locks>();
		locks.AddComponent<AirplaneStoreKitManager>();
		locks.AddComponent<AirplaneStoreKitEventListener>();
		Make("SetQualityLevel").AddComponent<SetQualityLevel>();
	}

	static void MenuMain ()
	{
		var ui = UIRoot();
		var menu = Make("MenuMain", ui).AddComponent<MenuMain>();
		var buttons = new List<UIButton>();
		// Each button sends the method of its own name to MenuMain; the order fixes the indices
		// used below, with Restore at 6 and Ad at 12, so inserting an action earlier shifts them.
		foreach (var action in new[] { "Play", "Options", "Tutorial", "Website", "RateLink", "Quit", "Restore", "ChangeLanguage", "Reset", "UnlockAll", "LessPoints", "MorePoints", "Ad" })
			buttons.Add(Button(action, ui, menu.gameObject, action));
		menu.buttonsToDisable = buttons.ToArray();
		menu.restorePurchases = buttons[6].gameObject.AddComponent<UIWidget>();
		menu.adButton = buttons[12].gameObject;
		menu.ad = menu.adButton.AddComponent<UITexture>();
		menu.adButton.AddComponent<Pulse>();
		menu.company = Make("Company", ui);
		menu.smallExit = Make("SmallExit", ui);
		menu.pleaseWait = Make("PleaseWait", ui, false);
		menu.restoreFinished = Make("RestoreFinished", ui, false);
		Button("RestoreFinishedOk", menu.restoreFinished, menu.gameObject, "closeAlert");
		menu.restoreFailed = Make("RestoreFailed", ui, false);
		Button("RestoreFailedOk", menu.restoreFailed, menu.gameObject, "closeAlert");
		menu.version = Label("Version", ui).gameObject.AddComponent<VersionMainMenu>();
		menu.title = Label("Title", ui).gameObject.AddComponent<Title>();
		menu.debugPointsLabel = Label("DebugPoints", ui);

		var debug = Make("DebugMainMenu").AddComponent<DebugMainMenu>();
		// The two debug GUITexts sit at viewport-like positions 0.1, 0.1 and 0.1, 0.2.
		debug.unlockAll = Make("UnlockAllText", debug.gameObject, new Vector3(0.1f, 0.1f, 0), Vector3.one).AddComponent<GUIText>();
		debug.unlockAll.text = "Unlock all";
		debug.resetPreferences = Make("ResetPreferencesText", debug.gameObject, new Vector3(0.1f, 0.2f, 0), Vector3.one).AddComponent<GUIText>();
		debug.resetPreferences.text = "Reset preferences";

		var achievements = Make("Achievements").AddComponent<Achievements>();
		achievements.background = Texture("AchievementsBackground", achievements.gameObject, 0, 0);
		achievements.menuLogo = Texture("MenuLogo", achievements.gameObject, 0, 0);
	}

	/// <summary>The purchase, rate and error alerts that MenuEnvironment, MenuPlane and MenuMission share.</summary>
	static AlertParent Alerts (GameObject ui, string purchaseMethod)
	{
		var alertParent = Make("AlertParent", ui).AddComponent<AlertParent>();
		var go = alertParent.gameObject;
		// Every alert starts inactive; the unlock alert's purchase button is named after the
		// method without "Pressed", so PurchasePlanePressed gives PurchasePlane.
		var unlockAlert = Make("UnlockAlert", ui, false);
		var text = unlockAlert.AddComponent<UnlockPlaneAlert>();
		text.title = Label("UnlockTitle", unlockAlert);
		text.description = Label("UnlockDescription", unlockAlert);
		unlockAlert.AddComponent<UIStretch>();
		var stretch = unlockAlert.AddComponent<StretchAsNeeded>();
		stretch.titleLabel = text.title;
		stretch.purchaseButton = Button(purchaseMethod.Replace("Pressed", ""), unlockAlert, go, purchaseMethod).gameObject.AddComponent<UIWidget>();
		stretch.purchaseAllButton = Button("PurchaseFullGame", unlockAlert, go, "PurchaseFullGamePressed").gameObject.AddComponent<UIWidget>();
		stretch.cancelButton = Button("Cancel", unlockAlert, go, "CancelPressed").gameObject.AddComponent<UIWidget>();
		alertParent.rateAlert = Make("RateAlert", ui, false);
		Button("RateYes", alertParent.rateAlert, go, "RateYesPressed");
		Button("RateNo", alertParent.rateAlert, go, "RateNoPressed");
		alertParent.pleaseWait = Make("PleaseWait", ui, false);
		alertParent.purchasedAlready = Make("PurchasedAlready", ui, false);
		Button("PurchasedAlreadyOk", alertParent.purchasedAlready, go, "OkPressed");
		alertParent.iapError = Make("IapError", ui, false);
		Button("IapErrorOk", alertParent.iapError, go, "OkPressed");
		// Callers take alerts[0] as the unlock alert, so the unlock alert must stay first.
		alertParent.alerts = new[] { unlockAlert, alertParent.rateAlert, alertParent.pleaseWait, alertParent.purchasedAlready, alertParent.iapError };
		return alertParent;
	}

	static void MenuEnvironment ()
	{
		Camera cam;
		Transform center;
		var ui = UIRoot(out cam, out center);
		var menu = Make("MenuEnvironment", ui).AddComponent<MenuEnvironment>();
		menu.cam = cam;
		menu.center = center;
		var alertParent = Alerts(ui, "PurchaseEnvironmentPressed");
		alertParent.menuEnvironment = menu;
		var environments = new[] { "day", "dusk", "fog", "storm", "night", "wind" };
		var buttons = new List<UIButton>();
		menu.environmentButtons = new EnvironmentButton[environments.Length];
		// environmentIndex follows the array order, so day is 0 and wind is 5.
		for (int i = 0; i < environments.Length; i++) {
			var button = Button(environments[i], ui, null, "Pressed");
			var environment = menu.environmentButtons[i] = button.gameObject.AddComponent<EnvironmentButton>();
			environment.environment = environments[i];
			environment.environmentIndex = i;
			environment.lockGameObject = Make(environments[i] + "Lock", button.gameObject);
			environment.unlockAlert = alertParent.alerts[0];
			environment.menuEnvironment = menu;
			environment.alertParent = alertParent;
			buttons.Add(button);
		}
		var back = Button("Back", ui, null, "Pressed");
		back.gameObject.AddComponent<BackButton2>().levelToLoad = "MenuMain";
		buttons.Add(back);
		menu.buttonsToDisable = buttons.ToArray();
		menu.widgetsToMoveUnderAd = new UIWidget[] { Widget<UILabel>("Header", ui, 300), Widget<UIWidget>("EnvironmentButtons", ui, 200) };
		// Each ratio belongs to the widget at the same index in widgetsToMoveUnderAd.
		menu.widgetMoveRatio = new[] { 1f, 0.5f };
	}

	static void MenuPlane ()
	{
		Camera cam;
		Transform center;
		var ui = UIRoot(out cam, out center);
		var menu = Make("MenuPlane", ui).AddComponent<MenuPlane>();
		menu.cam = cam;
		menu.center = center;
		var alertParent = Alerts(ui, "PurchasePlanePressed");
		alertParent.menuPlane = menu;
		menu.title = Widget<UILabel>("PlaneTitle", ui, 330);
		menu.title.text = "Choose a plane";
		menu.page1Parent = Make("Page1Planes", ui);
		menu.page2Parent = Make("Page2Planes", ui);
		var buttons = new List<UIButton>();
		var planes = new List<PlaneButton>();
		foreach (var name in Locks.planeNames.Where(n => n != null)) {
			// planes.Count is read before the add, so the first 21 non-null names (indices 0..20)
			// go to page 1 and any later ones to page 2, matching the Take(21) and Skip(21) below.
			var button = Button(name, planes.Count < 21 ? menu.page1Parent : menu.page2Parent, null, "ButtonPressed");
			button.gameObject.AddComponent<UITexture>().topAnchor.absolute = 280;
			var plane = button.gameObject.AddComponent<PlaneButton>();
			plane.planeName = name;
			plane.menuPlane = menu;
			plane.lockGameObject = Make(name + "Lock", button.gameObject);
			plane.unlockAlert = alertParent.alerts[0];
			plane.alertParent = alertParent;
			planes.Add(plane);
			buttons.Add(button);
		}
		menu.planeButtons = planes.Take(21).ToArray();
		menu.plane2Buttons = planes.Skip(21).ToArray();
		var page1 = Button("Page1", ui, menu.gameObject, "Page1Button");
		var page2 = Button("Page2", ui, menu.gameObject, "Page2Button");
		menu.page1Button = page1.gameObject;
		menu.page2Button = page2.gameObject;
		page1.gameObject.AddComponent<UITweener>();
		page2.gameObject.AddComponent<UITweener>();
		menu.page1Label = page1.gameObject.AddComponent<UILabel>();
		menu.page2Label = page2.gameObject.AddComponent<UILabel>();
		buttons.Add(page1);
		buttons.Add(page2);
		menu.buttonsToDisable = buttons.ToArray();
		menu.widgetsToMoveUnderAd = new UIWidget[] { menu.title, Widget<UIWidget>("Pages", ui, 250) };
		menu.widgetMoveRatio = new[] { 1f, 0.5f };
		// TestPlane sends OnClick to itself, where TestPlaneButton holds the plane name F16.
		Button("TestPlane", ui, null, "OnClick").gameObject.AddComponent<TestPlaneButton>().planeName = "F16";
	}

	static void MenuMission ()
	{
		var ui = UIRoot();
		var menu = Make("MenuMission", ui).AddComponent<MenuMission>();
		menu.lockGameObject = Button("PlaneLock", ui, menu.gameObject, "LockPressed").gameObject;
		var buttons = new List<UIButton>();
		for (int airport = 1; airport <= Airports; airport++) {
			var button = Button("Mission" + airport, ui, menu.gameObject, "MissionPressed");
			var mission = button.gameObject.AddComponent<MissionButton>();
			mission.button = airport;
			// The click argument is the MissionButton component, whose button field holds the
			// airport number from 1 to Airports.
			button.argument = mission;
			buttons.Add(button);
		}
		menu.buttonsToDisable = buttons.ToArray();
		menu.alertParent = Alerts(ui, "PurchasePlanePressed");
		menu.alertParent.menuMission = menu;
		menu.unlockAlert = menu.alertParent.alerts[0];
	}

	static void MenuOptions ()
	{
		var ui = UIRoot();
		Button("Back", ui, null, "Pressed").gameObject.AddComponent<BackButton2>().levelToLoad = "MenuMain";
	}

	static void Tutorial ()
	{
		var ui = UIRoot();
		var tutorial = Make("Tutorial", ui).AddComponent<Tutorial>();
		// All three tutorial screens start active.
		tutorial.screens = new[] { Make("Screen1", ui), Make("Screen2", ui), Make("Screen3", ui) };
		var next = Button("Next", ui, tutorial.gameObject, "nextPressed");
		tutorial.button = next.gameObject.AddComponent<UILabel>();
		tutorial.button.text = "Next";
	}

	static void InterstitialAd ()
	{
		Make("InterstitialAd").AddComponent<InterstitialAd>();
	}
}
