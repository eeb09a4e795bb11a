using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerControllerBaseTests : Scene
{
    private GameObject[] pickUps;
    private PlayerControllerBase player;

    private void Lay(bool showShareDialog = true)
    {
        pickUps = Program.LayLevel(2, showShareDialog);
        player = Player<PlayerControllerBase>("speedOnPC", 10f, "speedOnMobile", 10f, "jumpPotencialOnPC", 30, "jumpPotencialOnMobile", 30,
            "nextLevel", 3, "pickUpElements", 2, "twoStarSec", 10, "oneStarSec", 20);
        Host.RunFrame();
    }

    [Fact]
    public void PlayingALevelSavesItsStarsAndSharesTheStats()
    {
        Lay();
        Input.axes["Horizontal"] = 1;
        Host.RunSeconds(1);
        Assert.True(player.transform.position.x > 1);
        Touch(player, pickUps[0]);
        Assert.Equal("Items Left: 1", player.scoreText.text);
        Host.RunSeconds(11);
        Touch(player, pickUps[1]);
        Assert.Equal("LEVEL COMPLETED!!!", player.winText.text);
        Assert.Equal(3, PlayerPrefs.GetInt("LEVEL", 1));
        Assert.Equal(new[] { 1, 1, 0 }, new[] { "1", "2", "3" }.Select(s => PlayerPrefs.GetInt("STAR_LEVEL2_" + s, 0)));

        Host.RunSeconds(3);
        Assert.Equal("2", Program.ShareDialogChild(1).GetComponent<Text>().text);
        Assert.Equal(player.timerText.text, Program.ShareDialogChild(7).GetComponent<Text>().text);
        Assert.Equal(new[] { true, true, false }, new[] { 3, 4, 5 }.Select(i => Program.ShareDialogChild(i).GetComponent<Animator>().GetBool("animate")));
        Program.ShareDialogChild(8).GetComponent<Button>().onClick.Invoke();
        Assert.Contains(AndroidJavaObject.calls, c => c.Item2 == "setAction" && (string)c.Item3[0] == "ACTION_SEND");
        string text = (string)AndroidJavaObject.calls.Single(c => c.Item2 == "putExtra" && (string)c.Item3[0] == "EXTRA_TEXT").Item3[1];
        Assert.Contains("Level 2 Stats:\nTime Score: " + player.timerText.text, text);
        Program.ShareDialogChild(9).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, SceneManager.loadedSceneIndex);
    }

    [Fact]
    public void TheTimerShowsWholeSecondsAndHundredths()
    {
        Lay();
        for (int frame = 0; frame < 779; frame++)
        {
            Host.RunFrame();
            Assert.Matches(@"^\d\d:\d\d:\d\d$", player.timerText.text);
        }
        Assert.StartsWith("00:15:", player.timerText.text);
    }
}
