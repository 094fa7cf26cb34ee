using UnityEngine;

public class MFinish : MonoBehaviour {

	public tk2dTextMesh label;
	public GameObject[] stars;

	public void showStars(int count, bool complete){
		for(int i = 0; i < stars.Length; i++){
			stars[i].active = i < count;
		}
	}
}
