/*
 * Creates one hidden GameObject that lasts across scene loads and carries this component, then on
 * Android calls static methods of a Java class to show a banner or interstitial ad and to hide it.
 * Initialize builds the instance once and stores the settings. Unity's Start then makes the first
 * show call, and OnDisable hides the ad and clears the instance. ShowAndroidAd and HideAndroidAd
 * let other code toggle the ad later, and ShowAndroidAd reads the stored instance, so Initialize
 * must run first.
 */
using UnityEngine;
public class AdsObserver : MonoBehaviour {
	
	private static AdsObserver sInstance;
	public string adWhirlPublisherId;
    public bool isBanner;
    public bool showBannerOnBottom;
    
    public static void Initialize(){
		// Uses a null publisher id, banner mode and bottom placement.
		AdsObserver.Initialize(null, true, true);
	}
	
	public static void Initialize(string publisherId, bool isTypeBanner, bool showOnBottom){
		// While an instance exists, later calls are ignored, including any different arguments
		// they pass.
		if (sInstance == null){
			GameObject go = new GameObject("_AdsObserver");
			// HideAndDontSave keeps the object out of the hierarchy and out of saved scenes.
			go.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			sInstance = go.AddComponent<AdsObserver>();
			sInstance.adWhirlPublisherId = publisherId;
            sInstance.isBanner = isTypeBanner;
            sInstance.showBannerOnBottom = showOnBottom;
		}
	}

	void Start() {
		print("AdsObserver: Start() called");
        if (isBanner)
        {
            // The last argument is the inverse of showBannerOnBottom, so the default bottom
            // placement sends false.
            new AndroidJavaClass("com.evvetor.adwhirlapi.Invoker").CallStatic("showAdBanner", new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"), adWhirlPublisherId, !showBannerOnBottom);
        }
        else {
            new AndroidJavaClass("com.evvetor.adwhirlapi.Invoker").CallStatic("showAdInterstitial", new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"), adWhirlPublisherId, !showBannerOnBottom);
        }
    }
	
	void OnDisable(){
		print("AdsObserver: OnDisable() called");
		new AndroidJavaClass("com.evvetor.adwhirlapi.Invoker")
			.CallStatic("hideAd", new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"));		
		// Clearing the static reference lets a later Initialize build a new object.
		sInstance = null;
	}
	public static void ShowAndroidAd() {
        // Needs a live instance from Initialize, because the mode, id and placement come from it.
        if (sInstance.isBanner)
        {
            new AndroidJavaClass("com.evvetor.adwhirlapi.Invoker").CallStatic("showAdBanner", new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"), sInstance.adWhirlPublisherId, !sInstance.showBannerOnBottom);
        }
        else {
            new AndroidJavaClass("com.evvetor.adwhirlapi.Invoker").CallStatic("showAdInterstitial", new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"), sInstance.adWhirlPublisherId, !sInstance.showBannerOnBottom);
        }
    }
	public static void HideAndroidAd(){
		// Does not touch sInstance, so it works with or without an instance.
		new AndroidJavaClass("com.evvetor.adwhirlapi.Invoker")
			.CallStatic("hideAd", new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"));
	}
}
