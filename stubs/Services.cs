// Stand-ins for the AdMob ad service and Facebook sharing and invites, which can't be had here.
using UnityEngine;

public class StartAdmob : MonoBehaviour {
	public static StartAdmob current;

	void Awake() {
		current = this;
	}

	public void ShowInterstitial() {
		Debug.Log("An interstitial ad was shown.");
	}
}

public class ShareAndInvite : MonoBehaviour {
	public bool actveInviteface;
}
