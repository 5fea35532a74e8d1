using UnityEngine;

public class MusicManager : MonoBehaviour {
	public AudioClip[] songs;
	public int currentSong;


	static MusicManager instance = null;
	void Awake(){
		if(instance != null){
			// The duplicate goes whole, with its AudioSource.
			Destroy(gameObject);
			return;
		}else{
			instance = this;
		}
	}

	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if(!GetComponent<AudioSource>().isPlaying){
			// When a song ends, the same index plays again. The modulo only keeps it in range,
			// e.g. 5 with 3 songs gives 2.
			currentSong = currentSong % songs.Length;
			GetComponent<AudioSource>().clip = songs[currentSong];
			GetComponent<AudioSource>().Play();
		}
	}

	void OnDestroy(){
		// A destroyed duplicate must not clear the live instance.
		if(instance == this){
			instance = null;
		}
	}

	public void pauseMusic(){
		// Update stays off while paused, so it doesn't restart the song.
		enabled = false;
		GetComponent<AudioSource>().Pause();
	}

	public void resumeMusic(){
		enabled = true;
		GetComponent<AudioSource>().Play();
	}

	public void changeMusic(){
		GetComponent<AudioSource>().Stop();
		if(currentSong<songs.Length-1){
			currentSong = currentSong + 1;
		}else{
			currentSong = 0;
		}
		GetComponent<AudioSource>().clip = songs[currentSong];
		GetComponent<AudioSource>().Play();
	}
}
