/*
 * Player state: health starts at MAX_HIT_POINTS, and damage lowers it and reports to callbacks. An
 * AnimState value is pushed into the Animator every frame; shoot and swordAttack set it. doAttack
 * fires the weapon at the stored coordinates and returns to idle, and doReady returns to idle
 * without firing.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour, AnimationProccedable, Damagable{

	public static float MAX_HIT_POINTS = 100f;

	private AnimState animState = AnimState.IDLE;
	private float currentHitPoints;
	public Animator animator;
	public WeaponManager weaponManager;
	private Vector3 attackingCoords;
	private DamagableFeature damagableFeature = new DamagableFeature();
	// Use this for initialization
	void Start () {
		currentHitPoints = MAX_HIT_POINTS;
		logAnimState();
	}

	void logAnimState(){
		Debug.Log("Player animState=" + animState);
		// Reschedules itself, so the state is logged every 5 s for the life of the object.
		Invoke("logAnimState", 5);
	}

	// Update is called once per frame
	void Update () {
		animator.SetInteger("animState", (int)animState);
	}

	public float getHP(){
		return currentHitPoints;
	}

    public float getHPRatio()
    {
        return currentHitPoints / MAX_HIT_POINTS;
    }

	#region Damagable implementation

	public void damage (float amount)
	{
		if(currentHitPoints < 1)
			return;

		currentHitPoints -= amount;

		damagableFeature.fireEvent(amount, currentHitPoints);
	}

	public void addDamageEvent (DamageEvent damageEvent)
	{
		damagableFeature.addDamageEvent(damageEvent);
	}

	#endregion
	public Vector3 getPosition(){
		return gameObject.transform.position;
	}

	public GameObject getPlayerObject(){
		return gameObject;
	}

	public void swordAttack(){
		animState = AnimState.MELEE_ATTACK;
	}

	public void shoot(Vector3 attackCoords){
		attackingCoords = attackCoords;
		// Only the idle state starts shooting, so repeated calls during an attack just update the
		// coordinates that doAttack will use.
		if(animState == AnimState.IDLE){
			animState = AnimState.SHOOTING;
		}
	}

	public void doAttack(){
		weaponManager.tryFire(attackingCoords);
		animState = AnimState.IDLE;
	}

	public void doReady(){
		animState = AnimState.IDLE;
	}

	public void doDie(){
		
	}

	enum AnimState{
		IDLE,
		SHOOTING,
		MELEE_ATTACK
	}
}
