// The engine's part of a run: builds the game's scene in code, runs frames, takes typed
// commands as clicks and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// Index i here pairs with Words[i] and the controller's Category(i+1) fields; Command takes
    /// these 1-based, so "cat 1" picks Animals.
    /// </summary>
    public static readonly string[] CatNames = { "Animals", "Food", "Colors", "Numbers", "Family", "Home" };

    /// <summary>
    /// Three words per category; Clips(i) turns each word into a clip of the same name, so the clip
    /// name Screen prints is the word itself.
    /// </summary>
    public static readonly string[][] Words =
    {
        new[] { "cat", "dog", "horse" },
        new[] { "ice cream", "bread", "apple" },
        new[] { "red", "green", "blue" },
        new[] { "one", "two", "three" },
        new[] { "mother", "father", "sister" },
        new[] { "door", "table", "chair" },
    };

    public GameController game;

    public Scene()
    {
        // AddComponent registers the controller with the engine, so Settle's frames run its Start
        // and Update; every field it needs is set below, before the first frame runs.
        game = new GameObject("GameController").AddComponent<GameController>();
        game.Country = "en";
        game.baseLetter = 'a';
        // Sprite i is named by the letter 'a' + i, e.g. index 2 gives "c"; Screen reads sprite
        // names as the letters shown.
        game.alphabet = Enumerable.Range(0, 26).Select(i => new Sprite { name = "" + (char)('a' + i) }).ToArray();
        game.Category1 = Clips(0);
        game.Category2 = Clips(1);
        game.Category3 = Clips(2);
        game.Category4 = Clips(3);
        game.Category5 = Clips(4);
        game.Category6 = Clips(5);
        game.Category1_words = Words[0];
        game.Category2_words = Words[1];
        game.Category3_words = Words[2];
        game.Category4_words = Words[3];
        game.Category5_words = Words[4];
        game.Category6_words = Words[5];

        // Letter template: inactive, with an Image and a Button; its sprite "_" is what Screen
        // prints for any letter still showing it.
        game.letter = new GameObject("letter", typeof(RectTransform), typeof(Image), typeof(Button));
        game.letter.active = false;
        // With offsetMin left at zero, the rect spans 60 by 60 here, 900 by 200 for the input
        // canvas and 900 by 300 for the output canvas.
        game.letter.GetComponent<RectTransform>().offsetMax = new Vector2(60, 60);
        game.letter.GetComponent<Image>().sprite = new Sprite { name = "_" };
        game.letter.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        game.inputCanvas = new GameObject("input", typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>();
        game.inputCanvas.offsetMax = new Vector2(900, 200);
        game.outputCanvas = new GameObject("output", typeof(RectTransform)).GetComponent<RectTransform>();
        game.outputCanvas.offsetMax = new Vector2(900, 300);

        game.mainImageObjects = new GameObject("mainImage", typeof(Image));
        game.mainImage = game.mainImageObjects.GetComponent<Image>();
        // The audio object also carries an Image, whose sprite Screen reports as the play or pause
        // icon.
        game.mainAudioObects = new GameObject("mainAudio", typeof(AudioSource), typeof(Image));
        game.mainAudio = game.mainAudioObects.GetComponent<AudioSource>();
        game.play = new Sprite { name = "play" };
        game.pause = new Sprite { name = "pause" };

        // The tests expect open to be unclickable below 50 coins and remove below 100.
        game.OpenLetterCost = 50;
        game.RemoveLetterCost = 100;
        game.openLetter = new GameObject("openLetter", typeof(Button));
        game.removeLetter = new GameObject("removeLetter", typeof(Button));
        game.moneyText = new GameObject("money", typeof(Text)).GetComponent<Text>();
        // Starts at "0"; Settle keeps running frames until this text equals the saved coin count.
        game.moneyText.text = "0";
        game.coinsRewardAnim = new GameObject("coinsReward", typeof(Text));
        game.coinsRewardAnim.active = false;
        game.coinsRewardnum = game.coinsRewardAnim.GetComponent<Text>();

        game.TourNumeric = new GameObject("tour", typeof(Text));
        game.CatName = new GameObject("category", typeof(Text));
        // One score text per category, in CatNames order, named like "Animals score" and starting
        // at "0/15".
        game.scores = CatNames.Select(name => new GameObject(name + " score", typeof(Text))).ToArray();
        foreach (GameObject score in game.scores)
            score.GetComponent<Text>().text = "0/15";
        game.listening = new GameObject("listening");
        game.smiling = new GameObject("smiling");
        game.smiling.active = false;
        game.angry = new GameObject("angry");
        game.angry.active = false;

        game.catManager = new GameObject("CategoryManager").AddComponent<CategoryManager>();
        game.catManager.CatNames = CatNames;
        game.catManager.Country = game.Country;
        game.audiomanager = new GameObject("audioManager", typeof(AudioSource)).AddComponent<audioManager>();
        game.audiomanager.successAudio = game.audiomanager.GetComponent<AudioSource>();
        game.audiomanager.successAudio.clip = new AudioClip { name = "success" };
        game.ads = new GameObject("AdManager").AddComponent<AdManager>();
    }

    static AudioClip[] Clips(int category)
    {
        return Words[category].Select(word => new AudioClip { name = word }).ToArray();
    }

    /// <summary>
    /// Pool letters are the output canvas's children in order; "pool K" is a 1-based index into
    /// this list, inactive entries included.
    /// </summary>
    public List<Transform> Pool()
    {
        return game.outputCanvas.Cast<Transform>().ToList();
    }

    /// <summary>
    /// Slots are the input canvas's children in order, indexed the same way by "slot K".
    /// </summary>
    public List<Transform> Slots()
    {
        return game.inputCanvas.Cast<Transform>().ToList();
    }

    // a click reaches a button only when its object is active and the button enabled and interactable
    public static bool Clickable(GameObject button)
    {
        return button.active && button.GetComponent<Button>().enabled && button.GetComponent<Button>().interactable;
    }

    // carries out one typed command; says why when it can't
    public string Command(string line)
    {
        // Runs of spaces collapse, so "  pool   3" parses like "pool 3".
        string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int k = 0;
        // && binds before ||, so this rejects a second word that isn't a number, or three or more
        // words; k stays 0 when there is one word.
        if (parts.Length == 2 && !int.TryParse(parts[1], out k) || parts.Length > 2)
            return "unknown command: " + line;

        // The key is the first word, plus " K" when a number follows: "pool 3" gives "pool K" with
        // k = 3, while "next 2" gives "next K", which no case matches. An empty line gives "" and
        // falls through too.
        switch (parts.Length == 0 ? "" : parts[0] + (parts.Length == 1 ? "" : " K"))
        {
            case "cat K":
                // Categories are 1-based here and 0-based in the controller, so "cat 3" starts
                // index 2, Colors.
                if (k < 1 || k > CatNames.Length)
                    return "no category " + k;
                game.startCategory(k - 1);
                return null;
            case "next":
                game.ClickNext();
                return null;
            case "prev":
                game.ClickPrev();
                return null;
            case "pool K":
                return ClickLetter(Pool(), "pool", k);
            case "slot K":
                return ClickLetter(Slots(), "slot", k);
            case "open":
                return Click(game.openLetter, "open", game.openALetter);
            case "remove":
                return Click(game.removeLetter, "remove", game.removeALetter);
            case "listen":
                game.listenAgain();
                return null;
        }
        return "unknown command: " + line;
    }

    string ClickLetter(List<Transform> letters, string what, int k)
    {
        // 1-based, checked against the full list length, inactive letters included.
        if (k < 1 || k > letters.Count)
            return "no " + what + " " + k;
        Button button = letters[k - 1].GetComponent<Button>();
        // Pool and slot clicks both go to LetterPlaced with the clicked Button; the lambda defers
        // that call until Click has checked the button.
        return Click(button.gameObject, what + " " + k, () => game.LetterPlaced(button));
    }

    static string Click(GameObject button, string what, Action action)
    {
        // A blocked click does nothing and returns the reason; null means the action ran.
        if (!Clickable(button))
            return what + " can't be clicked";
        action();
        return null;
    }

    // runs frames until the coin counter shows the saved coins
    public void Settle()
    {
        // A do-while so at least one frame runs, which gives new behaviours their Start; the key
        // is read on each pass because a frame can change the saved coins, and GetInt gives 0
        // while it is unset.
        do
        {
            Engine.Frame();
        } while (game.moneyText.text != "" + PlayerPrefs.GetInt(game.Country + "_money"));
    }

    // letters that can't be clicked stand in brackets
    static string Letters(List<Transform> letters, bool numbered)
    {
        // Each letter prints as "-" when its object is inactive, with a 1-based prefix such as
        // "3:" when numbered.
        return string.Join(" ", letters.Select((t, i) => (numbered ? (i + 1) + ":" : "")
            + (!t.gameObject.active ? "-" : Clickable(t.gameObject) ? t.GetComponent<Image>().sprite.name : "(" + t.GetComponent<Image>().sprite.name + ")")));
    }

    public string Screen()
    {
        // Faces are checked in this order, so smiling wins if several are active; "none" when none
        // is.
        string face = game.smiling.active ? "smiling" : game.angry.active ? "angry" : game.listening.active ? "listening" : "none";
        AudioSource audio = game.mainAudio;
        return game.TourNumeric.GetComponent<Text>().text + " | " + game.CatName.GetComponent<Text>().text + " | coins " + game.moneyText.text + "\n"
            + "slots: " + Letters(Slots(), false) + "\n"
            + "pool:  " + Letters(Pool(), true) + "\n"
            + "face: " + face + " | open: " + (Clickable(game.openLetter) ? "on" : "off") + " | remove: " + (Clickable(game.removeLetter) ? "on" : "off") + "\n"
            + "clip: " + (audio.clip == null ? "none" : audio.clip.name + (audio.isPlaying ? " (playing)" : " (paused)")) + " | icon: " + audio.GetComponent<Image>().sprite?.name + "\n"
            + "scores: " + string.Join(" ", game.scores.Select(s => s.GetComponent<Text>().text)) + "\n";
    }

    public static void Main()
    {
        Scene scene = new Scene();
        Console.WriteLine("categories: " + string.Join(", ", CatNames.Select((name, i) => (i + 1) + " " + name)));
        Console.WriteLine("commands: cat N, next, prev, pool K, slot K, open, remove, listen");
        // Settle before the first screen so the coin counter already shows the saved amount.
        scene.Settle();
        Console.Write(scene.Screen());
        string line;
        // Reads until end of input; each command is echoed, its refusal printed if any, then
        // frames settle and the screen is printed again.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string answer = scene.Command(line);
            if (answer != null)
                Console.WriteLine(answer);
            scene.Settle();
            Console.Write(scene.Screen());
        }
    }
}
