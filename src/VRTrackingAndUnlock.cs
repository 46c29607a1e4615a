/*
 * Gates VR mode behind either a camera scan or an in-app purchase, each kept in a static flag.
 * OnEnable reads the saved scan flag and the purchase state, then shows the tutorial or the unlock
 * prompt. Update unlocks by scan as soon as tracking starts, and a successful buy or restore
 * request ends in the unlock acquired menu.
 */
using UnityEngine;

public class VRTrackingAndUnlock : MonoBehaviour {

	public static bool unlockedByPurchase;

	
	// PROMPT UNLOCK STUFF
	public GameObject promptUnlockMenus;
	public GameObject tutorialMenu;
	public GameObject unlockAcquiredMenu;
	public GameObject[] destroyIfUnlocked;

	
	public static bool unlockedByScanning = false;
	
	
	GameObject bgCam;
	
	void OnEnable(){

		// A missing key reads as "false"; any other stored text counts as unlocked.
		unlockedByScanning = (PlayerPrefs.GetString("unlockedByScanning", "false") == "false") ? false : true;
		unlockedByPurchase = IAPHandler.IsProductUnlocked(IAPHandler.VRMODE_UNLOCK);
		
		tutorialMenu.SetActive((unlockedByScanning || unlockedByPurchase));
		promptUnlockMenus.SetActive(!tutorialMenu.activeSelf);
		unlockAcquiredMenu.SetActive(false);
		
		if (unlockedByPurchase || unlockedByScanning){	
			foreach (GameObject go in destroyIfUnlocked){
				Destroy(go);
			}
		}
	}
	
	void Update(){

		if (bgCam == null) bgCam = GameObject.Find("TextureBufferCamera");
		
		// The clear flag and the move up are applied only while the flag differs, so they run once
		// per camera found.
		if (bgCam != null && bgCam.GetComponent<Camera>().clearFlags != CameraClearFlags.Nothing){ 
			bgCam.GetComponent<Camera>().clearFlags = CameraClearFlags.Nothing;
			bgCam.transform.position = Vector3.up * 100;
		}
		
		// The scan flag is saved, so after the first unlock this check stays false in later
		// sessions too.
		if (!unlockedByScanning && VRTracking.isTracking) UnlockViaScan();
	}
	
	public void PromptDestoryIfUnlocked(){
		
		foreach (GameObject goToDest in destroyIfUnlocked){
			// Unlike DestroyPurchaseScreens, this removes the objects after one second without
			// checking either unlock.
			Destroy(goToDest, 1f);
		}
	}
	
	public void DestroyPurchaseScreens(){
		
		if (IAPHandler.IsProductUnlocked(IAPHandler.VRMODE_UNLOCK) || unlockedByScanning){	
			foreach (GameObject go in destroyIfUnlocked){
				Destroy(go, 1f);
			}
		}
	}
	
	void UnlockViaScan(){
		
		unlockedByScanning = true;
		PlayerPrefs.SetString("unlockedByScanning", "true");
		PlayerPrefs.Save();
		
		promptUnlockMenus.SetActive(false);
		tutorialMenu.SetActive(false);
		unlockAcquiredMenu.SetActive(true);
	}
	
	public void BuyVRMode(){
		// The handler is attached just before the request and detaches itself when it runs, so
		// each request is answered once.
		IAPHandler.OnPurchaseFinished += HandleIAPHandlerOnPurchaseFinished;
		IAPHandler.MakePurchase(IAPHandler.VRMODE_UNLOCK);
	}
	
	public void RestorePurchases(){
		IAPHandler.OnRestoreFinished += HandleIAPHandlerOnRestoreFinished;
		IAPHandler.RestorePurchase(IAPHandler.VRMODE_UNLOCK);
	}
	
	void HandleIAPHandlerOnRestoreFinished(bool wasSuccessful, string productID)
	{
		// remove delegate
		IAPHandler.OnRestoreFinished -= HandleIAPHandlerOnRestoreFinished;
		
		if (wasSuccessful && productID == IAPHandler.VRMODE_UNLOCK){
			PurchasedVR();
		}
	}
	
	
	void HandleIAPHandlerOnPurchaseFinished(bool wasSuccessful, string productID)
	{
		IAPHandler.OnPurchaseFinished -= HandleIAPHandlerOnPurchaseFinished;
		
		if (wasSuccessful && productID == IAPHandler.VRMODE_UNLOCK){
			PurchasedVR();
		}
	}
	
	
	void PurchasedVR(){
		promptUnlockMenus.SetActive(false);
		tutorialMenu.SetActive(false);
		unlockAcquiredMenu.SetActive(true);
	}
}
