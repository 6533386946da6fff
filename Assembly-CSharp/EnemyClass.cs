/*
 * Moves an enemy in a straight line on the z = 1 plane with a CharacterController and bounces it
 * off walls, paths and other enemies. Start picks a random heading, Update moves along it, and
 * collision callbacks reflect it. The heading is kept as an angle in degrees, measured from +y
 * toward +x, that drives the sprite rotation. While the enemy is visible, touching the player or a
 * path sets hasEnemyHit on the main camera's SceneClass. An optional coroutine hides the renderer
 * on a timer, and touches made while hidden don't count.
 */
using UnityEngine;
using System.Collections;

public class EnemyClass : MonoBehaviour { 
	
	public float speed = 10.0f; 
	public bool rotateEnemyOnCollision = true;
	public float reflectRepeatTime = 0;

	public bool canHide = false;
	public float hideRepeatTime = 5;
	public float hideDuration = 2;
	
	private Vector3 direction;
	private CharacterController controller;
	private float lastReflectTime = 0;
	
	private SceneClass levelScript;
	private bool isEnemyHidden = false;
	
	
	/// <summary>
	/// lastAngle is the current heading in degrees; previousAngle holds the heading from before the
	/// latest bounce, so rotateEnemy can turn by the difference.
	/// </summary>
	private float lastAngle = 0;
	private float previousAngle = 0;
	
	void Start () {
		levelScript = (SceneClass)Camera.mainCamera.GetComponent(typeof(SceneClass));
		float angle = setRandomDirection(); 
		if(rotateEnemyOnCollision){
			rotateEnemy(angle); 
		}
		lastAngle = angle;

		controller = GetComponent<CharacterController>();
		// The script is disabled as well as destroyed so that Update never calls Move on a missing
		// controller during the frame before the destroy takes effect.
		if(controller == null){
			GameObject.Destroy(this.gameObject);
			this.enabled = false;
		}

		if(canHide){
			StartCoroutine("HideEnemy");
		}
	} 
	 
	private float setRandomDirection(){ 
		
		// Sine goes to x and cosine to y, so 0 degrees heads along +y and 90 degrees gives (1, 0,
		// 0), along +x.
		float random = UnityEngine.Random.Range(0f, 360f);
		float dirX = Mathf.Sin(Mathf.Deg2Rad * random);
		float dirY = Mathf.Cos(Mathf.Deg2Rad * random); 
		direction = new Vector3(dirX, dirY, 0);

		return random;
	} 
	
	
	void Update () { 
		
		controller.Move(direction * Time.deltaTime * speed);
		
		Vector3 newPos = this.gameObject.transform.position;
		// Collisions can push the controller off its plane, so z is forced back to 1 after each
		// move.
		if(newPos.z != 1){
			newPos.z = 1;
			this.gameObject.transform.position = newPos;
		}
	} 
	
	
	void OnControllerColliderHit( ControllerColliderHit hit){
		
		string hitName = hit.collider.tag;

		if("Player".Equals(hitName) && !isEnemyHidden){
			
			levelScript.hasEnemyHit = true;
			// This destroys only the player's collider component, not its game object.
			GameObject.Destroy(hit.collider);
			return;
		}
		else if("Wall".Equals(hitName) || "Path".Equals(hitName) || "Enemy".Equals(hitName)){
			
			if(hit.collider.tag.Equals("Path") && !isEnemyHidden){
				levelScript.hasEnemyHit = true;
			}
			
			// Bounces within reflectRepeatTime seconds of the previous one are ignored; the
			// default of 0 lets every hit reflect.
			if(lastReflectTime + reflectRepeatTime > Time.time){
				return;
			}
			lastReflectTime = Time.time;
			
			//rotate enemy 
			Vector3 normal = hit.normal;

			Vector3 reflectedVector = Vector3.Reflect( direction , normal);
			// Acos of y gives 0 to 180, and a direction toward negative x takes the other half, 180
			// to 360, as in setRandomDirection.
			float angle =  Mathf.Rad2Deg * Mathf.Acos(reflectedVector.y);
			if(reflectedVector.x < 0){
				angle = 360 - angle;
			}
				
			previousAngle = lastAngle;
			
			// Exact axis-aligned or repeated headings get a new random direction. For example,
			// heading (0, 1) reflected off normal (0, -1) gives (0, -1) and 180 degrees, which is
			// replaced.
			if(angle == 0 || angle == 90 || angle == 180 || angle == 270 || angle == 360){		
				angle = setRandomDirection(); 		
			}
			else if(angle == previousAngle){
				angle = setRandomDirection(); 
			}
			else{ 
					direction = reflectedVector; 
			}
			lastAngle = angle;
			 
			// The hit normal can have a z part, so the reflected direction is flattened back onto
			// the plane.
			if(direction.z != 0){
				direction.z = 0;
			}
			
			if(rotateEnemyOnCollision){
				rotateEnemy(angle);
			}
			
		}
	}
	
	
	/// <summary>
	/// Going from 30 to 100 degrees, for example, rotates the transform by -70 degrees about the z
	/// axis.
	/// </summary>
	private void rotateEnemy(float angle){ 
		// Rotates by the difference from the previous angle, the direction it faces.
		this.transform.Rotate(Vector3.forward, previousAngle - angle); 
	}


	
	
	/// <summary>
	/// With the defaults, the enemy stays visible for 5 seconds, hides for 2 seconds, and repeats
	/// this for as long as the object exists.
	/// </summary>
	IEnumerator HideEnemy(){
		
		yield return new WaitForSeconds(hideRepeatTime);
		
		while(this.gameObject != null){
			this.gameObject.renderer.enabled = false;
			isEnemyHidden = true;

			yield return new WaitForSeconds(hideDuration);

			this.gameObject.renderer.enabled = true;
			isEnemyHidden = false;
			
			yield return new WaitForSeconds(hideRepeatTime);
		}
	}
}
