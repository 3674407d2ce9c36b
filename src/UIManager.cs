/*
 * Persistent singleton that drives the menus and the in-game economy. Cash is stored in
 * PlayerPrefs under _Cash, and ownership is stored as Car:n and Environment:n flags. Buying,
 * rewarded videos and game over all rewrite _Cash and then refresh the three cash labels.
 * Selecting an owned item hides the menus, shows the loading panel and loads a scene. During play
 * it pauses, resumes, resurrects and ends runs through objects it finds by name or tag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour {

	/// <summary>
	/// Panel roots, shown and hidden with SetActive.
	/// </summary>
	public GameObject _MainMenu;
    public GameObject _CarSelectionMenu;
	public GameObject _ResurrectMenu;
    public GameObject _EnvironmentSelectionMenu;
    public GameObject _Loading;
	public GameObject _PauseMenu;
	public GameObject _GameOverMenu;
	public GameObject moreGamesWindow;
    public GameObject _AdvertMenu;
    public GameObject _SettingScreen;
    public Text CarSelectionCashText;
    public Text EnvironmentSelectionCashText;
    public Text AdvertCashText;

	/// <summary>
	/// Assigned in Start rather than Awake, so Instance is null until the first UIManager's Start
	/// has run.
	/// </summary>
	private static UIManager _instance = null;

	/// <summary>
	/// Earnings of the current run; ShowGameOverMenu adds them to _Cash and then sets this back to
	/// 0.
	/// </summary>
	public int score = 0;
	/// <summary>
	/// Indexed by the same zero-based index as the Car:n keys, which SetCarPrices derives from the
	/// UI object names.
	/// </summary>
	public int[] CarPrices;
	public int[] EnvironmentPrices;

	void Start(){
		if (_instance == null) {
			_instance = this;
            // The _Cash key doubles as the first-run marker: a new install gets 300 cash and owns
            // car 0 and environment 0.
            if (!PlayerPrefs.HasKey("_Cash"))
            {
                PlayerPrefs.SetInt("_Cash", 300);
                PlayerPrefs.SetInt("Car:0", 1);
                PlayerPrefs.SetInt("Environment:0", 1);
                PlayerPrefs.Save();
            }

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            AudioManager.Instance.PlayMenuBG();

            DontDestroyOnLoad(this.gameObject);
		} else {
			DestroyImmediate (this.gameObject);
		}
	}

	public static UIManager Instance{
		get{
			return _instance;
		}
	}

	public void OnPlayClick(){
        SetCashLabels();
        // The menu is activated before SetCarPrices because FindGameObjectsWithTag only returns
        // active objects.
        _CarSelectionMenu.SetActive(true);
        SetCarPrices();

        AudioManager.Instance.ButtonClickSound();

    }

	public void OnSettingsClick(){
		_SettingScreen.SetActive (true);

        AudioManager.Instance.ButtonClickSound();

    }



	public void OnAdvertMoreClick(){

        AudioManager.Instance.ButtonClickSound();

        // The single reward callback is replaced on every request, so the button that asked last
        // decides what the reward does. Here the reward amount is added to cash.
        AdsManager.Instance.OnRewardedVideoCompleted = (reward) =>
        {
            PlayerPrefs.SetInt("_Cash", PlayerPrefs.GetInt("_Cash", 0) + reward);
            PlayerPrefs.Save();
            SetCashLabels();
        };
        AdsManager.Instance.ShowRewardedVideoAds();

	}

	public void OnRateUSClick(){
		AudioManager.Instance.ButtonClickSound ();
		RateUs.SharedInstance.ShowRateUs ();
	}

	public void OnLikeUsClick(){
		AudioManager.Instance.ButtonClickSound ();
        Application.OpenURL("https://www.facebook.com/examplestudio/");
	

	}

	public void OnGiftClick(){
        AudioManager.Instance.ButtonClickSound();
        // Same cash reward as OnAdvertMoreClick.
        AdsManager.Instance.OnRewardedVideoCompleted = (reward) =>
        {
            PlayerPrefs.SetInt("_Cash", PlayerPrefs.GetInt("_Cash", 0) + reward);
            PlayerPrefs.Save();
            SetCashLabels();
        };
        AdsManager.Instance.ShowRewardedVideoAds();

    }



	public void OnFreeGames () {
        AudioManager.Instance.ButtonClickSound();
        // Integer Random.Range excludes its upper bound and yields 0, 1 or 2. About one click in
        // three tries the ad network's more-games view, and falls back to the local window when
        // that call returns false.
        if (UnityEngine.Random.Range (0, 3) == 1) {
			if (!AdsManager.Instance.ShowMoreGames ()) {
				moreGamesWindow.SetActive (true);
			}
		} else {
			moreGamesWindow.SetActive (true);

		}
	}

	public void OnSettingsSelection(int index)
    {
        AudioManager.Instance.ButtonClickSound();
        // Index 1 turns the gyro off (IsGyro = 0); any other index turns it on.
        if (index==1)
		{
			PlayerPrefs.SetInt ("IsGyro", 0);
		}
		else
		{
			PlayerPrefs.SetInt ("IsGyro", 1);
		}
		PlayerPrefs.Save ();
		SettingCloseButton ();
	}

	public void OnCarSelection(int index){

		AudioManager.Instance.ButtonClickSound();
		// An owned car is saved under the key "SelectedCar:" and starts scene 1. An unowned car is
		// bought if cash allows, without starting play. If cash is short, the advert menu opens so
		// the player can earn more.
		if (PlayerPrefs.GetInt ("Car:" + index, 0) == 1) {
			PlayerPrefs.SetInt ("SelectedCar:",index);
			PlayerPrefs.Save ();
			_CarSelectionMenu.SetActive(false);
			_MainMenu.SetActive (false);
			_Loading.SetActive (true);
			SceneManager.LoadScene (1);

			AudioManager.Instance.StopBG ();
		} else {

			// Example: with 500 cash and a price of 300, cash becomes 200 and Car:index is set to
			// 1. A second tap on the same car then starts the game.
			if (PlayerPrefs.GetInt ("_Cash", 0) >= CarPrices [index]) {
				PlayerPrefs.SetInt ("_Cash", PlayerPrefs.GetInt ("_Cash", 0) - CarPrices [index]);
				PlayerPrefs.SetInt ("Car:" + index, 1);
				PlayerPrefs.Save ();
				SetCarPrices ();
			} else {
				_AdvertMenu.SetActive (true);
			}
		}

	}


	public void OnEnvironmentSelection(int index){

		AudioManager.Instance.ButtonClickSound();
		if (PlayerPrefs.GetInt ("Environment:" + index, 0) == 1) {
			_EnvironmentSelectionMenu.SetActive(false);
			_MainMenu.SetActive (false);
			_Loading.SetActive (true);
			// Scene numbers are offset by one: environment 0 loads scene 1 and environment 2 loads
			// scene 3. Scene 0 is the menu scene that OnMainMenuClick loads.
			SceneManager.LoadScene (index + 1);
			AudioManager.Instance.StopBG ();
		} else {

			if (PlayerPrefs.GetInt ("_Cash", 0) >= EnvironmentPrices [index]) {
				PlayerPrefs.SetInt ("_Cash", PlayerPrefs.GetInt ("_Cash", 0) - EnvironmentPrices [index]);
				PlayerPrefs.SetInt ("Environment:" + index, 1);
				PlayerPrefs.Save ();
				SetEnvironmentPrices ();
			} else {
				_AdvertMenu.SetActive (true);
			}
		}
	}

	public void HideLoading(){
		_Loading.SetActive (false);
	}

	public void OnMainMenuClick(){
        AudioManager.Instance.ButtonClickSound();
        AudioManager.Instance.PlayMenuBG();

        _GameOverMenu.SetActive (false);
		_PauseMenu.SetActive (false);
		_MainMenu.SetActive (true);
		SceneManager.LoadScene (0);
		// Resets timeScale to 1 so any slowdown or freeze from the run does not carry into the
		// menu.
		Time.timeScale = 1f;
	}

	public void OnResumeClick(){
        AudioManager.Instance.ButtonClickSound();
        // Resuming is handled by the OnPauseClick of the VehicleManager on the object named
        // Controller, not by hiding the menu here.
        GameObject.Find("Controller").GetComponent<EVP.VehicleManager>().OnPauseClick();
    }

	public void ShowPauseMenu(){
		_PauseMenu.SetActive (true);
	}

	public void HidePauseMenu(){
		_PauseMenu.SetActive (false);
	}

	public void ShowGameOverMenu(){
		RateUs.SharedInstance.gameplayNumber++;
		// Only the second game over of a session, and only while _isRated is still 0, shows the
		// rate prompt in place of an interstitial. A player who has already rated sees an
		// interstitial after every run.
		if (RateUs.SharedInstance.gameplayNumber == 2 && PlayerPrefs.GetInt ("_isRated", 0) == 0) {
			RateUs.SharedInstance.ShowRateUs ();
		} else {
			AdsManager.Instance.ShowInterstitial ();
		}


        // Score is added to cash and then cleared, so a repeated call does not add the same run
        // twice.
        PlayerPrefs.SetInt("_Cash", PlayerPrefs.GetInt("_Cash", 0) + score);
        PlayerPrefs.Save();
        SetCashLabels();
        score = 0;
		_GameOverMenu.SetActive (true);
	}

	public void ShowResurrectMenu(){
        // Stops the run while the resurrect offer is shown; RestartNow sets isGameRunning back to
        // true.
        GameObject.Find("Controller").GetComponent<GameController>().isGameRunning = false;

		_ResurrectMenu.SetActive (true);
	}

	public void HideGameOverMenu(){
		_GameOverMenu.SetActive (false);
	}



    public void SetCarPrices(){
		var carList = GameObject.FindGameObjectsWithTag("CarUI");
        for (int i = 0; i < carList.Length; i++)
        {
			// The fifth character of the object name (offset 4) is a one-based item number; for
			// example, a 3 there maps to index 2. Names shorter than five characters, or with a
			// non-digit in that position, throw.
			int index = int.Parse (carList [i].name.Substring (4, 1))-1;

			if (PlayerPrefs.GetInt ("Car:" + index, 0) == 1)
            {
				// An owned item hides its price badge (child "Image"); an unowned item shows the
				// badge with its price.
				carList [i].transform.FindChild ("Image").gameObject.SetActive (false);
			}
            else
            {
				carList [i].transform.FindChild ("Image").gameObject.SetActive (true);
				carList [i].transform.FindChild ("Image").GetComponentInChildren<Text> ().text = "" + CarPrices [index];
			}
		}

        SetCashLabels();
    }


	public void SetEnvironmentPrices(){
		var environmentList = GameObject.FindGameObjectsWithTag("EnvUI");
		for (int i = 0; i < environmentList.Length; i++) 
		{
			// Uses the same name-based index parsing as SetCarPrices.
			int index = int.Parse (environmentList [i].name.Substring (4, 1))-1;

			Debug.Log ("Index : " + index);
			if (PlayerPrefs.GetInt ("Environment:" + index, 0) == 1) {
				environmentList [i].transform.FindChild ("Image").gameObject.SetActive (false);
			}
            else
            {
				environmentList [i].transform.FindChild ("Image").gameObject.SetActive (true);
				environmentList [i].transform.FindChild ("Image").GetComponentInChildren<Text> ().text = "" + EnvironmentPrices [index];
			}
		}

        SetCashLabels();
    }

    public void SetCashLabels()
    {
        // Each label reads the stored value, so the labels are only as current as the last write
        // to _Cash.
        AdvertCashText.text = "" + PlayerPrefs.GetInt("_Cash", 0);
        CarSelectionCashText.text = "" + PlayerPrefs.GetInt("_Cash", 0);
        EnvironmentSelectionCashText.text = "" + PlayerPrefs.GetInt("_Cash", 0);
    }

    public void AdvertCloseButton ()
    {
        AudioManager.Instance.ButtonClickSound();
        _AdvertMenu.SetActive (false);
	}

	public void SettingCloseButton(){
		AudioManager.Instance.ButtonClickSound ();
		_SettingScreen.SetActive (false);
	}

	public void CarSelectionCloseButton () {
        AudioManager.Instance.ButtonClickSound();
        _CarSelectionMenu.SetActive (false);

	}


	public void EnvironmentSelectionCloseButton () {
        AudioManager.Instance.ButtonClickSound();
        _EnvironmentSelectionMenu.SetActive (false);

	}

	public void OnShowVideo() {

        AudioManager.Instance.ButtonClickSound();

        // The reward amount is ignored here; finishing the video resurrects the player through
        // RestartNow.
        AdsManager.Instance.OnRewardedVideoCompleted = (reward) =>
        {
            RestartNow();
        };
        AdsManager.Instance.ShowRewardedVideoAds();
	}

	/// <summary>
	/// Declining to resurrect ends the run through the normal game-over path, which banks the
	/// score.
	/// </summary>
	public void OnGameOverClick () {

        AudioManager.Instance.ButtonClickSound();
        _ResurrectMenu.SetActive (false);
		ShowGameOverMenu ();
	}

	public void RestartNow(){
		// Resurrection moves the Player-tagged object to x = 0, keeping y and z, and clears its
		// rotation. It then repairs the vehicle's damage and restarts the run before closing the
		// offer.
		GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3 (0, GameObject.FindGameObjectWithTag("Player").transform.position.y,GameObject.FindGameObjectWithTag("Player").transform.position.z);
		GameObject.FindGameObjectWithTag("Player").transform.rotation = Quaternion.identity;
		GameObject.FindGameObjectWithTag("Player").GetComponent<EVP.VehicleDamage> ().Repair ();
		GameObject.Find ("Controller").GetComponent<GameController> ().isGameRunning = true;
		_ResurrectMenu.SetActive (false);
	}
}
