/*
 * Plays the example scene through typed commands and checks the results on screen objects and in
 * PlayerPrefs. Each test begins in the constructor, which empties PlayerPrefs, builds a fresh
 * Scene and settles its frames; Run then sends one command, requires Command to accept it with
 * null, and settles again. Place and Spell find letters in the pool by object name and click them
 * in turn, so spelling a word is a series of "pool K" commands. Small readers turn slots, pool,
 * opened slots and the coin text into strings, flags and numbers for the asserts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Every test plays through the example's scene, as the program joins it; PlayerPrefs and the
// engine are shared, so the tests of this one class run one after another.
public class GameTests
{
    private Scene scene;

    public GameTests()
    {
        // PlayerPrefs is static, so without clearing it the coins and passed tours of an earlier
        // test would carry over.
        PlayerPrefs.DeleteAll();
        scene = new Scene();
        scene.Settle();
    }

    private void Run(string command)
    {
        // Command returns null only for a command it carried out, so a refused click fails the
        // test here.
        Assert.Null(scene.Command(command));
        scene.Settle();
    }

    // clicks the first pool letter that shows c
    private void Place(char c)
    {
        // Matches active pool letters by object name; FindIndex gives -1 when none fits, and k + 1
        // turns the index into the 1-based number the command takes.
        int k = scene.Pool().FindIndex(t => t.gameObject.active && t.name == "" + c);
        Assert.True(k >= 0, "no " + c + " in the pool");
        Run("pool " + (k + 1));
    }

    private void Spell(string word)
    {
        foreach (char c in word)
            Place(c);
    }

    private int Coins()
    {
        return int.Parse(scene.game.moneyText.text);
    }

    private string Slots()
    {
        return string.Concat(scene.Slots().Select(t => t.GetComponent<Image>().sprite.name));
    }

    private string Pool()
    {
        // Only active pool letters count, so a placed letter drops out of this string.
        return string.Concat(scene.Pool().Where(t => t.gameObject.active).Select(t => t.name));
    }

    private bool[] OpenedSlots()
    {
        // A slot counts as opened when its Button is disabled.
        return scene.Slots().Select(t => !t.GetComponent<Button>().enabled).ToArray();
    }

    [Fact]
    public void SpellingTheWordPassesTheTour()
    {
        Run("cat 1");
        int coins = Coins();

        Spell("cat");

        // The result is saved under "en_0_0" for the first category's first tour; solving it adds
        // ScoreForCorrectness coins and raises the Animals score to 1/15.
        Assert.Equal("passed", PlayerPrefs.GetString("en_0_0"));
        Assert.Equal(coins + scene.game.ScoreForCorrectness, Coins());
        Assert.Equal("1/15", scene.game.scores[0].GetComponent<Text>().text);
        Assert.True(scene.game.smiling.active);
    }

    [Fact]
    public void ChoosingACategoryStartsItsFirstUnsolvedTour()
    {
        Run("cat 1");

        Assert.Equal("Tour 1", scene.game.TourNumeric.GetComponent<Text>().text);
        Assert.Equal("Animals", scene.game.CatName.GetComponent<Text>().text);
        Assert.Equal("cat", scene.game.mainAudio.clip.name);
        Assert.True(scene.game.mainAudio.isPlaying);
        Assert.Equal("___", Slots());
        // Three empty slots for "cat" and 16 active letters to choose from.
        Assert.Equal(16, Pool().Length);

        Spell("cat");
        // With tour 1 passed, choosing the category again goes to tour 2, whose clip is "dog".
        Run("cat 1");

        Assert.Equal("Tour 2", scene.game.TourNumeric.GetComponent<Text>().text);
        Assert.Equal("dog", scene.game.mainAudio.clip.name);
    }

    [Fact]
    public void ASlotGivesItsLetterBackAndAWrongWordAngers()
    {
        Run("cat 1");
        string pool = Pool();

        Place('c');
        Assert.Equal("c__", Slots());
        Assert.Equal(15, Pool().Length);
        // Clicking the filled slot gives c back, so the pool string returns to what it was.
        Run("slot 1");
        Assert.Equal("___", Slots());
        Assert.Equal(pool, Pool());

        // The third letter is any pool letter but t, so the word is wrong: the face turns angry
        // and nothing is saved for the tour.
        Spell("ca" + Pool().First(c => c != 't'));
        Assert.True(scene.game.angry.active);
        Assert.False(PlayerPrefs.HasKey("en_0_0"));
    }

    [Fact]
    public void NextAndPrevWrapAroundAndTheTenthClickShowsAnAd()
    {
        Run("cat 1");
        // The stub ad manager logs through Console, so the log is caught by swapping Console.Out,
        // which finally restores even when an assert fails.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // Prev from tour 1 wraps to tour 3 of the three, and next wraps back. Counting prev
            // and next together these are clicks 1 and 2, the loop makes 3 to 9, and the next one
            // is the tenth.
            Run("prev");
            Assert.Equal("Tour 3", scene.game.TourNumeric.GetComponent<Text>().text);
            Run("next");
            Assert.Equal("Tour 1", scene.game.TourNumeric.GetComponent<Text>().text);
            for (int i = 0; i < 7; i++)
                Run("next");
            Assert.DoesNotContain("interstitial", log.ToString());
            Run("next");
            Assert.Contains("interstitial ad shown", log.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void OpeningEveryLetterOneByOnePassesTheTour()
    {
        Run("cat 3");
        for (int n = 0; n < 3; n++)
        {
            bool[] before = OpenedSlots();
            string pool = Pool();
            int coins = Coins();

            Run("open");

            // Single demands exactly one slot newly opened per click; that slot must show its
            // letter of "red", the first Colors word, and the pool must lose one copy of it.
            int i = Enumerable.Range(0, 3).Single(j => OpenedSlots()[j] && !before[j]);
            char c = "red"[i];
            Assert.Equal(c, Slots()[i]);
            Assert.Equal(pool.Count(x => x == c) - 1, Pool().Count(x => x == c));
            Assert.Equal(pool.Length - 1, Pool().Length);
            // Each open costs OpenLetterCost; the third opens the last slot, which completes the
            // word and also adds ScoreForCorrectness.
            Assert.Equal(coins - scene.game.OpenLetterCost + (n == 2 ? scene.game.ScoreForCorrectness : 0), Coins());
            if (n == 0)
            {
                // Leaving the tour and coming back must keep the opened letter in its slot and out
                // of the pool.
                Run("next");
                Run("prev");
                Assert.True(OpenedSlots()[i]);
                Assert.Equal(c, Slots()[i]);
                Assert.Equal(pool.Length - 1, Pool().Length);
            }
        }
        Assert.Equal("passed", PlayerPrefs.GetString("en_2_0"));
    }

    [Fact]
    public void RemovingLettersLeavesTheWordsLettersOnce()
    {
        Run("cat 1");
        int coins = Coins();

        Run("remove");

        // After remove, only a, c and t are left, each once, in any order.
        Assert.Equal("act", string.Concat(Pool().OrderBy(c => c)));
        Assert.Equal(coins - scene.game.RemoveLetterCost, Coins());
        // A second remove is refused, both here and after coming back to the tour.
        Assert.Equal("remove can't be clicked", scene.Command("remove"));
        Run("next");
        Run("prev");
        Assert.Equal("act", string.Concat(Pool().OrderBy(c => c)));
        Assert.False(Scene.Clickable(scene.game.removeLetter));
    }

    [Fact]
    public void ListeningAgainPausesAndResumesTheClip()
    {
        Run("cat 1");

        Run("listen");
        Assert.False(scene.game.mainAudio.isPlaying);
        Assert.Equal("pause", scene.game.mainAudio.GetComponent<Image>().sprite.name);

        Run("listen");
        Assert.True(scene.game.mainAudio.isPlaying);
        Assert.Equal("play", scene.game.mainAudio.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void StartSavesStartMoneyOnceAndTheCounterFollows()
    {
        PlayerPrefs.DeleteAll();
        scene = new Scene();
        // One frame runs Start, which saves startMoney; the counter then lies strictly between 0
        // and startMoney, so it climbs over several frames until Settle finishes it.
        Engine.Frame();
        Assert.Equal(GameController.startMoney, PlayerPrefs.GetInt("en_money"));
        Assert.InRange(Coins(), 1, GameController.startMoney - 1);
        scene.Settle();
        Assert.Equal(GameController.startMoney, Coins());

        // A saved amount, here 30, is left as it is by a new scene's Start.
        PlayerPrefs.SetInt("en_money", 30);
        scene = new Scene();
        scene.Settle();
        Assert.Equal(30, PlayerPrefs.GetInt("en_money"));
    }

    [Fact]
    public void AHintCannotBeClickedBelowItsCost()
    {
        // 60 coins: enough for open at 50, not for remove at 100; after one open 10 are left,
        // below the open cost.
        PlayerPrefs.SetInt("en_money", scene.game.OpenLetterCost + 10);
        Run("cat 1");
        Assert.False(Scene.Clickable(scene.game.removeLetter));

        Run("open");
        Assert.Equal("open can't be clicked", scene.Command("open"));
    }

    [Fact]
    public void APassedTourShownAgainIsClosed()
    {
        Run("cat 1");
        Spell("cat");
        Run("next");
        Run("prev");

        // A passed tour shown again keeps its word in the slots, while its pool letters, dimmed
        // below full alpha, and both hints can't be clicked.
        Assert.Equal("cat", Slots());
        Assert.All(scene.Pool(), t => Assert.False(Scene.Clickable(t.gameObject)));
        Assert.All(scene.Pool(), t => Assert.True(t.GetComponent<Image>().color.a < 1));
        Assert.False(Scene.Clickable(scene.game.openLetter));
        Assert.False(Scene.Clickable(scene.game.removeLetter));
    }
}
