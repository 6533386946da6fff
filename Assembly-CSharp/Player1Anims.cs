/*
 * Implements PlayerAnimations for the first player by swapping the renderer's main texture from
 * two coroutine loops, one for walking and one for idling. instantiate loads both frame sets and
 * must run before any start or stop call. Each start/stop pair is guarded by its own flag so that
 * repeated calls are ignored. Each stop call resets the texture to the set's first frame.
 */
using UnityEngine;
using System.Collections;

public class Player1Anims : MonoBehaviour, PlayerAnimations {

	private Texture[] walk;
	/// <summary>
	/// The coroutine shows walk frames by fixed index, so walkIndex only serves to pick frame 0
	/// when walking stops.
	/// </summary>
	private int walkIndex = 0;
	private bool _isWalkAnimating = false;
	

	private Texture[] idle;
	private int idleIndex;
	private bool _isIdleAnimating;
	
	public void instantiate(){
		walk = new Texture[2];
		walk[0] = (Texture)Resources.Load("Player1/Walk/p1");
		walk[1] = (Texture)Resources.Load("Player1/Walk/p2");

		idle = new Texture[4];
		idle[0] = (Texture)Resources.Load("Player1/Idle/p1");
		idle[1] = (Texture)Resources.Load("Player1/Idle/p2");
		idle[2] = (Texture)Resources.Load("Player1/Idle/p3");
		idle[3] = (Texture)Resources.Load("Player1/Idle/p4");
	}

	public void startWalking(){
		
		if(_isWalkAnimating){
			return;
		} 
		
		// The coroutine is started by name so that StopCoroutine with the same name can stop it.
		StartCoroutine("WalkAnimation");
		_isWalkAnimating = true;
	
	}

	public void stopWalking(){
		
		if(!_isWalkAnimating){
			return;
		} 
		
		StopCoroutine("WalkAnimation");
		walkIndex = 0;
		this.gameObject.renderer.material.mainTexture = walk[walkIndex];
		_isWalkAnimating = false;
		
	} 


	/// <summary>
	/// After 0.5 seconds, the loop shows frame 1 for 0.2 seconds and frame 0 for 0.8 seconds, one
	/// step per second.
	/// </summary>
	IEnumerator WalkAnimation(){

		yield return new WaitForSeconds(0.5f);
		
		while(true){
			
			this.gameObject.renderer.material.mainTexture = walk[1];
			yield return new WaitForSeconds(0.2f);
			this.gameObject.renderer.material.mainTexture = walk[0];
			yield return new WaitForSeconds(0.8f);
		}
	}

	//idle animation
	public void startIdleAnim(){
		
		if(_isIdleAnimating){
			return;
		} 
		
		StartCoroutine("IdleAnimation");
		_isIdleAnimating = true;
		
	}
	
	public void stopIdleAnim(){
		
		if(!_isIdleAnimating){
			return;
		} 
		
		StopCoroutine("IdleAnimation");
		idleIndex = 0;
		this.gameObject.renderer.material.mainTexture = idle[idleIndex];
		_isIdleAnimating = false;
		
	} 
 
	
	/// <summary>
	/// After 2 seconds, the loop shows frames 1, 2 and 3 for 0.6, 0.8 and 0.5 seconds, then rests
	/// on frame 0 for 3.5 seconds, a 5.4 second cycle.
	/// </summary>
	IEnumerator IdleAnimation(){
		
		yield return new WaitForSeconds(2.0f);
		
		while(true){
			
			this.gameObject.renderer.material.mainTexture = idle[1];
			yield return new WaitForSeconds(0.6f);
			this.gameObject.renderer.material.mainTexture = idle[2];
			yield return new WaitForSeconds(0.8f);

			this.gameObject.renderer.material.mainTexture = idle[3];
			yield return new WaitForSeconds(0.5f);

			this.gameObject.renderer.material.mainTexture = idle[0];
			yield return new WaitForSeconds(3.5f);
			
		}
	}

}
