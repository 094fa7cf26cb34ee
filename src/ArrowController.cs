/*
 * Sticks an arrow into the first enemy or terrain it touches. A Damagable target takes 40 damage
 * and gets two opposite blood sparks, then the arrow is parented to the target, through
 * EnemyController.addNestedObject when the target is an enemy.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour {

	public ParticleSystem bloodSpark;

	/// <summary>
	/// Set on the first accepted hit so later contacts while embedded are ignored.
	/// </summary>
	private bool wasted = false;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter(Collider other){
		if(wasted || other == null || other.gameObject == null){
			return;
		}
		if(!"Enemy".Equals(other.gameObject.tag) && !"Terrain".Equals(other.gameObject.tag)){
			return;
		}

		wasted = true;
		if(!gameObject.rigidbody.isKinematic){
			gameObject.rigidbody.velocity = Vector3.zero;
		}
		Damagable damagable = other.gameObject.GetComponent<MonoBehaviour>() as Damagable;
		if(damagable != null){
			damagable.damage(40);
			if(bloodSpark != null){
				ParticleSystem firstSpark = (ParticleSystem)Instantiate(bloodSpark, gameObject.transform.position, gameObject.transform.rotation);
				// Rotated 180 degrees about X so this spark sprays back along the arrow's path.
				ParticleSystem backSpark = (ParticleSystem)Instantiate(bloodSpark, gameObject.transform.position, gameObject.transform.rotation*Quaternion.Euler(180, 0, 0));
				firstSpark.Play();
				backSpark.Play();
				Destroy(firstSpark.gameObject, 2);
				Destroy(backSpark.gameObject, 2);
			}
		}

		EnemyController newDaddy = other.gameObject.GetComponent<MonoBehaviour>() as EnemyController;
		if(newDaddy != null){
			newDaddy.addNestedObject(gameObject);
		}else{
			gameObject.transform.parent = other.gameObject.transform;
			gameObject.rigidbody.isKinematic = true;
		}
	}
}
