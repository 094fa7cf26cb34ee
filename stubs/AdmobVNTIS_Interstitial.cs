// Stand-in for the AdMob interstitial plug-in (an ad service, not here): it only logs that an ad would show.
using UnityEngine;

public class AdmobVNTIS_Interstitial : MonoBehaviour {
	public void showInterstitial(){
		Debug.Log("Interstitial ad would show here");
	}
}
