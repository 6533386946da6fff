/*
 * Static GUI helpers shared by scenes: instantiate loads one reused audio source, the click clip
 * and eight loading frames, and it must run before SoundButton or showLoadingAnimation read them.
 * SoundButton reports every click but plays the sound only when the sounds setting is on.
 */
using UnityEngine;

public class GameGUI : MonoBehaviour {
	static AudioSource audioSource;
	static AudioClip sound;
	private static float loadingAnimSpeed = 10;
	static Texture[] loadingAnimationTex;
	static float currentFrame;
	
	/// <summary>
	/// Null checks stop repeat calls from creating another audio object, while the frames are
	/// reloaded on each call.
	/// </summary>
	public static void instantiate(){
		if(audioSource==null)
		{
			audioSource = (AudioSource)new GameObject().AddComponent("AudioSource");
		}
		if(sound==null)
		{
			sound= (AudioClip)Resources.Load("Sounds/click");
		}
		audioSource.loop=false;
		
		loadingAnimationTex = new Texture[8];
		loadingAnimationTex[0] = (Texture)Resources.Load("LoadingAnimation/l1");
		loadingAnimationTex[1] = (Texture)Resources.Load("LoadingAnimation/l2");
		loadingAnimationTex[2] = (Texture)Resources.Load("LoadingAnimation/l3");
		loadingAnimationTex[3] = (Texture)Resources.Load("LoadingAnimation/l4");
		loadingAnimationTex[4] = (Texture)Resources.Load("LoadingAnimation/l5");
		loadingAnimationTex[5] = (Texture)Resources.Load("LoadingAnimation/l6");
		loadingAnimationTex[6] = (Texture)Resources.Load("LoadingAnimation/l7");
		loadingAnimationTex[7] = (Texture)Resources.Load("LoadingAnimation/l8");
	}

	public static bool SoundButton(Rect position, string text, GUIStyle style) {
	
		if (GUI.Button(position, text, style)) {
		    if((bool)GameData.Settings()["sounds"]) {
	            audioSource.PlayOneShot(sound);		        
		    }
		     
		    return true;
		}
		return false;
	}
	
	    public static Texture showLoadingAnimation()
    {
        currentFrame += Time.deltaTime * loadingAnimSpeed;
        // currentFrame grows by 10 per second, so a value of 9.3 gives frame 9 % 8 = 1 and the
        // frames keep cycling.
        int frame = Mathf.FloorToInt(currentFrame) % loadingAnimationTex.Length;
        if (currentFrame == loadingAnimationTex.Length)
            currentFrame = 0;

        return loadingAnimationTex[frame];
    }
}
