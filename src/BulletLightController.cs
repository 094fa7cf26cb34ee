/*
 * Light bullet: on touching anything not tagged Effect or Player it deals 40 damage to a Damagable
 * target, leaves a two-second blood spark and destroys itself, even when nothing took damage.
 */
using UnityEngine;

public class BulletLightController : MonoBehaviour {

	public ParticleSystem bloodSpark;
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

		Damagable damagable = other.gameObject.GetComponent<MonoBehaviour>() as Damagable;
		if(damagable != null){
			damagable.damage(40);
		}

        // The spark keeps the prefab's own rotation rather than the bullet's.
        ParticleSystem newBloodSpark = (ParticleSystem)Instantiate(bloodSpark, gameObject.transform.position, bloodSpark.transform.rotation);
        newBloodSpark.Play();
        Destroy(newBloodSpark.gameObject, 2);

		Destroy(gameObject);
	}
}
