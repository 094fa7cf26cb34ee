/*
 * Enemy rocket: activate sets its starting velocity and direction, after which Update keeps
 * pushing it that way until it is over 1000 units from the origin. It reacts only to Player-tagged
 * triggers, damaging them by impactDamage and exploding. Taking damage itself also explodes it and
 * reports zero hit points left to callbacks.
 */
using UnityEngine;

public class EnemyRocketController : MonoBehaviour, Damagable {

	public float speed;
	public ExplosionController explosion;
	public float impactDamage;

	private bool isActivated = false;
	private Vector3 direction;

	private DamagableFeature damagableFeature = new DamagableFeature();
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!isActivated){
			return;
		}

		gameObject.rigidbody.AddForce(direction*speed);

		if(gameObject.transform.position.magnitude > 1000){
			Destroy(gameObject);
		}
	}

	public void activate(Vector3 direction){
		isActivated = true;
		this.direction = direction;
		gameObject.rigidbody.velocity = direction*speed;
	}

	void OnTriggerEnter(Collider other){
		if(!"Player".Equals(other.gameObject.tag)){
			return;
		}
		
		Damagable damagable = other.gameObject.GetComponent<MonoBehaviour>() as Damagable;
		if(damagable != null){
			damagable.damage(impactDamage);
		}

		blowUp();
	}

	private void blowUp(){
		GameObject newExplosion = (GameObject)Instantiate(explosion.gameObject, gameObject.transform.position, gameObject.transform.rotation);
		newExplosion.particleSystem.Play();
		Destroy(newExplosion, newExplosion.particleSystem.duration);

		Destroy(gameObject);
	}

	#region Damagable implementation
	
	public void damage (float amount)
	{
		// Destroy takes effect only after the current frame's update, so the event below still
		// fires.
		blowUp();
		damagableFeature.fireEvent(amount, 0);
	}
	
	public void addDamageEvent (DamageEvent damageEvent)
	{
		damagableFeature.addDamageEvent(damageEvent);
	}
	#endregion
	
}
