/*
 * Shows full-screen tutorial pages, moving on one page per key press. After the last page it loads
 * the first level asynchronously while a loading image is drawn over the page. Page images are
 * chosen by step number plus the language suffix.
 */
using System.Collections;
using UnityEngine;

public class TutorialClass : MonoBehaviour {
	private int currentStep;
	private Texture2D tutorialImage;
	private AsyncOperation loadLevelTask;
	private string language;

	
	public int totalSteps = 2;
    private float sizeFactor=1f;
	
	void Start() {
		// Scales the loading image against a 960-pixel-high layout, so a 1920-high screen gives 2.
		sizeFactor = Screen.height / 960f;
        GameGUI.instantiate();
		language = GameData.LanguageSuffix();
		currentStep = 1;
		tutorialImage = (Texture2D)Resources.Load("Tutorial/step1"+language); 
		AdsObserver.HideAndroidAd();
	}

	void Update() {
        if (Input.GetKey(KeyCode.Space))
            return; //so that we can doTheNext for demo

		if (Input.anyKeyDown) {
			if (currentStep == totalSteps) {
				// The null check stops extra key presses from starting a second load.
				if (loadLevelTask == null)
					StartCoroutine("LoadLevelWithProgress", "LevelScene 1_1_0");
			} else {
				currentStep++;
				tutorialImage = (Texture2D)Resources.Load("Tutorial/step" + currentStep+language);
			}
		}
	}

	void OnGUI() {
		Rect textureRect = new Rect(0, 0, Screen.width, Screen.height);
		GUI.DrawTexture(textureRect, tutorialImage);

		if (loadLevelTask != null && !loadLevelTask.isDone) {
			ShowLoadingView();
		}
	}
	
	IEnumerator LoadLevelWithProgress(string levelToLoad) {
		loadLevelTask = Application.LoadLevelAsync(levelToLoad);

		if (loadLevelTask.isDone) {
			loadLevelTask = null;
			StopCoroutine("LoadLevelWithProgress");
		}
		yield return loadLevelTask;
	}
	

	void ShowLoadingView() {
		 Texture loadingImg = (Texture)Resources.Load("LoadingAnimation/loading"+language);
		float loadingWidth = 324*sizeFactor;
		float loadingHeight = 65*sizeFactor;
		// Centred horizontally, 275 scaled pixels above the bottom edge.
		Rect loadingRect = new Rect((Screen.width/2) - loadingWidth / 2, Screen.height - 275*sizeFactor, loadingWidth, loadingHeight);
		GUI.DrawTexture(loadingRect, loadingImg);
	}
}
