/*
 * Animates a menu spider in two modes. While idle, a coroutine blinks its eyes; while moving, a
 * repeating invoke steps through four walk frames every 0.25 seconds. StartMoving and StopMoving
 * switch between the modes, and stopping restores walk frame 0 before blinking resumes.
 */
using UnityEngine;
using System.Collections;

public class Menu_SpiderMovement : MonoBehaviour {
	
	private Texture[]  textures;
	private Texture closedEyes;
	private int currentIndex = 0; 
	private int size=1;
	
	void Start () {
		 
		textures = new Texture[4];
		// size takes the array length, 4, and ChangeMaterial uses it to wrap the index.
		size = textures.Length;
		textures[0] = (Texture)Resources.Load("MenuSpider/1");
		textures[1] = (Texture)Resources.Load("MenuSpider/2");
		textures[2] = (Texture)Resources.Load("MenuSpider/3");
		textures[3] = (Texture)Resources.Load("MenuSpider/4"); 
		closedEyes = (Texture)Resources.Load("MenuSpider/blink"); 

		StartCoroutine("BlinkEyes");
	} 
	
	void ChangeMaterial(){

		currentIndex++; 
		if(currentIndex == size){
			currentIndex = 0;
		}
		this.gameObject.renderer.material.mainTexture = textures[currentIndex];
	} 
	
	void StartMoving(){  
		// The coroutine was started by name, so stopping it by the same name halts the blink
		// before the walk cycle begins.
		StopCoroutine("BlinkEyes");
		InvokeRepeating("ChangeMaterial", 0, 0.25f);
	}

	void StopMoving(){
		CancelInvoke("ChangeMaterial");
		currentIndex = 0;
		this.gameObject.renderer.material.mainTexture = textures[currentIndex];

		StartCoroutine("BlinkEyes");
	}



	IEnumerator BlinkEyes(){
		
		// After a 1.5 second wait, the loop closes the eyes for 0.1 seconds and then shows frame 0
		// for 1.25 seconds.
		yield return new WaitForSeconds(1.5f); 
		
		while(true){
			
			this.gameObject.renderer.material.mainTexture = closedEyes;
			yield return new WaitForSeconds(0.1f); 
			this.gameObject.renderer.material.mainTexture = textures[0]; 
			yield return new WaitForSeconds(1.25f);
		}
	}

}
