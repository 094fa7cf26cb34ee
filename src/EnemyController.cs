/*
 * Drives one enemy: activateEnemy caches the target's Damagable and starts the walk, after which
 * Update turns and pushes the rigidbody toward the target until it is within
 * minimumDistanceToTarget, then switches to attack. The state is copied into the Animator's
 * animState every frame. damage lowers hitPoints and reports to registered callbacks, and the next
 * Update switches to the die state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnemyController : MonoBehaviour, Damagable {

	public float baseDamage = 5f;
	public float speed = 0.5f;
	public float hitPoints = 100;
	public float minimumDistanceToTarget = 3;
	public GameObject target;

	public EnemyRocketController rocket;
	public GameObject rocketStart;

	public Rigidbody movingObject;
	public GameObject mainHips;

	private State enemyState = State.WALK;
	private DamagableFeature damagableFeature = new DamagableFeature();
	private Damagable targetDamagable;
	/// <summary>
	/// Stays false until activateEnemy runs, so an enemy that is placed but never activated does
	/// nothing in Update.
	/// </summary>
	private bool isAlive = false;
	private Animator animator;

	private List<GameObject> nestedObjects = new List<GameObject>();

	enum State{
		/// <summary>
		/// Values 1 to 3 are written straight into the Animator's animState integer.
		/// </summary>
		WALK = 1,
		ATACK,
		DIE,
	}

	private static float GROUND_SPEED_MULT = 800;
	private static float TURN_MULT = 10;

	public void activateEnemy(){
		targetDamagable = target.GetComponent<MonoBehaviour>() as Damagable;
		isAlive = true;
		walk();
	}
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		animator.SetInteger("animState", (int)enemyState);
		Invoke("afterInit", 1);
	}
	
	// Update is called once per frame
	void Update () {

		if(!isAlive){
			return;
		}

		if(hitPoints < 1 && enemyState != State.DIE){
			killEnemy();
		}

		if(enemyState == State.WALK){
			Utils.turnAToB(transform, target.transform.position, Time.deltaTime*speed*TURN_MULT);
			Vector3 direction = getTargetDirection();
			// Multiplying by mass gives light and heavy enemies the same acceleration for the same
			// speed.
			movingObject.AddForce(direction*GROUND_SPEED_MULT*Time.deltaTime*speed*movingObject.mass);
			if(distanceToTarget() < minimumDistanceToTarget){
				enemyState = State.ATACK;
				movingObject.velocity = Vector3.zero;
			}
		}

		animator.SetInteger("animState", (int)enemyState);
	}

	void afterInit(){
	}

	private Vector3 getTargetDirection(){
		return (target.transform.position - gameObject.transform.position).normalized;
	}

	private float distanceToTarget(){
		return Vector3.Distance(gameObject.transform.position, target.transform.position);
	}

	public void addNestedObject(GameObject nestedObject){
		nestedObjects.Add(nestedObject);
		// Arrows are parented to mainHips so they follow the animated body.
		nestedObject.transform.parent = mainHips.transform;
		nestedObject.rigidbody.isKinematic = true;
	}

	public void killEnemy(){
		enemyState = State.DIE;

		gameObject.rigidbody.velocity = Vector3.zero;
	}

	public void removeObject(){
		Destroy(gameObject);
	}

	public void walk(){
		Utils.turnAToB(transform, target.transform.position, 1);
		enemyState = State.WALK;
	}

	public void reinc(){
	}

	void OnTriggerEnter(Collider other){
		if(other.gameObject.Equals(target)){
			Debug.Log("Riched target");
			// Stores the contact distance plus 0.2 so the WALK check in Update treats this spot as
			// close enough if the enemy walks again.
			minimumDistanceToTarget = distanceToTarget() + 0.2f;
			enemyState = State.ATACK;
			gameObject.rigidbody.velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Called by the attack clip's event: an enemy with a rocket launches it at the target instead.
	/// </summary>
	private void damageTarget(){
		if(rocket != null){
			EnemyRocketController newRocket = (EnemyRocketController)Instantiate(rocket, rocketStart.transform.position, rocketStart.transform.rotation);
			newRocket.activate((target.transform.position - rocketStart.transform.position).normalized);
			return;
		}
		targetDamagable.damage(baseDamage);
	}

	public void damage(float amount){
		// Once hitPoints drops below 1, further hits are ignored and no callbacks fire, so a score
		// callback sees hpLeft below 1 at most once.
		if(hitPoints < 1)
			return;

		hitPoints -= amount;

		Debug.Log("enemy HP: " + hitPoints);
		damagableFeature.fireEvent(amount, hitPoints);
	}

	public void addDamageEvent(DamageEvent damageEvent){
		damagableFeature.addDamageEvent(damageEvent);
	}
}
