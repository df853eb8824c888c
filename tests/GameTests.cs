using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Every test plays through the example's scene, as the program joins it; PlayerPrefs and the
// engine are shared, so the tests of this one class run one after another.
public class GameTests
{
    private readonly Scene scene;

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        scene = new Scene();
        scene.Settle();
    }

    private void Run(string command)
    {
        Assert.Null(scene.Command(command));
        scene.Settle();
    }

    // clicks the first pool letter that shows c
    private void Place(char c)
    {
        int k = scene.Pool().FindIndex(t => t.gameObject.active && t.name == "" + c);
        Assert.True(k >= 0, "no " + c + " in the pool");
        Run("pool " + (k + 1));
    }

    private int Coins()
    {
        return int.Parse(scene.game.moneyText.text);
    }

    [Fact]
    public void SpellingTheWordPassesTheTour()
    {
        Run("cat 1");
        int coins = Coins();

        foreach (char c in "cat")
            Place(c);

        Assert.Equal("passed", PlayerPrefs.GetString("en_0_0"));
        Assert.Equal(coins + scene.game.ScoreForCorrectness, Coins());
        Assert.Equal("1/15", scene.game.scores[0].GetComponent<Text>().text);
        Assert.True(scene.game.smiling.active);
    }
}
