/*
 * Loops the renderer's main texture through totalFrames textures named 1 to totalFrames in a
 * Resources folder (Alien when unset), swapping every frameSpeed seconds.
 */
using UnityEngine;

public class EnemyAnimation : MonoBehaviour {

    public string resourcesDir;
    public int totalFrames;
    public float frameSpeed = 0.08f;

    private Texture[]  textures;
    private int currentIndex;
	
    void Start() {
        if(resourcesDir == null || string.Empty.Equals(resourcesDir)) {
            resourcesDir = "Alien";
        }

        textures = new Texture[totalFrames];

        for (int i = 0; i < totalFrames; i++) {
            // File i + 1 lands at index i, so file 1 is at index 0.
            textures[i] = (Texture)Resources.Load(resourcesDir +"/" + (i + 1)); 
        }

		InvokeRepeating("ChangeMaterial", 0, frameSpeed);
	}
	

	void ChangeMaterial(){
		// Increments before drawing; with 4 frames the ticks show indexes 1, 2, 3, 0, 1 and so on.
		currentIndex++;
		if(currentIndex == totalFrames){
			currentIndex = 0;
		}
		this.gameObject.renderer.material.mainTexture = textures[currentIndex];
	}
}
