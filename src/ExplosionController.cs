using UnityEngine;

public class ExplosionController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Applies 100 damage on every physics step an enemy stays inside, not just once.
	/// </summary>
	void OnTriggerStay(Collider other){
		Debug.Log("explosion collided");
        if (other.gameObject.tag.Equals("Enemy"))
        {
            Damagable damagable = other.gameObject.GetComponent<MonoBehaviour>() as Damagable;
            // Assumes every Enemy-tagged object has a Damagable as its first MonoBehaviour.
            damagable.damage(100);
        }
	}
}
