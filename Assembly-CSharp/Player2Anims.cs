/*
 * Implements PlayerAnimations for the second player. Walking steps through three walk textures on
 * a repeating invoke every 0.12 seconds, and idling cycles four idle textures in a coroutine.
 * instantiate must run first to fill both arrays. The start and stop methods are guarded by
 * separate flags, and each stop call resets the texture to the set's first frame.
 */
using UnityEngine;
using System.Collections;

public class Player2Anims : MonoBehaviour, PlayerAnimations {

	private Texture[] walk;
	private int walkIndex = 0;
	private bool _isWalkAnimating = false;
	
	private Texture[] idle;
	private int idleIndex;
	private bool _isIdleAnimating;
	
	public void instantiate(){
		walk = new Texture[3];
		walk[0] = (Texture)Resources.Load("Player2/Walk/w1");
		walk[1] = (Texture)Resources.Load("Player2/Walk/w2");
		// Slots 1 and 2 load the same path, so w2 stays on screen for two of every three ticks.
		walk[2] = (Texture)Resources.Load("Player2/Walk/w2");
		
		idle = new Texture[4];
		idle[0] = (Texture)Resources.Load("Player2/Idle/p1");
		idle[1] = (Texture)Resources.Load("Player2/Idle/p2");
		idle[2] = (Texture)Resources.Load("Player2/Idle/p3");
		idle[3] = (Texture)Resources.Load("Player2/Idle/p4");
	}

	public void startWalking(){
		
		if(_isWalkAnimating){
			return;
		} 
		
		InvokeRepeating("WalkAnimation", 0, 0.12f);
		_isWalkAnimating = true;
		
	}
	
	public void stopWalking(){
		
		if(!_isWalkAnimating){
			return;
		} 
		
		// Walking runs on an invoke rather than a coroutine, so it is cancelled by method name.
		CancelInvoke("WalkAnimation");
		walkIndex = 0;
		this.gameObject.renderer.material.mainTexture = walk[walkIndex];
		_isWalkAnimating = false;
		
	} 
	
	
	/// <summary>
	/// This runs every 0.12 seconds and increments before drawing, so the first tick after a start
	/// shows index 1 and the index wraps from 2 to 0.
	/// </summary>
	void WalkAnimation(){
		
		walkIndex++;
		if(walkIndex == walk.Length){
			walkIndex = 0;
		}
		this.gameObject.renderer.material.mainTexture = walk[walkIndex];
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
	/// After 1.6 seconds, the loop shows each idle frame for 0.3 seconds in the order 1, 2, 3, 0, a
	/// 1.2 second cycle.
	/// </summary>
	IEnumerator IdleAnimation(){
		
		yield return new WaitForSeconds(1.6f);
		
		while(true){
			
			this.gameObject.renderer.material.mainTexture = idle[1];
			yield return new WaitForSeconds(0.3f);
			this.gameObject.renderer.material.mainTexture = idle[2];
			yield return new WaitForSeconds(0.3f);
			
			this.gameObject.renderer.material.mainTexture = idle[3];
			yield return new WaitForSeconds(0.3f);
			
			this.gameObject.renderer.material.mainTexture = idle[0];
			yield return new WaitForSeconds(0.3f);
			
		}
	}
}
