/*
 * Sword trigger: each touch of an Enemy-tagged object whose first script is Damagable deals 80
 * damage and, if a blood spark prefab is set, plays it at swordEdge for two seconds.
 */
using UnityEngine;

public class PlayerSwordController : MonoBehaviour {

	public ParticleSystem bloodSpark;
	public GameObject swordEdge;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
		if(other == null || other.gameObject == null){
			return;
		}
		
		if(!"Enemy".Equals(other.gameObject.tag)){
			return;
		}

		Damagable damagable = other.gameObject.GetComponent<MonoBehaviour>() as Damagable;
		if(damagable != null){
			damagable.damage(80);
			if(bloodSpark != null){
				ParticleSystem newBloodSpark = (ParticleSystem)Instantiate(bloodSpark, swordEdge.transform.position, gameObject.transform.rotation);
				newBloodSpark.Play();
				Destroy(newBloodSpark.gameObject, 2);
			}
		}
	}
}
