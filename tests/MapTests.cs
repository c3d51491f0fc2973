/*
 * Checks the map scene's level popup, its loading flow, the sound toggle and the customer order.
 * Each test feeds text commands through SceneTest.Do, then reads objects, PlayerPrefs, GameSetting
 * statics, the active build index and the captured console log. Waits are given in seconds, so the
 * assertions pin down the timing of the star and slide animations and of the delayed scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests : SceneTest
{
    /// <summary>
    /// Returns the sprite name of the named object's Image, which tells a filled star
    /// ("star-level") from an empty one ("tran").
    /// </summary>
    static string Sprite(string star) => Find(star).GetComponent<Image>().sprite.name;

    [Fact]
    public void LevelPopupOpensWithItsLevelStarsButtonsAndKitchenTools()
    {
        // Pan1Up is set to 9, yet Round_Pan_Num comes out 3, the Pan1 value, so at level 3 the
        // upgraded count is not read; compare level 31 further down.
        Do("pref Pan1 3", "pref Disk2 4", "pref Pan1Up 9", "level 3 2");

        Assert.Equal("LEVEL 3", Text("txtLevel"));
        Assert.False(Find("buttonUpgrade").activeSelf);
        Assert.True(Find("btnFacebook").activeSelf);
        Assert.False(Find("highScores").activeSelf);
        Assert.True(Find("Blue").GetComponent<Image>().enabled);
        Assert.Equal(3, GameSetting.Round_Pan_Num);
        Assert.Equal(1, GameSetting.Square_Pan_Num);
        Assert.Equal(4, GameSetting.Dish_Hotdog_Num);

        // After 0.6 s one star is filled and the popup is still left of centre; by 1.0 s a second
        // star is filled and the popup sits at x 0, while the third star stays "tran".
        Do("wait 0.6");
        Assert.Equal(new[] { "star-level", "tran", "tran" }, new[] { Sprite("Star1"), Sprite("Star2"), Sprite("Star3") });
        Assert.True(Find("LevelPopup").transform.localPosition.x < 0);
        Do("wait 0.4");
        Assert.Equal(new[] { "star-level", "star-level", "tran" }, new[] { Sprite("Star1"), Sprite("Star2"), Sprite("Star3") });
        Assert.Equal(0, Find("LevelPopup").transform.localPosition.x);
        Assert.True(Find("FBFunctions").activeSelf);
        Assert.True(Find("Step3").activeSelf);
        // No isLoginFB pref is set, so no FB.API call is logged; the next test sets it and expects
        // a score post.
        Assert.DoesNotContain("FB.API", log.ToString());
    }

    [Fact]
    public void AtLevelFiveTheUpgradeTutorialRunsAndPlayWaitsForIt()
    {
        // With TutorialMap1 already at 1, level 5 shows Step4 rather than Step3.
        Do("pref TutorialMap1 1", "pref isLoginFB 1", "level 5 0", "wait 1");

        Assert.True(Find("buttonUpgrade").activeSelf);
        Assert.True(Find("Step4").activeSelf);
        Assert.False(Find("Step3").activeSelf);
        Assert.True(Find("highScores").activeSelf);
        Assert.Contains("FB.API POST /me/scores score=5", log.ToString());

        // While the upgrade tutorial is showing, Play brings up Wave1 and nothing loads: 3.5 s
        // later there is no loading overlay and the build index is still 0.
        Do("click LevelPopup.Play", "wait 3.5");
        Assert.Null(Find("Loading(Clone)"));
        Assert.True(Find("Wave1").activeSelf);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void PlayShowsTheLoadingOverlayAndLoadsTheDayAfterThreeSeconds()
    {
        // Play stores TutorialMap1 as 1 and parents the loading overlay under Map, and 0.2 s in
        // the scene has not changed; after 3.1 s in total, level 3 has loaded build index 3.
        Do("level 3 1", "wait 1", "click LevelPopup.Play", "wait 0.2");

        Assert.Equal(1, Pref("TutorialMap1"));
        Assert.Same(Find("Map").transform, Find("Loading(Clone)").transform.parent);
        Assert.True(Find("Animlogo").transform.localScale.x > 1);
        Assert.False(Find("Wave1").activeSelf || Find("Wave2").activeSelf || Find("Wave3").activeSelf);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        Do("wait 2.9");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void FromLevelThirtyOneTheUpgradedToolsAreReadAndPlayLoadsSceneSix()
    {
        // From level 31, Round_Pan_Num takes Pan1Up (7) instead of Pan1 (2), and Play loads build
        // index 6.
        Do("pref Pan1 2", "pref Pan1Up 7", "pref TutorialUpgrade 1", "level 31 0");

        Assert.Equal(7, GameSetting.Round_Pan_Num);
        Assert.True(Find("buttonUpgrade").activeSelf);

        Do("click LevelPopup.Play", "wait 3.1");
        Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ClosedShrinksAndHidesThePopupAndAfterLoadingGoesToTheMap()
    {
        // Closed acts at once on FBFunctions and on the Blue image; the popup itself is hidden
        // only after 0.4 s, with position x -1024 and scale 1 restored for its next opening.
        Do("level 3 0", "wait 1", "click LevelPopup.Closed");

        Assert.False(Find("FBFunctions").activeSelf);
        Assert.False(Find("Blue").GetComponent<Image>().enabled);
        Do("wait 0.4");
        var popup = Find("LevelPopup");
        Assert.False(popup.activeSelf);
        Assert.Equal(-1024, popup.transform.localPosition.x);
        Assert.Equal(1, popup.transform.localScale.x);

        // afterLoading leads to build index 2.
        Do("click LevelPopup.LoginFBFunctions", "click LevelPopup.afterLoading");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void SoundIsMutedAndUnmutedAndTheMixerKeeperOutlivesSceneLoads()
    {
        // The mixer's isSound parameter reads 0 by default and -80 once muted.
        scene.mixer.GetFloat("isSound", out var isSound);
        Assert.Equal(0, isSound);

        Do("click Immortal.MuteSound");
        scene.mixer.GetFloat("isSound", out isSound);
        Assert.Equal(-80, isSound);

        // Map is gone after the load, but Immortal.instance remains and its unmute still reaches
        // the same mixer.
        SceneManager.LoadScene(3);
        Assert.Null(Find("Map"));
        Assert.True(Immortal.instance);
        Do("click Immortal.UnmuteSound");
        scene.mixer.GetFloat("isSound", out isSound);
        Assert.Equal(0, isSound);
    }

    [Fact]
    public void ACustomerOrderBecomesCurrentAndIsUncheckedEachTimeItIsShown()
    {
        // Opening the customer makes its ListOrder the shared instance, and hiding and reopening
        // it clears checkCus.
        Do("open Customer");
        var order = Find("Customer").GetComponent<ListOrder>();
        Assert.Same(order, ListOrder.instance);

        order.checkCus = true;
        order.gameObject.SetActive(false);
        Do("open Customer");
        Assert.False(order.checkCus);
    }
}
