/*
 * Each frame, destroys its game object once the attached particle system stops reporting itself
 * alive.
 */
using UnityEngine;

public class DestroyParticleSysClass : MonoBehaviour {
	 
	void Start () { 

	} 
	
	void Update () {
		if(!particleSystem.IsAlive()){
			Destroy(this.gameObject); 
		}
	}
}
