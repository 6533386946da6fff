/*
 * Static wrapper around native functions linked into the iOS app, covering product requests and
 * purchases, showing and hiding ads, stage scores, the leaderboard and event logging. Each public
 * method passes its arguments unchanged to the matching native function. When running in the macOS
 * editor, each one does nothing instead.
 */
using System.Runtime.InteropServices;

using UnityEngine;

public class IosWrapper
{
	
	/// <summary>
	/// "__Internal" binds to functions linked statically into the app binary, as on iOS.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _RequestAllProducts();
	
	[DllImport("__Internal")]
	private static extern void _ShowAd();
	
	[DllImport("__Internal")]
	private static extern void _HideAd();
	
	[DllImport("__Internal")]
	private static extern void _BuyProduct(string productID);
	
	[DllImport("__Internal")]
	private static extern void _UpdateScoreInGC(string stageIdentifier, string score);
	
	[DllImport("__Internal")]
	private static extern void _showLeaderBoard();
	
	[DllImport("__Internal")]
	private static extern void _logEvent(string eventName, string description);
	
	public static void RequestAllProducts() {		
		// Only the macOS editor is excluded, so on any other platform the native symbol is still
		// called.
		if(Application.platform != RuntimePlatform.OSXEditor)
			_RequestAllProducts();
	}
	public static void BuyProduct(string productID) {		
		if(Application.platform != RuntimePlatform.OSXEditor)
			_BuyProduct(productID);
	}
	
	public static void ShowAd() {		
		if(Application.platform != RuntimePlatform.OSXEditor)
			_ShowAd();
	}
	public static void HideAd() {
		if(Application.platform != RuntimePlatform.OSXEditor)
			_HideAd();
	}
	
	/// <summary>
	/// Both the stage id and the score go across as strings, so callers must format numeric scores
	/// themselves.
	/// </summary>
	public static void UpdateScoreInGC(string stageIdentifier, string score){
		if(Application.platform != RuntimePlatform.OSXEditor)
			_UpdateScoreInGC(stageIdentifier, score);
	}
	public static void ShowLeaderBoard(){
		if(Application.platform != RuntimePlatform.OSXEditor)
			_showLeaderBoard();
	}
	public static void LogEvent(string eventName, string description){
		if(Application.platform != RuntimePlatform.OSXEditor)
			_logEvent(eventName, description);
	}
	
}
