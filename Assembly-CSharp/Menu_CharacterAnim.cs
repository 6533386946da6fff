/*
 * Animates a menu character from two loaded textures. After 2.5 seconds it shows the second
 * texture for 0.2 seconds, then the first for 4 seconds, and repeats this forever.
 */
using UnityEngine;
using System.Collections;

public class Menu_CharacterAnim : MonoBehaviour {
	
	private Texture[]  textures;
	
	void Start () {

		textures = new Texture[2];
		textures[0] = (Texture)Resources.Load("MainMenuCharacters/spider1");
		textures[1] = (Texture)Resources.Load("MainMenuCharacters/spider2");

		StartCoroutine("ChangeMaterial"); 
	} 
	
	
	IEnumerator ChangeMaterial(){
		
		yield return new WaitForSeconds(2.5f); 
		
		while(true){
			
			this.gameObject.renderer.material.mainTexture = textures[1];
			yield return new WaitForSeconds(0.2f); 
			this.gameObject.renderer.material.mainTexture = textures[0]; 
			yield return new WaitForSeconds(4.0f);
		}
	}
}
