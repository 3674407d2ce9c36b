/*
 * Persistent singleton that asks the player to rate the game through a native alert dialog.
 * Confirming stores a rated flag in PlayerPrefs and opens the Google Play page built from the
 * Android app ID. The first instance survives scene loads and later copies destroy themselves, so
 * SharedInstance returns that first one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using TheNextFlow.UnityPlugins;

public class RateUs : MonoBehaviour {

    [HideInInspector]
    public int gameplayNumber = 0;

    private static RateUs _instance = null;

    [SerializeField]
    private string iOSAppID = string.Empty;

    [SerializeField]
    private string androidAppID = string.Empty;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }


    public static RateUs SharedInstance
    {
        get
        {
            return _instance;
        }
    }



	public void ShowRateUs()
	{
		MobileNativePopups.OpenAlertDialog("Do you like the game?", "If you enjoy playing the game, would you mind taking a moment to rate it, this will not take more than a minute.\nThanks for your support!", "Sure!", "No, Thanks. Not this time!", delegate {
			// UIManager reads _isRated to stop showing the prompt once the player has accepted.
			PlayerPrefs.SetInt("_isRated",1);
			PlayerPrefs.Save();

			string appURL = "https://play.google.com/store/apps/details?id="+androidAppID;

			Application.OpenURL(appURL);

		}, delegate {
			Debug.Log("User Tapped Cancel Rate App!!!");
		});
	}

	public string GetAppId(){
		return androidAppID;
	}
}
