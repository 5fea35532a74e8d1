using UnityEngine;

/// <summary>
/// Plays the click sound of the buttons, from the AudioSource on the "SoundManager" object.
/// </summary>
public class SoundManager : MonoBehaviour {

	public void playSound(){
		GetComponent<AudioSource>().Play();
	}
}
