/*
 * Handles alert buttons and purchase messages for the menus. The purchase and restore buttons show
 * the wait alert, register this object as Locks' notificationListener and hand a SKU to Locks. The
 * message handlers close every alert in alerts and show an error or an already-purchased alert
 * where needed. They then tell whichever of the plane, environment and mission menus are assigned
 * that the alert closed. The rate buttons open a store page and then load the MenuMission scene.
 */
using UnityEngine;
using System.Collections;

public class AlertParent : MonoBehaviour {

	/// <summary>
	/// Found by name in Start, so the purchase methods need Start to have run first.
	/// </summary>
	public Locks locks;
	
	/// <summary>
	/// -1 means no item is selected; UnlockSuccess skips the unlock calls for -1.
	/// </summary>
	public int planeIndex = -1;
	public int environmentIndex = -1;
	public int packIndex = -1;
	
	public MenuPlane menuPlane;
	public MenuEnvironment menuEnvironment;
	public MenuMission menuMission;

	public GameObject rateAlert;
	/// <summary>
	/// These are the alerts that CloseAll hides; every entry must be assigned.
	/// </summary>
	public GameObject[] alerts;
	public GameObject pleaseWait;
    public GameObject purchasedAlready;
	public GameObject iapError;
	private bool purchaseSinglePlane;
	
	// Use this for initialization
	public void Start () 
	{
		locks = (Locks)GameObject.Find("Locks").GetComponent(typeof(Locks)); 
	}
			
	//common events
	public virtual void RateYesPressed () {
		rateLink();
		rateAlert.SetActive(false);
		RateDone();	
	}

	/// <summary>
	/// Chooses the page by Locks.os first and then by Locks.store; any other combination opens
	/// nothing.
	/// </summary>
	public static void rateLink()
	{
		if(Locks.os == OS.iOS)
		{
			Application.OpenURL("http://appstore.com/airplaneflyhawaii/id000000000");					
		}
		else if (Locks.store == Store.GooglePlay) 
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplegames.airplaneflyhawaii");					
		}
		else if (Locks.store == Store.Amazon) 
		{
			Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.examplegames.airplaneflyhawaii");					
		}
	}
		   
	public virtual void RateNoPressed () {
		rateAlert.SetActive(false);
		RateDone();
	}
	
	/// <summary>
	/// Both OK and Cancel close every alert and notify the menus at once, because a wait of 0 skips
	/// the yield.
	/// </summary>
	public virtual void OkPressed () {
		CloseAll();
		StartCoroutine(AlertClosed(0));
	}
	
	public virtual void CancelPressed () {
		CloseAll();
		StartCoroutine(AlertClosed(0));
			
	}

	/// <summary>
	/// planeIndex must index into Locks.PlaneSKUs, so the default -1 would throw. The wait alert is
	/// shown and the listener is set before the purchase starts.
	/// </summary>
	public virtual void PurchasePlanePressed () {
		ShowPleaseWait();		
		print ("sending purchase plane message to locks for sku="+Locks.PlaneSKUs[planeIndex]);
		purchaseSinglePlane = true;
		locks.notificationListener = gameObject;
		Locks.ProcessPurchase(Locks.PlaneSKUs[planeIndex]);
	}

	public virtual void RestorePressed () {
		ShowPleaseWait();
		print ("sending restore message to store kit plugin");
		locks.notificationListener = gameObject;
		Locks.ProcessRestorePurchases();
	}

	/// <summary>
	/// environmentIndex has the same rule for Locks.EnvironmentSKUs.
	/// </summary>
	public virtual void PurchaseEnvironmentPressed () {
		ShowPleaseWait();
		print ("sending purchase environment message to locks for sku="+Locks.EnvironmentSKUs[environmentIndex]);		
		locks.notificationListener = gameObject;
		Locks.ProcessPurchase(Locks.EnvironmentSKUs[environmentIndex]);
	}
	
	public virtual void PurchaseFullGamePressed () {
		ShowPleaseWait();
		print ("sending purchase full game message to locks with sku="+Locks.FullgameSKU);
		locks.notificationListener = gameObject;
		Locks.ProcessPurchase(Locks.FullgameSKU);
	}
	
	/// <summary>
	/// Hides every alert in alerts first, so the wait alert is the one that stays visible.
	/// </summary>
	public virtual void ShowPleaseWait () {
		CloseAll();
		pleaseWait.SetActive(true);
	}
	
	//common messages
	public virtual void RestoreFinished () {		
		// WaitForSeconds counts scaled time, so if timeScale were still 0 the 6-second wait below
		// would never end.
		Time.timeScale = 1;
		StartCoroutine(WaitAndRestoreFinished());
	}
	
	public virtual IEnumerator WaitAndRestoreFinished () {
		yield return new WaitForSeconds(6);
		CloseAll();
		StartCoroutine(AlertClosed(0));
	}
	
	public virtual void RestoreFailed (){
		CloseAll();
		StartCoroutine(AlertClosed(0));
		// The error is shown after the alerts are closed, so CloseAll cannot hide it.
		ShowIAPError(I2.Loc.LocalizationManager.GetTermTranslation("RestorePurchasesFailed")); 
	}
	
	public virtual void InAppPurchasesUnsupported () {
		purchaseSinglePlane = false;
		CloseAll();
		ShowIAPError(I2.Loc.LocalizationManager.GetTermTranslation("PurchasingUnsupported"));
	}
	
	public virtual void RateDone()
    {		
		Application.LoadLevel("MenuMission");
	}
	
	public virtual void PurchaseSuccessful (string sku) {
		PurchaseSuccess(true);
	}
	
	/// <summary>
	/// Closes the alerts, notifies the menus and clears purchaseSinglePlane; the flag passed in is
	/// not read.
	/// </summary>
	public virtual void PurchaseSuccess (bool progressToNextScene) {
		CloseAll();
		StartCoroutine(AlertClosed(0));
		purchaseSinglePlane = false;
	}
	
	public virtual void PurchaseCancelled (string error) {
		CloseAll();
		StartCoroutine(AlertClosed(0));
		purchaseSinglePlane = false;
	}
	
	/// <summary>
	/// Leaves the purchasedAlready alert showing and does not notify the menus.
	/// </summary>
	public virtual void PurchasedAlready (string sku) {
		CloseAll();
        purchasedAlready.SetActive(true);
	}
	
	public virtual void PurchaseFailed(string error) {
        purchaseSinglePlane = false;
		CloseAll();
		ShowIAPError(string.Format(I2.Loc.LocalizationManager.GetTermTranslation("PurchasedFailed"), error)); 
	}
	
	public virtual void ShowIAPError (string error) {
		iapError.SetActive(true);
	}
	
	/// <summary>
	/// With waitTime 0 or less it runs at once. The mission menu is told to close and clear its
	/// lock only when planeIndex is 0 or more.
	/// </summary>
	public virtual IEnumerator UnlockSuccess (float waitTime) {
		if(waitTime>0)yield return new WaitForSeconds(waitTime);
		
		if(planeIndex != -1) locks.unlockPlane(planeIndex);
		if(environmentIndex != -1) locks.unlockEnv(environmentIndex);
		if (menuPlane) menuPlane.OnAlertClose();
		if (menuEnvironment) menuEnvironment.OnAlertClose();
		if (menuMission && planeIndex >= 0) 
		{
			menuMission.OnAlertClose();
			menuMission.ClearLock (planeIndex);
		}
	}
	
	public virtual IEnumerator AlertClosed (float waitTime) {
		if(waitTime>0)yield return new WaitForSeconds(waitTime);
		if (menuPlane) menuPlane.OnAlertClose();
		if (menuEnvironment) menuEnvironment.OnAlertClose();
		if (menuMission) menuMission.OnAlertClose();
	}    
	
	/// <summary>
	/// Throws on a null entry in alerts.
	/// </summary>
	public virtual void CloseAll () {
		foreach (GameObject go in alerts) go.SetActive(false);
	}

	public void Main () {}
}
