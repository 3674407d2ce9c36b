/*
 * Drives the game through the same text lines a phone would send, one xUnit fact per behaviour,
 * and checks the results in PlayerPrefs, the UI manager's fields, scene objects and the console
 * log. The constructor redirects console output into a StringWriter, supplies empty input, wipes
 * PlayerPrefs and launches, so every test begins as a first launch. Shown notes the log's length
 * before running its lines and returns only what those lines printed. Tests share global state
 * (console, PlayerPrefs, Time.timeScale, scene objects), which is why the assembly attribute turns
 * off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the game does, each from a fresh launch, through the example's scenes and the lines a phone would send.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects all console output for this test instance; Shown slices it by length, so it is only
    /// appended to.
    /// </summary>
    readonly StringWriter said = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each fact, so this runs before every test. Output is
    /// redirected before Launch so startup lines are captured, and prefs are cleared first so
    /// startup grants the first-launch cash.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(said);
        // An empty reader makes any read of input find nothing instead of waiting on the real
        // console; the rating test swaps in its own answers.
        Console.SetIn(new StringReader(""));
        PlayerPrefs.DeleteAll();
        Launch();
    }

    // Destroys what the last launch left, then starts the game again.
    static void Launch()
    {
        // Every GameObject goes, including the single managers, so nothing from the previous start
        // survives into the new one and the one-of-each checks hold.
        foreach (var left in Object.FindObjectsOfType<GameObject>())
            Object.DestroyImmediate(left);
        // A time scale changed by an earlier run must not carry into the next launch.
        Time.timeScale = 1f;
        Program.Start();
    }

    /// <summary>
    /// Each line is handed to Program.Do in turn: either "wait" with seconds, or a scene object's
    /// name followed by a method and an optional argument.
    /// </summary>
    static void Do(params string[] lines)
    {
        foreach (var line in lines)
            Program.Do(line);
    }

    // What is printed while the lines are carried out.
    string Shown(params string[] lines)
    {
        // Length before running, e.g. 120 characters already logged means Substring(120) yields
        // only the new text.
        int from = said.GetStringBuilder().Length;
        Do(lines);
        return said.ToString().Substring(from);
    }

    static UIManager UI => UIManager.Instance;

    /// <summary>
    /// Cash lives under the "_Cash" key; PlayerPrefs.GetInt gives 0 when the key is absent.
    /// </summary>
    static int Cash => PlayerPrefs.GetInt("_Cash");

    /// <summary>
    /// Each shop item has a child "Image" whose Text shows the price; it is hidden once the item is
    /// owned.
    /// </summary>
    static GameObject Image(string item) => GameObject.Find(item).transform.FindChild("Image").gameObject;

    static TransformCarControllerAI Traffic(int number) => GameObject.Find("TrafficCar" + number).GetComponent<TransformCarControllerAI>();

    static GameController Game => GameObject.Find("Controller").GetComponent<GameController>();

    [Fact]
    public void StartUpGrantsTheFirstLaunchOnlyAndKeepsOneOfEachManager()
    {
        // A fresh launch grants 300 cash and owns car 0 and environment 0.
        Assert.Equal(300, Cash);
        Assert.Equal(1, PlayerPrefs.GetInt("Car:0"));
        Assert.Equal(1, PlayerPrefs.GetInt("Environment:0"));
        Assert.Contains("[audio] MenuBG plays", said.ToString());
        Assert.Contains("[ad] AdMob banner shows", said.ToString());
        // The interstitial appears only after a short wait, so it is looked for in what "wait 0.2"
        // prints.
        Assert.Contains("[ad] Chartboost interstitial CrossPromo shows", Shown("wait 0.2"));

        // The instances are taken before returning to the main menu, so Equal shows the same
        // objects survive the reload rather than new copies.
        var managers = new Object[] { UI, AdsManager.Instance, RateUs.SharedInstance, AudioManager.Instance };
        Do("Canvas OnMainMenuClick");
        Assert.Equal(managers, new Object[] { UI, AdsManager.Instance, RateUs.SharedInstance, AudioManager.Instance });
        Assert.Single(Object.FindObjectsOfType<UIManager>());
        Assert.Single(Object.FindObjectsOfType<AdsManager>());
        Assert.Single(Object.FindObjectsOfType<RateUs>());
        Assert.Single(Object.FindObjectsOfType<AudioManager>());

        // Relaunching without clearing prefs shows the grant is not repeated: 40 stays 40 instead
        // of becoming 300 again.
        PlayerPrefs.SetInt("_Cash", 40);
        Launch();
        Assert.Equal(40, Cash);
    }

    [Fact]
    public void PlayShowsEachCarsPriceOrOwnedAndTheCash()
    {
        Assert.Contains("[audio] ButtonClick plays", Shown("Canvas OnPlayClick"));
        Assert.True(UI._CarSelectionMenu.activeSelf);
        Assert.False(Image("Car_1").activeSelf);
        Assert.Equal("250", Image("Car_2").GetComponent<Text>().text);
        Assert.Equal("1000", Image("Car_3").GetComponent<Text>().text);
        Assert.Equal("300", UI.CarSelectionCashText.text);
    }

    [Fact]
    public void ChoosingACarOffersAdvertsBuysOrLoadsTheGameBehindTheSpinner()
    {
        // Selection indices are zero-based while item names are one-based: index 2 is Car_3 at
        // 1000, more than the 300 held, so the advert menu is offered and nothing is bought.
        Do("Canvas OnPlayClick", "Canvas OnCarSelection 2");
        Assert.True(UI._AdvertMenu.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Car:2"));

        // Index 1 is Car_2 at 250, so 300 − 250 leaves 50 and the car is marked owned.
        Do("Canvas OnCarSelection 1");
        Assert.Equal(50, Cash);
        Assert.Equal(1, PlayerPrefs.GetInt("Car:1"));
        Assert.False(Image("Car_2").activeSelf);
        Assert.Equal("50", UI.CarSelectionCashText.text);

        // Choosing the now owned car charges nothing, records it under "SelectedCar:" and starts
        // loading behind the spinner.
        UI.OnCarSelection(1);
        Assert.Equal(50, Cash);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCar:"));
        Assert.True(UI._Loading.activeSelf);
        Assert.False(UI._MainMenu.activeSelf);
        Assert.NotNull(GameObject.Find("Controller"));
        Assert.Contains("[audio] MenuBG stops", said.ToString());
    }

    [Fact]
    public void ChoosingAnEnvironmentOffersAdvertsBuysOrLoadsItsScene()
    {
        Do("EnvironmentSelectionMenu SetActive true", "Canvas SetEnvironmentPrices");
        Assert.Equal("200", Image("Env_2").GetComponent<Text>().text);
        Do("Canvas OnEnvironmentSelection 2");
        Assert.True(UI._AdvertMenu.activeSelf);

        // Index 1 is Env_2 at 200: 300 − 200 leaves 100.
        Do("Canvas OnEnvironmentSelection 1");
        Assert.Equal(100, Cash);
        Assert.False(Image("Env_2").activeSelf);

        // Choosing the owned environment again loads scene 2, one more than its index.
        Assert.Contains("[engine] scene 2 loads", Shown("Canvas OnEnvironmentSelection 1"));
        Assert.NotNull(GameObject.Find("Controller"));
    }

    [Fact]
    public void RewardedVideosFromAdvertAndGiftJoinCash()
    {
        // Each rewarded video adds 100: 300 to 400 from the advert menu, then 500 from the gift.
        Do("Canvas OnPlayClick", "Canvas OnAdvertMoreClick");
        Assert.Equal(400, Cash);
        Assert.Equal("400", UI.CarSelectionCashText.text);
        Assert.Contains("[ad] Unity Ads video plays to its end", Shown("Canvas OnGiftClick"));
        Assert.Equal(500, Cash);
        Assert.Equal("500", UI.AdvertCashText.text);
    }

    [Fact]
    public void NoAdsStopsBannerAndInterstitialsButNotRewardedVideos()
    {
        PlayerPrefs.SetInt("noads", 1);
        // The mark is taken before Launch so the startup banner and interstitial would be caught.
        int from = said.GetStringBuilder().Length;
        Launch();
        Do("wait 0.2", "Canvas OnGameOverClick");
        Assert.DoesNotContain("[ad] AdMob", said.ToString().Substring(from));
        Assert.DoesNotContain("interstitial", said.ToString().Substring(from));
        Do("Canvas OnGiftClick");
        // With no-ads set, the gift video still pays 100: 300 becomes 400.
        Assert.Equal(400, Cash);
    }

    [Fact]
    public void SettingsChooseTheControlsAndClose()
    {
        Do("Canvas OnSettingsClick");
        Assert.True(UI._SettingScreen.activeSelf);
        // Selection 1 stores IsGyro 0 and selection 0 stores 1; the default −1 tells an unset key
        // apart from 0.
        Do("Canvas OnSettingsSelection 1");
        Assert.Equal(0, PlayerPrefs.GetInt("IsGyro", -1));
        Assert.False(UI._SettingScreen.activeSelf);
        Do("Canvas OnSettingsClick", "Canvas OnSettingsSelection 0");
        Assert.Equal(1, PlayerPrefs.GetInt("IsGyro", -1));
    }

    [Fact]
    public void RateUsOpensTheStoreOnlyWhenAccepted()
    {
        // The dialog's answer is read from console input: "No" leaves the game unrated, "Sure!"
        // opens the store and sets _isRated.
        Console.SetIn(new StringReader("No\n"));
        Assert.DoesNotContain("[browser]", Shown("Canvas OnRateUSClick"));
        Assert.Equal(0, PlayerPrefs.GetInt("_isRated"));

        Console.SetIn(new StringReader("Sure!\n"));
        var shown = Shown("Canvas OnRateUSClick");
        Assert.Contains("[dialog] Do you like the game?", shown);
        Assert.Contains("[browser] opens https://play.google.com/store/apps/details?id=com.example.racer", shown);
        Assert.Equal(1, PlayerPrefs.GetInt("_isRated"));
    }

    [Fact]
    public void LikeUsOpensThePage()
    {
        Assert.Contains("[browser] opens https://www.facebook.com/examplestudio/", Shown("Canvas OnLikeUsClick"));
    }

    [Fact]
    public void FreeGamesShowTheLocalWindowOrTheNetworksPage()
    {
        // One click in three asks the network: its page is cached by the first ask, which opens the window.
        for (int i = 0; i < 100 && !said.ToString().Contains("more apps"); i++)
        {
            // Closing the window before each click makes every click start from hidden, so the
            // assert sees what that click did; the loop stops once the network's page has appeared
            // or after 100 tries.
            var shown = Shown("MoreGames SetActive false", "Canvas OnFreeGames");
            Assert.True(UI.moreGamesWindow.activeSelf || shown.Contains("more apps"));
        }
        Assert.Contains("[ad] Chartboost more apps None shows", said.ToString());
    }

    [Fact]
    public void CloseButtonsShutTheirMenus()
    {
        Do("Canvas OnPlayClick", "Canvas OnCarSelection 2", "Canvas AdvertCloseButton");
        Assert.False(UI._AdvertMenu.activeSelf);
        Do("Canvas CarSelectionCloseButton");
        Assert.False(UI._CarSelectionMenu.activeSelf);
        Do("Canvas OnSettingsClick", "Canvas SettingCloseButton");
        Assert.False(UI._SettingScreen.activeSelf);
        Do("EnvironmentSelectionMenu SetActive true", "Canvas EnvironmentSelectionCloseButton");
        Assert.False(UI._EnvironmentSelectionMenu.activeSelf);
    }

    [Fact]
    public void GameStartSpawnsTheChosenCarAndHidesTheSpinner()
    {
        // Owning car 2 through prefs lets the selection load straight away; index 2 spawns
        // Racer_3.
        PlayerPrefs.SetInt("Car:2", 1);
        Do("Canvas OnCarSelection 2");
        var car = GameObject.FindGameObjectWithTag("Player");
        Assert.Equal("Racer_3(Clone)", car.name);
        Assert.Equal("(0, 1.1, -222)", car.transform.position.ToString());
        Assert.False(UI._Loading.activeSelf);
    }

    [Fact]
    public void PauseStopsTheRunAndResumeGoesOn()
    {
        Do("Canvas OnCarSelection 0", "Controller OnPauseClick");
        Assert.True(UI._PauseMenu.activeSelf);
        // While paused a traffic car's z stays put for a second of waiting, and moves forward once
        // resumed.
        float z = Traffic(1).transform.position.z;
        Do("wait 1");
        Assert.Equal(z, Traffic(1).transform.position.z);

        Do("Canvas OnResumeClick");
        Assert.False(UI._PauseMenu.activeSelf);
        Assert.True(Traffic(1).transform.position.z > z);
    }

    [Fact]
    public void AVideoRevivesTheCrashedPlayer()
    {
        Do("Canvas OnCarSelection 0");
        var player = GameObject.FindGameObjectWithTag("Player").transform;
        // Moving the car to x 3 and tilting it 30 degrees about the forward axis lets the revive
        // show x back at 0 and rotation cleared, while z −100 is kept.
        player.position = new Vector3(3f, 1.1f, -100f);
        player.rotation = Quaternion.AngleAxis(30f, Vector3.forward);
        Do("Canvas ShowResurrectMenu");
        Assert.False(Game.isGameRunning);
        Assert.True(UI._ResurrectMenu.activeSelf);

        Assert.Contains("[vehicle] Racer_1(Clone) is repaired", Shown("Canvas OnShowVideo"));
        Assert.Equal("(0, 1.1, -100)", player.position.ToString());
        Assert.Equal(Quaternion.identity, player.rotation);
        Assert.True(Game.isGameRunning);
        Assert.False(UI._ResurrectMenu.activeSelf);
    }

    [Fact]
    public void GameOverCreditsTheScoreAndAsksForARatingOnTheSecondRunIfUnrated()
    {
        // The short wait lets the interstitial load, so the first game over has an advert to show.
        Do("wait 0.2", "Canvas OnCarSelection 0", "Canvas ShowResurrectMenu");
        // Score 70 is credited on game over: 300 + 70 gives 370, and the score is reset to 0.
        UI.score = 70;
        var first = Shown("Canvas OnGameOverClick");
        Assert.True(UI._GameOverMenu.activeSelf);
        Assert.Equal(370, Cash);
        Assert.Equal(0, UI.score);
        Assert.Contains("[ad]", first);
        Assert.DoesNotContain("[dialog]", first);
        // On the second game over while unrated, the rating dialog appears instead of an advert.
        var second = Shown("Canvas OnGameOverClick");
        Assert.Contains("[dialog]", second);
        Assert.DoesNotContain("[ad]", second);
        // A loaded interstitial that was not shown is kept, and any replaced one is destroyed.
        var ads = said.ToString();
        // Splitting on a phrase found n times gives n + 1 parts, so the difference of part counts
        // equals loads minus destroys, which must be 1.
        Assert.Equal(1, ads.Split("[ad] AdMob interstitial loads").Length - ads.Split("[ad] AdMob interstitial is destroyed").Length);

        PlayerPrefs.SetInt("_isRated", 1);
        // Once rated, two game overs after a fresh launch bring no dialog.
        Launch();
        second = Shown("wait 0.2", "Canvas OnGameOverClick", "Canvas OnGameOverClick");
        Assert.DoesNotContain("[dialog]", second);
    }

    [Fact]
    public void MainMenuReturnsToSceneZeroWithMusicAtNormalSpeed()
    {
        Do("Canvas OnCarSelection 0", "Controller OnPauseClick");
        var shown = Shown("Canvas OnMainMenuClick");
        Assert.Contains("[engine] scene 0 loads", shown);
        Assert.Contains("[audio] MenuBG plays", shown);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(UI._MainMenu.activeSelf);
        Assert.False(UI._PauseMenu.activeSelf);
        Assert.True(GameObject.Find("Controller") == null);
    }

    [Fact]
    public void TrafficDrivesOnItsLaneCentresAtMaxSpeed()
    {
        Do("Canvas OnCarSelection 0");
        var before = Enumerable.Range(1, 4).Select(i => Traffic(i).transform.position.z).ToArray();
        Do("wait 5");
        // Lane i belongs to TrafficCar i + 1.
        float[] lanes = { Constants.Lane1, Constants.Lane2, Constants.Lane3, Constants.Lane4 };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(lanes[i], Traffic(i + 1).transform.position.x);
            Assert.Equal(Quaternion.identity, Traffic(i + 1).transform.rotation);
            // Expected travel is five seconds at MaxSpeed, e.g. MaxSpeed 20 gives 100 units,
            // compared to one decimal place.
            Assert.Equal(before[i] + 5f * Traffic(i + 1).MaxSpeed, Traffic(i + 1).transform.position.z, 1);
        }
    }

    [Fact]
    public void EdgeLaneCarsChangeInwardAfterTwentyToThirtyNineSeconds()
    {
        Do("Canvas OnCarSelection 0");
        var edges = new[] { Traffic(1), Traffic(4) };
        var decided = new int[2];
        var at = new int[2];
        // Frames are counted at 60 per second: 20 s is frame 1200 and the loop runs to 39 s plus 5
        // frames, recording the first frame each edge car starts changing lane.
        for (int frame = 1; frame <= 39 * 60 + 5; frame++)
        {
            SceneManager.Frame();
            for (int k = 0; k < 2; k++)
                if (decided[k] == 0 && edges[k].ChangingLane != 0)
                    (decided[k], at[k]) = (edges[k].ChangingLane, frame);
        }
        // Lane 1's car moves +1 and lane 4's car −1, both toward the middle; two frames of slack
        // are allowed on the timing.
        Assert.Equal(new[] { 1, -1 }, decided);
        Assert.All(at, frame => Assert.InRange(frame, 20 * 60 - 2, 39 * 60 + 2));

        // Frames run until lane 1's car finishes its change (at most 600), then one more, after
        // which it sits in lane 2 at Lane2's x.
        for (int frame = 0; frame < 600 && edges[0].ChangingLane != 0; frame++)
            SceneManager.Frame();
        SceneManager.Frame();
        Assert.Equal(2, edges[0].lane);
        Assert.Equal(Constants.Lane2, edges[0].transform.position.x);
    }

    [Fact]
    public void ACarHitReversesItsLaneChangeAndThePlayerForcesADecision()
    {
        Do("Canvas OnCarSelection 0");
        // Car 2 is forced to move toward car 3; after they hit, car 2 reverses to −1 while car 3
        // stays straight, and a hit from the player makes car 1 choose 1.
        Traffic(2).ChangingLane = 1;
        Do("wait 1", "TrafficCar2 OnCollisionEnter TrafficCar3", "TrafficCar3 OnCollisionEnter TrafficCar2");
        Assert.Equal(-1, Traffic(2).ChangingLane);
        Assert.Equal(0, Traffic(3).ChangingLane);
        Do("TrafficCar1 OnCollisionEnter Racer_1(Clone)");
        Assert.Equal(1, Traffic(1).ChangingLane);
    }

    [Fact]
    public void ARoadPatchLeavingTheSpawnerJumpsItsRoadAhead()
    {
        // Only the Spawner leaving the patcher moves the road: a traffic car leaves it at z 0, the
        // Spawner sends it 880 ahead.
        Do("Canvas OnCarSelection 0", "Patcher OnTriggerExit TrafficCar1");
        Assert.Equal("(0, -4.7, 0)", GameObject.Find("Road").transform.position.ToString());
        Do("Patcher OnTriggerExit Spawner");
        Assert.Equal("(0, -4.7, 880)", GameObject.Find("Road").transform.position.ToString());
    }

    [Fact]
    public void CreateRoadLaysRoadsAndIntersectionsBetweenFloors()
    {
        // Floors pair up at z ±20 on one x, each road sits at z 0 on a floor's x, each
        // intersection takes an x with no floor and has a floor 40 beyond, and the first ten x
        // slots are 0, 40, … 360.
        Do("Canvas OnCarSelection 0", "RoadBuilder CreateRoads");
        var patches = Object.FindObjectsOfType<GameObject>().ToLookup(g => g.name, g => g.transform.position);
        var floors = patches["FloorPatch(Clone)"].ToList();
        var crossings = patches["IntersectionPatch(Clone)"].ToList();
        Assert.All(floors, f => Assert.Contains(floors, o => o.x == f.x && o.z == -f.z && Math.Abs(o.z) == 20f));
        Assert.All(patches["RoadPatch(Clone)"], r => Assert.Contains(floors, f => f.x == r.x && r.z == 0f));
        Assert.All(crossings, c => Assert.DoesNotContain(floors, f => f.x == c.x));
        Assert.All(crossings, c => Assert.Contains(floors, f => f.x == c.x + 40f));
        var slots = floors.Concat(crossings).Select(p => p.x).Distinct().OrderBy(x => x).Take(10);
        Assert.Equal(Enumerable.Range(0, 10).Select(i => 40f * i), slots);
    }

    [Fact]
    public void TheSpinnerTurnsNinetyDegreesEveryHalfSecondWhileShown()
    {
        Do("Loading SetActive true");
        // Shown, the spinner sits at 90 degrees about z (0.71 being sin 45°); half a second later
        // it is at 180, and hidden it stays there.
        Assert.Equal("(0, 0, 0.71, 0.71)", UI._Loading.transform.rotation.ToString());
        Do("wait 0.5");
        Assert.Equal("(0, 0, 1, 0)", UI._Loading.transform.rotation.ToString());
        Do("Loading SetActive false", "wait 1");
        Assert.Equal("(0, 0, 1, 0)", UI._Loading.transform.rotation.ToString());
    }
}
