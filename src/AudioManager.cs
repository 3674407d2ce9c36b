using UnityEngine;

/// <summary>
/// Menu music and button clicks. Singleton kept across scene loads; a later copy destroys itself.
/// </summary>
public class AudioManager : MonoBehaviour {

	public AudioSource menuBG;
	public AudioSource buttonClick;

	private static AudioManager _instance = null;

	void Awake(){
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		} else {
			DestroyImmediate (this.gameObject);
		}
	}

	public static AudioManager Instance{
		get{
			return _instance;
		}
	}

	public void PlayMenuBG(){
		menuBG.Play ();
	}

	public void StopBG(){
		menuBG.Stop ();
	}

	public void ButtonClickSound(){
		buttonClick.Play ();
	}
}
