/*
 * Spins a loading indicator by cycling the renderer's main texture through eight frames every 0.12
 * seconds. Call instantiate before the other methods, because it fills the frame array they index.
 * isLoadingAnimation makes extra start or stop calls return early, so only one repeating invoke
 * runs at a time.
 */
using UnityEngine;

public class LoadingAnimation : MonoBehaviour {

	private Texture[] loadingCircle;
	private int loadingIndex = 0;
	private bool isLoadingAnimation = false;

	public void instantiate(){
		
		loadingCircle = new Texture[8];
		loadingCircle[0] = (Texture)Resources.Load("Loading/l1");
		loadingCircle[1] = (Texture)Resources.Load("Loading/l2");
		loadingCircle[2] = (Texture)Resources.Load("Loading/l3");
		loadingCircle[3] = (Texture)Resources.Load("Loading/l4");
		loadingCircle[4] = (Texture)Resources.Load("Loading/l5");
		loadingCircle[5] = (Texture)Resources.Load("Loading/l6");
		loadingCircle[6] = (Texture)Resources.Load("Loading/l7");
		loadingCircle[7] = (Texture)Resources.Load("Loading/l8"); 

		
	}

	public void startLoading(){

		if(isLoadingAnimation){
			return;
		}						    
		InvokeRepeating("LoadingAnimationStart", 0, 0.12f); 
		isLoadingAnimation = true;

	}

	public void stopLoading(){ 

		if(!isLoadingAnimation){
			return;
		}
		
		CancelInvoke("LoadingAnimationStart");
		// Stopping puts frame 0 back on screen; the next start's immediate tick then shows index
		// 1.
		loadingIndex = 0;
		this.gameObject.renderer.material.mainTexture = loadingCircle[loadingIndex];
		isLoadingAnimation = false; 
	} 
	
	
	private void LoadingAnimationStart(){
		
		// Wraps from index 7 back to 0 because the array has eight frames.
		loadingIndex++;
		if(loadingIndex == loadingCircle.Length){
			loadingIndex = 0;
		}
		this.gameObject.renderer.material.mainTexture = loadingCircle[loadingIndex];
	} 
}
