// The start: it plays the Unity engine's part. It builds the objects that the scripts sit on, as the game's
// scenes would, wires their fields, activates them and runs a frame; then it hands the player's actions,
// read from standard input one a line, to the scripts.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each non-blank line of standard input is one command for Scene.Do, and a line it rejects is
    /// echoed back as not understood. The loop ends at end of input. Constructing the Scene first
    /// builds the objects and runs one frame before any command is read.
    /// </summary>
    public static void Main()
    {
        var scene = new Scene();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line.Trim().Length > 0 && !scene.Do(line)) Console.WriteLine("not understood: " + line);
        }
    }
}

public class Scene
{
    /// <summary>
    /// The one mixer of the run: it is handed to Immortal's non-public field below and read back by
    /// Show, which prints isSound as 0 while nothing has set that value.
    /// </summary>
    public readonly AudioMixer mixer = new AudioMixer();

    public Scene()
    {
        var map = new GameObject("Map");
        var day = new GameObject("Day");
        var immortal = new GameObject("Immortal");
        // The three roots start inactive, so components added under them are not woken yet: Awake,
        // OnEnable and Start wait until every field below is wired.
        foreach (var root in new[] { map, day, immortal }) root.SetActive(false);

        Make("EventSystem", map).AddComponent<EventSystem>();
        var sound = Make("SoundManager", map);
        sound.AddComponent<AudioSource>();
        var soundManager = sound.AddComponent<SoundManager>();
        soundManager.buttonClick = new AudioClip { name = "click" };
        soundManager.buyIAP = new AudioClip { name = "buy" };
        soundManager.buttonClosed = new AudioClip { name = "closed" };
        soundManager.buttonPlay = new AudioClip { name = "play" };
        // Set finds the field by reflection; if Immortal has no non-public instance field of that
        // name, GetField gives null and the call throws.
        Set(immortal.AddComponent<Immortal>(), "_audioMixed", mixer);

        var topBar = Make("TopBar", map).AddComponent<TopBarMap>();
        topBar.txtHeart = Text("txtHeart", topBar.gameObject);
        var tutorial = Make("Tutorial", map).AddComponent<TutorialMap>();
        // Five inactive step objects, indexed 0 to 4 in creation order.
        tutorial.steps = Enumerable.Range(0, 5).Select(i => Make("Step" + i, tutorial.gameObject, false)).ToArray();
        var waves = Enumerable.Range(1, 3).Select(i => Make("Wave" + i, map)).ToArray();
        var blue = Make("Blue", map).AddComponent<Image>();
        blue.enabled = false;

        // The level popup and everything under it stay asleep through the activation at the end;
        // only the level or open command wakes them, with the fields set here already in place.
        var popup = Make("LevelPopup", map, false);
        var level = popup.AddComponent<LevelScreen>();
        level.audio = popup.AddComponent<AudioSource>();
        level.blue = blue;
        Set(level, "txtLevel", Text("txtLevel", popup));
        Set(level, "wave", waves);
        level.star = Enumerable.Range(1, 3).Select(i => Make("Star" + i, popup)).ToArray();
        foreach (var star in level.star) star.AddComponent<Image>();
        level.buttonUpgrade = Make("buttonUpgrade", popup);
        level.lockUpgrade = Make("lockUpgrade", popup);
        level._FBFunctions = Make("FBFunctions", popup, false);
        level._FBFunctions.AddComponent<FBManager>();
        level.btnFacebook = Make("btnFacebook", popup);
        level.highScores = Make("highScores", popup);

        var coins = Make("CoinShop", map).AddComponent<IAPManager>();
        // These children carry no component; they exist so Click can select a button by name. Both
        // shops use some of the same names, which is why Click looks below the target object
        // first.
        Buttons(coins.gameObject, "500Coins", "3000Coins", "6000Coins", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack");
        Prices(coins.gameObject, out coins.arrayCurrencyText, out coins.arrayPriceText);
        coins.startPackPrice = Text("StartPackPrice", coins.gameObject);
        var gems = Make("GemShop", map).AddComponent<IAPManagerGem>();
        Buttons(gems.gameObject, "5Gems", "30Gems", "60Gems", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack");
        Prices(gems.gameObject, out gems.arrayCurrencyText, out gems.arrayPriceText);
        var life = Make("LifeShop", map).AddComponent<IAPManagerBuyLife>();
        life.lifePrice = Text("lifePrice", life.gameObject);
        life.lifeCurrency = Text("lifeCurrency", life.gameObject);
        life.numberLife = Text("numberLife", life.gameObject);
        life.buttonBuy = Make("ButtonBuy", life.gameObject);
        var starterPack = Make("StarterPack", map).AddComponent<IAPManagerStarterPack>();
        starterPack.startPackPrice = Text("StartPackPrice", starterPack.gameObject);

        var game = day.AddComponent<GameManage>();
        game._gameWin = Make("WinPopup", day, false);
        game._gameLose = Make("LosePopup", day, false);
        game._gameLose.AddComponent<GameLost>();
        // Each popup gets its own offer with a price text and a buy button; being under an
        // inactive popup, they wake only when that popup is shown.
        foreach (var (name, popupOf) in new[] { ("WinOffer", game._gameWin), ("LoseOffer", game._gameLose) })
        {
            var offer = Make(name, popupOf).AddComponent<IAPManagerBuyLife>();
            offer.startPackPrice = Text("StartPackPrice", offer.gameObject);
            Make("btnBuyStarterPack", offer.gameObject);
        }
        var order = Make("Customer", day, false).AddComponent<ListOrder>();
        order.Coins = Make("Coins", order.gameObject);

        // Immortal is activated first, then Map, then Day, so their components get Awake and
        // OnEnable in that order, depth first within each root. Inactive children such as
        // LevelPopup are skipped.
        foreach (var root in new[] { immortal, map, day }) root.SetActive(true);
        // One frame: Run(0.02) stops after a single 0.02 step. That step runs the Starts queued by
        // the activation, then due coroutines, then any work deferred during them.
        Engine.Run(Engine.FrameTime);
    }

    /// <summary>
    /// The object is still a root when SetActive runs, so that call wakes nothing; its components
    /// are added afterwards and wake only if the new parent chain is active.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static Text Text(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    static void Buttons(GameObject shop, params string[] names)
    {
        foreach (var name in names) Make(name, shop);
    }

    /// <summary>
    /// Six currency and six price texts, Currency0 to Currency5 and Price0 to Price5, in index
    /// order.
    /// </summary>
    static void Prices(GameObject shop, out Text[] currencies, out Text[] prices)
    {
        currencies = Enumerable.Range(0, 6).Select(i => Text("Currency" + i, shop)).ToArray();
        prices = Enumerable.Range(0, 6).Select(i => Text("Price" + i, shop)).ToArray();
    }

    // as Unity's scene loading sets a [SerializeField] field
    static void Set(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);

    // the object of that name; with a parent, the one below it
    public static GameObject Find(string name, GameObject parent = null) =>
        Engine.Objects.FirstOrDefault(o => o.name == name && (parent == null || Below(o.transform, parent.transform)));

    /// <summary>
    /// Climbs the parent chain to any depth; an object is not below itself, and a root is below
    /// nothing.
    /// </summary>
    static bool Below(Transform t, Transform parent) => t.parent != null && (t.parent == parent || Below(t.parent, parent));

    /// <summary>
    /// Splits on spaces, dropping empty words. It returns true only when a command matched with the
    /// right number of well-formed arguments and, for level, open and click, found its object. For
    /// example, "level 4 2" sets level 4 and 2 stars, then shows LevelPopup, while "level 4"
    /// matches no case and gives false.
    /// </summary>
    public bool Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.Length > 0 ? w[0] : "")
        {
            case "level" when w.Length == 3 && int.TryParse(w[1], out var number) && int.TryParse(w[2], out var stars):
                GameSetting.Num_Levels = number;
                LevelScreen.numberStar = stars;
                return Open("LevelPopup");
            case "click" when w.Length is 2 or 3:
                return Click(w[1], w.Length == 3 ? w[2] : null);
            case "open" when w.Length == 2:
                return Open(w[1]);
            case "pref" when w.Length == 3 && int.TryParse(w[2], out var value):
                PlayerPrefs.SetInt(w[1], value);
                return true;
            // Invariant culture, so "1.5" parses on any locale; Run(1.5) then steps about 75
            // frames of 0.02 seconds.
            case "wait" when w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                Engine.Run(seconds);
                return true;
            case "show" when w.Length == 1:
                Show();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Activates the first object of that name in creation order, wherever it sits; activating one
    /// already active wakes nothing again.
    /// </summary>
    static bool Open(string name)
    {
        var go = Find(name);
        go?.SetActive(true);
        return go != null;
    }

    // a button click as Unity's Button gives it: the button is selected, then the method runs
    static bool Click(string target, string button)
    {
        // The target is written as Object.Method, for example SoundManager.SoundButtonClick.
        // Without exactly one dot, go stays null and the method lookup is skipped, so parts[1] is
        // never read.
        var parts = target.Split('.');
        var go = parts.Length == 2 ? Find(parts[0]) : null;
        // The button is looked for below the target object first, then anywhere. When both shops
        // hold the same name, the one under the clicked shop wins.
        var selected = button == null ? null : Find(button, go) ?? Find(button);
        // The first MonoBehaviour added to the object takes the call; AudioSource is only a
        // Behaviour, so on the SoundManager object the SoundManager is found.
        var component = go?.GetComponent<MonoBehaviour>();
        var method = component?.GetType().GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public);
        if (method == null || (button != null && selected == null)) return false;
        // Selection is set before the call, and cleared to null when no button is named, so the
        // method can read the pressed button from EventSystem.current.
        EventSystem.current.SetSelectedGameObject(selected);
        // A method with one parameter gets the button name, or null; any other method is called
        // with no arguments. Exceptions from the script are not wrapped, so they leave Do and end
        // the program.
        method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 1 ? new object[] { button } : null, null);
        return true;
    }

    /// <summary>
    /// Active objects are listed in creation order as parent/name, with a Text's content in quotes
    /// and an Image's sprite name in brackets. Then one line gives the stored counts, the scene
    /// index, isSound and the current order.
    /// </summary>
    void Show()
    {
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            string what = go.GetComponent<Text>() is Text t ? " \"" + t.text + "\"" : "";
            if (go.GetComponent<Image>() is Image image && image.sprite) what += " [" + image.sprite.name + "]";
            Console.WriteLine("  " + (go.transform.parent ? go.transform.parent.gameObject.name + "/" : "") + go.name + what);
        }
        mixer.GetFloat("isSound", out var isSound);
        // The order part is printed only while ListOrder.instance exists and is not destroyed.
        Console.WriteLine("Coin " + PlayerPrefs.GetInt("Coin") + ", Gem " + PlayerPrefs.GetInt("Gem") + ", Heart " + PlayerPrefs.GetInt("Heart")
            + "; scene " + SceneManager.GetActiveScene().buildIndex + "; isSound " + isSound
            + (ListOrder.instance ? "; current order " + ListOrder.instance.OrderID + (ListOrder.instance.checkCus ? " checked" : " unchecked") : ""));
    }
}
