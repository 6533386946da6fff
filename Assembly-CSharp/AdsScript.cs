/*
 * Unity component whose Start passes its banner and bottom-position flags, both true by default,
 * to AdsObserver.Initialize.
 */
using UnityEngine;

[System.Serializable]
public partial class AdsScript : MonoBehaviour {

	public bool isBanner;
	public bool showOnBottom;

	public AdsScript() {
		isBanner = true;
		showOnBottom = true;
	}

	public virtual void Start () {
		AdsObserver.Initialize("YOUR_ADS_APP_ID", isBanner, showOnBottom); 
	}

	public virtual void Main () {
	
	}
}
