using UnityEngine;

public class CleaningController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Whatever enters this trigger is destroyed, with no tag check.
	/// </summary>
	void OnTriggerEnter(Collider other){
		if(other == null || other.gameObject == null){
			return;
		}
		Destroy(other.gameObject);
	}
}
