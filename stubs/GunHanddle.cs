// Stand-in for the first-person gun kit's gun holder: the member that the game calls.
using UnityEngine;

public class GunHanddle : MonoBehaviour {
	public Gun[] guns;

	// Gun i becomes the active one; the others are put away.
	public void SwitchGun(int i){
		for(int k = 0; k < guns.Length; k++){
			guns[k].gameObject.SetActive(k == i);
		}
	}
}
