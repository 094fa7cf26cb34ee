/*
 * Bullet that, on touching anything not tagged Effect or Player, spawns its explosion prefab,
 * deals 100 damage to a Damagable target and destroys itself; Update also removes it once it is
 * over 1000 units from the world origin.
 */
using UnityEngine;

public class BulletController : MonoBehaviour {

	public ExplosionController explosion;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Mathf.Abs(gameObject.transform.position.magnitude) > 1000){
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter(Collider other){
		if(other == null || other.gameObject == null){
			return;
		}

		if("Effect".Equals(other.gameObject.tag) || "Player".Equals(other.gameObject.tag)){
			return;
		}
		Debug.Log("explosion is null? " + (explosion == null));
		GameObject newExplosion = (GameObject)Instantiate(explosion.gameObject, gameObject.transform.position, gameObject.transform.rotation);
		newExplosion.particleSystem.Play();
		// The explosion clone lives for exactly one run of its particle system.
		Destroy(newExplosion, newExplosion.particleSystem.duration);

		Damagable damagable = other.gameObject.GetComponent<MonoBehaviour>() as Damagable;
		if(damagable != null){
			damagable.damage(100);
		}

		Destroy(gameObject);
	}
}
