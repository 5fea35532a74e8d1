// Stand-in for the first-person gun kit's gun: the member that the game reads and sets.
using UnityEngine;

public class Gun : MonoBehaviour {
	// Bullets left in the clip; the kit takes one for each shot.
	public int Clip;
}
