/*
 * Drives the level-start panel that runs each time it is enabled: it refreshes the level label,
 * Facebook button and upgrade lock, slides in with an overshoot, then turns on the Facebook object
 * and posts the score when a login key is saved. The stars are reset to empty and then filled by
 * staggered coroutines based on the static numberStar, which is read only at enable time and so
 * must be set first. The cookware counts are copied from saved keys into GameSetting. Play starts
 * a delayed async scene load under a loading overlay, and Closed shrinks the panel and parks it
 * off-screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GS;
using UnityEngine.SceneManagement;

public class LevelScreen : MonoBehaviour
{
    [SerializeField]
    Text txtLevel;

    [SerializeField]
    GameObject loading;
    public Image blue;
    [SerializeField]
    private int scene = 2;
    [SerializeField]
    GameObject[] wave;

    public GameObject buttonUpgrade, lockUpgrade;
    bool loadScene;

    public static int numberStar;
    public GameObject[] star;
    public GameObject _FBFunctions;
    public GameObject btnFacebook;

    public AudioSource audio;
    /// <summary>
    /// Runs once per object lifetime, so the high-score panel's visibility is not updated on later
    /// enables, unlike the checks in OnEnable.
    /// </summary>
    private void Awake()
    {
        if (PlayerPrefs.HasKey("isLoginFB"))
        {
            highScores.SetActive(true);
        }
        else
        {
            highScores.SetActive(false);
        }
    }
    public static LevelScreen instance;
    public GameObject highScores;
    void OnEnable()
    {
        instance = this;
        updateGraphicsButtonFacebook();
        txtLevel.text = "LEVEL " + GameSetting.Num_Levels;
        audio.volume = SettingSoundMusic.volumSound;

        blue.enabled = true;
        // Level 5 unlocks the upgrade button even before the tutorial key exists, because the
        // upgrade tutorial below starts on that level.
        if (PlayerPrefs.HasKey("TutorialUpgrade") || GameSetting.Num_Levels == 5)
        {
            lockUpgrade.SetActive(false);
            buttonUpgrade.SetActive(true);
        }
        else
        {
            lockUpgrade.SetActive(true);
            buttonUpgrade.SetActive(false);
        }
        // The panel moves to x=100, back to -40, then settles at 0. The Facebook object is
        // activated when the second stage ends, while the last 0.2 s tween is still running.
        LeanTween.moveLocalX(this.gameObject, 100, 0.3f).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
        {
            LeanTween.moveLocalX(this.gameObject, -40, 0.25f).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
            {
                LeanTween.moveLocalX(this.gameObject, 0, 0.2f).setEase(LeanTweenType.easeInCubic);
                _FBFunctions.SetActive(true);
                if (PlayerPrefs.HasKey("isLoginFB"))
                {
                    _FBFunctions.GetComponent<FBManager>().PostScore();

                }

            });
        });






        // All three stars are cleared first so that stars filled during an earlier showing do not
        // stay lit.
        star[0].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/tran");
        star[1].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/tran");
        star[2].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/tran");

        // For example, numberStar 2 runs star1 and star2, which light after 0.5 s and 0.85 s. Any
        // value outside 1 to 3 leaves every star empty.
        if (numberStar == 1)
        {
            StartCoroutine(star1());
        }
        else if (numberStar == 2)
        {
            StartCoroutine(star1());
            StartCoroutine(star2());
        }
        else if (numberStar == 3)
        {
            StartCoroutine(star1());
            StartCoroutine(star2());
            StartCoroutine(star3());
        }

        // Below level 31 the counts come from the plain keys, and from level 31 on they come from
        // the "Up" keys. A missing key yields 1.
        if (GameSetting.Num_Levels < 31)
        {
            GameSetting.Round_Pan_Num = PlayerPrefsX.GetInt("Pan1", 1);
            GameSetting.Dish_Bugger_Num = PlayerPrefsX.GetInt("Disk1", 1);
            GameSetting.Square_Pan_Num = PlayerPrefsX.GetInt("Pan2", 1);
            GameSetting.Dish_Hotdog_Num = PlayerPrefsX.GetInt("Disk2", 1);
        }
        else
        {
            GameSetting.Round_Pan_Num = PlayerPrefsX.GetInt("Pan1Up", 1);
            GameSetting.Dish_Bugger_Num = PlayerPrefsX.GetInt("Disk1Up", 1);
            GameSetting.Square_Pan_Num = PlayerPrefsX.GetInt("Pan2Up", 1);
            GameSetting.Dish_Hotdog_Num = PlayerPrefsX.GetInt("Disk2Up", 1);
        }
        // While isTutorial is true, Play returns without loading anything.
        if (!PlayerPrefs.HasKey("TutorialUpgrade") && GameSetting.Num_Levels == 5)
        {
            TutorialUpgrade.isTutorial = true;
            StartCoroutine(CircleTutorialUpgrade());
        }
        else
        {
            TutorialUpgrade.isTutorial = false;
        }
    }
    /// <summary>
    /// Before Play has saved "TutorialMap1", tutorial step 3 is shown once after Start.
    /// </summary>
    void Start()
    {
        if (!PlayerPrefs.HasKey("TutorialMap1"))
        {
            StartCoroutine(CircleAnimation());
        }
    }

    IEnumerator CircleAnimation()
    {
        yield return new WaitForSeconds(0.8f);
        TutorialMap.instance.SetStep(3);
    }
    IEnumerator CircleTutorialUpgrade()
    {
        yield return new WaitForSeconds(0.8f);
        TutorialMap.instance.SetStep(4);
    }
    /// <summary>
    /// When the shrink finishes, the panel is placed at x=-1024 with its scale restored, so the
    /// next OnEnable slides in from there.
    /// </summary>
    public void Closed()
    {
        _FBFunctions.SetActive(false);
        blue.enabled = false;
        LeanTween.scale(this.gameObject, Vector3.zero, 0.3f).setUseEstimatedTime(true).setEase(LeanTweenType.easeInOutExpo).setOnComplete(() =>
        {
            this.transform.localPosition = new Vector3(-1024, 0, 0);
            this.transform.localScale = Vector3.one;
            this.gameObject.SetActive(false);
        });
        SoundManager.instance.SoundButtonClosed();
    }
    public void LoginFBFunctions()
    {
        SoundManager.instance.SoundButtonClick();

    }
    public void afterLoading()
    {
        SceneManager.LoadScene(2);
        SoundManager.instance.SoundButtonClick();
    }
    /// <summary>
    /// The time argument counts whole seconds. After the wait, the coroutine yields one frame at a
    /// time until the async load finishes.
    /// </summary>
    IEnumerator LoadNewScene(int time, int idScene)
    {
        yield return new WaitForSeconds(time);
        AsyncOperation async = SceneManager.LoadSceneAsync(idScene);
        while (!async.isDone)
        {
            yield return null;
        }
    }
    /// <summary>
    /// The load starts before the overlay exists, and both run at once. Position and scale are
    /// reset after SetParent so the overlay sits at the parent's origin at normal size.
    /// </summary>
    public void loadingDay(Transform parent, int timeAnimation, int nextScene)
    {
        StartCoroutine(LoadNewScene(timeAnimation, nextScene));
        GameObject loadingScreen = Instantiate(Resources.Load("Loading") as GameObject);
        loadingScreen.transform.SetParent(parent);
        loadingScreen.transform.localPosition = Vector3.zero;
        loadingScreen.transform.localScale = Vector3.one;
        loadingScreen.transform.FindChild("Animlogo").GetComponent<LoadingAnimation>().Animation();
    }
    public void Play()
    {
        // The button sound plays even when the tutorial blocks the load.
        SoundManager.instance.Sound_ButtonPlay();
        if (TutorialUpgrade.isTutorial)
        {
            return;
        }
        if (!PlayerPrefs.HasKey("TutorialMap1"))
        {
            PlayerPrefs.SetInt("TutorialMap1", 1);
        }
        // The scene loads after 3 s: build index 3 below level 31, otherwise index 6.
        if (GameSetting.Num_Levels < 31)
        {
            loadingDay(this.transform.root, 3, 3);
        }
        else
        {
            loadingDay(this.transform.root, 3, 6);
        }
        // Unity's implicit bool skips unassigned or destroyed entries, but the array still needs
        // at least three elements.
        if (wave[0])
        {
            wave[0].SetActive(false);
        }
        if (wave[1])
        {
            wave[1].SetActive(false);
        }
        if (wave[2])
        {
            wave[2].SetActive(false);
        }
    }
    /// <summary>
    /// The star pops to 1.5 scale over 0.2 s, then returns to 1 over 0.15 s.
    /// </summary>
    IEnumerator star1()
    {
        yield return new WaitForSeconds(0.5f);
        star[0].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/star-level");
        LeanTween.scale(star[0], new Vector3(1.5f, 1.5f, 1f), 0.2f).setOnComplete(() =>
        {
            LeanTween.scale(star[0], Vector3.one, 0.15f);

        });

    }
    IEnumerator star2()
    {
        yield return new WaitForSeconds(0.85f);
        star[1].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/star-level");
        LeanTween.scale(star[1], new Vector3(1.5f, 1.5f, 1f), 0.2f).setOnComplete(() =>
        {
            LeanTween.scale(star[1], Vector3.one, 0.15f);

        });
    }
    IEnumerator star3()
    {
        yield return new WaitForSeconds(1.2f);
        star[2].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/star-level");
        LeanTween.scale(star[2], new Vector3(1.5f, 1.5f, 1f), 0.2f).setOnComplete(() =>
        {
            LeanTween.scale(star[2], Vector3.one, 0.15f);

        });
    }
    void Update()
    {

    }

    /// <summary>
    /// This check uses the SDK's live login state, while the other checks use the saved "isLoginFB"
    /// key.
    /// </summary>
    void updateGraphicsButtonFacebook()
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            btnFacebook.SetActive(false);
        }
        else
        {
            btnFacebook.SetActive(true);
        }
    }
}
