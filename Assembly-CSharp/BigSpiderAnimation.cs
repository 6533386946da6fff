/*
 * Cycles the renderer's main texture through four frames loaded from a Resources folder, swapping
 * every 0.08 seconds on a repeating invoke started in Start. An empty or null resourcesDir falls
 * back to SpiderBig.
 */
using UnityEngine;

public class BigSpiderAnimation : MonoBehaviour {
	
	public string resourcesDir;
	
	private Texture[]  textures;
	private int currentIndex;
	private int size=1;
	
    void Start() {
        if(resourcesDir == null || string.Empty.Equals(resourcesDir)) {
            resourcesDir = "SpiderBig";
        }

        textures = new Texture[4];
        textures[0] = (Texture)Resources.Load(resourcesDir + "/1");
        textures[1] = (Texture)Resources.Load(resourcesDir + "/2");
        textures[2] = (Texture)Resources.Load(resourcesDir + "/3");
        textures[3] = (Texture)Resources.Load(resourcesDir + "/4");
        
        size = textures.Length;

		InvokeRepeating("ChangeMaterial", 0, 0.08f);
	}
	

	/// <summary>
	/// The index advances before the texture is set, so the first tick shows index 1 (file 2);
	/// after index 3 it wraps to 0.
	/// </summary>
	void ChangeMaterial(){
		currentIndex++;
		if(currentIndex == size){
			currentIndex = 0;
		}
		this.gameObject.renderer.material.mainTexture = textures[currentIndex];
	}
}
