/*
 * xUnit tests that play the controllers and the tutorial on the stub host. Each test lays a level
 * with Program.LayLevel and adds a controller through the inherited Player helper, whose inspector
 * values go in as name and value pairs. It then runs frames with Host.RunFrame or RunSeconds,
 * feeds the Input stub's axes, keys and keysDown, and delivers contacts through Touch and Collide.
 * The assertions read back what the stubs record: Text fields, PlayerPrefs keys,
 * SceneManager.loadedSceneIndex, AndroidJavaObject.calls, and the Animator bools on share-dialog
 * children picked by index.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerControllerBaseTests : Scene
{
    private GameObject[] pickUps;
    private PlayerControllerBase player;

    /// <summary>
    /// Two pickups are always laid, but pickUpElements can set a different goal, so a level can be
    /// won with pickups left over or at once. The closing RunFrame runs Awake and Start before the
    /// test acts.
    /// </summary>
    private void Lay(bool showShareDialog = true, int pickUpElements = 2)
    {
        pickUps = Program.LayLevel(2, showShareDialog);
        // In these tests the star keys follow nextLevel minus one: nextLevel 3 gives
        // STAR_LEVEL2_n, and 4 gives STAR_LEVEL3_n.
        player = Player<PlayerControllerBase>("speedOnPC", 10f, "speedOnMobile", 10f, "jumpPotencialOnPC", 30, "jumpPotencialOnMobile", 30,
            "nextLevel", 3, "pickUpElements", pickUpElements, "twoStarSec", 10, "oneStarSec", 20);
        Host.RunFrame();
    }

    [Fact]
    public void PlayingALevelSavesItsStarsAndSharesTheStats()
    {
        Lay();
        Input.axes["Horizontal"] = 1;
        // One second is 50 frames of 0.02 s with the right arrow held.
        Host.RunSeconds(1);
        Assert.True(player.transform.position.x > 1);
        Touch(player, pickUps[0]);
        Assert.Equal("Items Left: 1", player.scoreText.text);
        // About 12 s pass before the last pickup, which is over twoStarSec 10 but under oneStarSec
        // 20, so stars 1 and 2 are saved and star 3 is not.
        Host.RunSeconds(11);
        Touch(player, pickUps[1]);
        Assert.Equal("LEVEL COMPLETED!!!", player.winText.text);
        Assert.Equal(3, PlayerPrefs.GetInt("LEVEL", 1));
        Assert.Equal(new[] { 1, 1, 0 }, new[] { "1", "2", "3" }.Select(s => PlayerPrefs.GetInt("STAR_LEVEL2_" + s, 0)));

        // The share dialog is read only after these 3 s, once it is open.
        Host.RunSeconds(3);
        Assert.Equal("2", Program.ShareDialogChild(1).GetComponent<Text>().text);
        Assert.Equal(player.timerText.text, Program.ShareDialogChild(7).GetComponent<Text>().text);
        // Indexes 3, 4 and 5 are Star1 to Star3 in LayLevel's child order, and they light to match
        // the two saved stars.
        Assert.Equal(new[] { true, true, false }, new[] { 3, 4, 5 }.Select(i => Program.ShareDialogChild(i).GetComponent<Animator>().GetBool("animate")));
        Program.ShareDialogChild(8).GetComponent<Button>().onClick.Invoke();
        Assert.Contains(AndroidJavaObject.calls, c => c.Item2 == "setAction" && (string)c.Item3[0] == "ACTION_SEND");
        // Single also fails if the text was put more than once.
        string text = (string)AndroidJavaObject.calls.Single(c => c.Item2 == "putExtra" && (string)c.Item3[0] == "EXTRA_TEXT").Item3[1];
        Assert.Contains("Level 2 Stats:\nTime Score: " + player.timerText.text, text);
        // Index 9 is the Back Button, which loads scene 1.
        Program.ShareDialogChild(9).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, SceneManager.loadedSceneIndex);
    }

    [Fact]
    public void TheTimerShowsWholeSecondsAndHundredths()
    {
        Lay();
        // Lay's frame plus 779 more makes 780 frames of 0.02 s, or 15.6 s. Each frame's text must
        // keep the two-digit pattern, and the middle field ends at 15.
        for (int frame = 0; frame < 779; frame++)
        {
            Host.RunFrame();
            Assert.Matches(@"^\d\d:\d\d:\d\d$", player.timerText.text);
        }
        Assert.StartsWith("00:15:", player.timerText.text);
    }

    [Fact]
    public void ASecondShareWaitsForFocusAndTheEditorSkipsAndroid()
    {
        Lay();
        Touch(player, pickUps[0]);
        Touch(player, pickUps[1]);
        Host.RunSeconds(3);
        Button share = Program.ShareDialogChild(8).GetComponent<Button>();
        share.onClick.Invoke();
        // The second click comes before any focus returns, so only one activity is started.
        share.onClick.Invoke();
        Assert.Single(AndroidJavaObject.calls, c => c.Item2 == "startActivity");
        // Focus coming back plus a frame lets the next click start a second activity.
        player.gameObject.SendMessage("OnApplicationFocus", true);
        Host.RunFrame();
        share.onClick.Invoke();
        player.gameObject.SendMessage("OnApplicationFocus", true);
        Host.RunFrame();
        // In the editor the click adds no startActivity, so the count stays 2.
        Application.isEditor = true;
        share.onClick.Invoke();
        Assert.Equal(2, AndroidJavaObject.calls.Count(c => c.Item2 == "startActivity"));
    }

    [Fact]
    public void ALevelWithNoPickUpsIsWonAtStart()
    {
        // With a goal of 0 pickups, Lay's single frame is enough to win.
        Lay(true, 0);
        Assert.Equal("LEVEL COMPLETED!!!", player.winText.text);
        Assert.Equal(3, PlayerPrefs.GetInt("LEVEL", 1));
    }

    /// <summary>
    /// 5 s is under twoStarSec 10, so all three stars are saved. 25 s is over oneStarSec 20, so
    /// only star 1 is.
    /// </summary>
    [Theory]
    [InlineData(5, new[] { 1, 1, 1 })]
    [InlineData(25, new[] { 1, 0, 0 })]
    public void StarsAreSavedByTime(float seconds, int[] stars)
    {
        Lay();
        Host.RunSeconds(seconds);
        Touch(player, pickUps[0]);
        Touch(player, pickUps[1]);
        Assert.Equal(stars, new[] { "1", "2", "3" }.Select(s => PlayerPrefs.GetInt("STAR_LEVEL2_" + s, 0)));
    }

    [Fact]
    public void AWinNeverLowersTheSavedLevelAndWithoutTheShareDialogGoesBackAfterTwoSeconds()
    {
        PlayerPrefs.SetInt("LEVEL", 5);
        Lay(false);
        Touch(player, pickUps[0]);
        Touch(player, pickUps[1]);
        // A saved LEVEL 5 stays at 5 after winning with nextLevel 3.
        Assert.Equal(5, PlayerPrefs.GetInt("LEVEL", 1));
        Host.RunSeconds(1.9f);
        // At 1.9 s no scene has loaded yet (-1), and by 2.1 s scene 1 has.
        Assert.Equal(-1, SceneManager.loadedSceneIndex);
        Host.RunSeconds(0.2f);
        Assert.Equal(1, SceneManager.loadedSceneIndex);
        // Title is still inactive because showShareDialog was false.
        Assert.False(Program.ShareDialogChild(0).activeInHierarchy);
    }

    [Fact]
    public void HandheldRollsByTheAccelerometer()
    {
        Lay();
        SystemInfo.deviceType = DeviceType.Handheld;
        // The device type is set after Lay, and acceleration y of 1 moves the ball along z.
        Input.acceleration = new Vector3(0, 1, 0);
        Host.RunSeconds(1);
        Assert.True(player.transform.position.z > 1);
    }

    [Fact]
    public void AJumpNeedsGround()
    {
        Lay();
        Rigidbody body = player.GetComponent<Rigidbody>();
        Input.keys.Add("space");
        Host.RunSeconds(0.1f);
        float rising = body.velocity.y;
        Assert.True(rising > 0);
        // The stub has no gravity, so y velocity only changes through a new jump force. The exact
        // equality after the Wall contact shows that contact gave no jump.
        Collide(player, "OnCollisionEnter", "Wall");
        Host.RunSeconds(0.1f);
        Assert.Equal(rising, body.velocity.y);
        Collide(player, "OnCollisionEnter", "Ground");
        Host.RunSeconds(0.1f);
        Assert.True(body.velocity.y > rising);
        rising = body.velocity.y;
        Input.keys.Clear();
        // Entering and then leaving Ground leaves the ball off ground, so holding space adds
        // nothing.
        Collide(player, "OnCollisionEnter", "Ground");
        Collide(player, "OnCollisionExit", "Ground");
        Input.keys.Add("space");
        Host.RunSeconds(0.1f);
        Assert.Equal(rising, body.velocity.y);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FallingOrFireLosesAndGoesBackAfterTwoSeconds(bool fall)
    {
        Lay();
        if (fall)
        {
            // Setting y to -1 puts the ball below the fall limit for the next frame.
            player.transform.position = new Vector3(0, -1, 0);
        }
        else
        {
            Touch(player, Make("Fire", null, "Fire"));
        }
        Host.RunFrame();
        Assert.Equal("YOU LOSE!!", player.winText.text);
        // After a loss, pickups no longer win, and no higher LEVEL than 1 is saved.
        Touch(player, pickUps[0]);
        Touch(player, pickUps[1]);
        Assert.Equal("YOU LOSE!!", player.winText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("LEVEL", 1));
        Host.RunSeconds(1.9f);
        Assert.Equal(-1, SceneManager.loadedSceneIndex);
        Host.RunSeconds(0.2f);
        Assert.Equal(1, SceneManager.loadedSceneIndex);
    }

    [Fact]
    public void AWindZonePushesOnlyWhileInside()
    {
        Lay();
        GameObject zone = Make("Wind", null, "Wind");
        // Inspect sets the Wind's fields: a push along +x with strength 50.
        Inspect(zone.AddComponent<Wind>(), "direction", new Vector3(1, 0, 0), "strength", 50f);
        Rigidbody body = player.GetComponent<Rigidbody>();
        Touch(player, zone);
        Host.RunSeconds(1);
        float speed = body.velocity.x;
        Assert.True(speed > 0);
        player.gameObject.SendMessage("OnTriggerExit", zone.GetComponent<Collider>());
        Host.RunSeconds(1);
        // Without drag, an unchanged x velocity after the exit shows the push stopped.
        Assert.Equal(speed, body.velocity.x);
    }

    [Fact]
    public void TheTeleporterMovesTheBallToItsPosition()
    {
        // The teleporter is made before Lay, so it is in the scene by the controller's first
        // frame.
        Inspect(Make("Cube Pickup Teletransporter").AddComponent<TeletransporterPosition>(), "xPosition", 4f, "yPosition", 2f, "zPosition", 7f);
        Lay();
        Touch(player, Make("Portal", null, "PickUpTeletransporter"));
        Assert.Equal(new Vector3(4, 2, 7), player.transform.position);
        Assert.False(player.GetComponent<Rigidbody>().isKinematic);
    }

    [Theory]
    [InlineData(DeviceType.Desktop)]
    [InlineData(DeviceType.Handheld)]
    public void EscapeGoesBackOnce(DeviceType device)
    {
        Lay();
        SystemInfo.deviceType = device;
        // This is set after Lay because BackendConfig.instance is only assigned by the Awake in
        // Lay's frame.
        BackendConfig.instance.showListAd = false;
        Input.keys.Add("escape");
        for (int frame = 0; frame < 3; frame++)
        {
            // Escape is pressed in each of three frames. A rate-dialog count of 1 shows the press
            // was handled once.
            Input.keysDown.Add(KeyCode.Escape);
            Host.RunFrame();
        }
        Assert.Equal(1, SceneManager.loadedSceneIndex);
        Assert.Equal(1, Config.listShowRateDialog);
    }
}

public class OtherControllerTests : Scene
{
    [Fact]
    public void Controller22JumpsOnlyAtItsJumpHeight()
    {
        GameObject[] pickUps = Program.LayLevel(1, false);
        PlayerController22 player = Player<PlayerController22>("speedOnPC", 10f, "jumpPotencialOnPC", 30, "yPossitionToJump", 0.5f,
            "nextLevel", 4, "pickUpElements", 1, "twoStarSec", 10, "oneStarSec", 20);
        Rigidbody body = player.GetComponent<Rigidbody>();
        Host.RunFrame();
        // The position is set after the first frame. At y 1, above yPossitionToJump 0.5, space
        // gives no lift.
        player.transform.position = new Vector3(0, 1, 0);
        Input.keys.Add("space");
        Host.RunSeconds(0.1f);
        Assert.Equal(0, body.velocity.y);
        player.transform.position = new Vector3(0, 0.5f, 0);
        Host.RunSeconds(0.1f);
        Assert.True(body.velocity.y > 0);
        Touch(player, pickUps[0]);
        Assert.Equal("LEVEL COMPLETED!!!", player.winText.text);
        Assert.Equal(4, PlayerPrefs.GetInt("LEVEL", 1));
        // The win comes about 0.2 s in, under twoStarSec, so star 3 of level 3 is saved.
        Assert.Equal(1, PlayerPrefs.GetInt("STAR_LEVEL3_3", 0));
    }

    [Fact]
    public void Controller3ShowsTheJumpHintUntilTheFirstJump()
    {
        GameObject[] pickUps = Program.LayLevel(1, false);
        Canvas hint = Make("Jump Canvas").AddComponent<Canvas>();
        // The hint starts inactive and is handed over as a field, since GameObject.Find only finds
        // active objects.
        hint.gameObject.SetActive(false);
        PlayerController3 player = Player<PlayerController3>("speedOnPC", 10f, "jumpPotencialOnPC", 30,
            "nextLevel", 4, "pickUpElements", 1, "twoStarSec", 10, "oneStarSec", 20, "jumpCanvas", hint);
        // The hint is still hidden at 1.4 s, is shown by 1.6 s, and hides again on the first jump.
        Host.RunSeconds(1.4f);
        Assert.False(hint.gameObject.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.True(hint.gameObject.activeSelf);
        Input.keys.Add("space");
        Host.RunFrame();
        Assert.False(hint.gameObject.activeSelf);
        Assert.True(player.GetComponent<Rigidbody>().velocity.y > 0);
        Touch(player, pickUps[0]);
        Assert.Equal("LEVEL COMPLETED!!!", player.winText.text);
        Assert.Equal(4, PlayerPrefs.GetInt("LEVEL", 1));
    }

    [Fact]
    public void Controller2UnlocksLevel3After13PickUpsAndJumpsAnywhereInFlyMode()
    {
        GameObject[] pickUps = Program.LayLevel(13, false);
        // No nextLevel is given, yet winning saves LEVEL 3. Fly mode lets the ball jump at y 3,
        // above yPossitionToJump.
        PlayerController2 player = Player<PlayerController2>("speedOnPC", 10f, "jumpPotencialOnPC", 30, "flyMode", true, "yPossitionToJump", 0.5f);
        Host.RunFrame();
        player.transform.position = new Vector3(0, 3, 0);
        Input.keys.Add("space");
        Host.RunSeconds(0.1f);
        Assert.True(player.GetComponent<Rigidbody>().velocity.y > 0);
        foreach (GameObject pickUp in pickUps.Skip(1))
        {
            Touch(player, pickUp);
        }
        // Twelve of the 13 pickups leave the level unwon.
        Assert.Equal("", player.winText.text);
        Touch(player, pickUps[0]);
        Assert.Equal("Items Left: 0", player.scoreText.text);
        Assert.Equal("LEVEL COMPLETED!!!", player.winText.text);
        Assert.Equal(3, PlayerPrefs.GetInt("LEVEL", 1));
        Host.RunSeconds(2.1f);
        Assert.Equal(1, SceneManager.loadedSceneIndex);
    }

    [Fact]
    public void Controller2LosesOnAFall()
    {
        // Nothing is picked up here. The level is laid for its sound source and other scene
        // objects.
        Program.LayLevel(0, false);
        PlayerController2 player = Player<PlayerController2>("yPossitionToJump", 0.5f);
        Host.RunFrame();
        player.transform.position = new Vector3(0, -1, 0);
        Host.RunFrame();
        Assert.Equal("YOU LOSE!!", player.winText.text);
        Host.RunSeconds(2.1f);
        Assert.Equal(1, SceneManager.loadedSceneIndex);
    }
}

public class TutorialTests : Scene
{
    private GameObject[] pickUps;
    private PlayerControllerTutorial player;
    private StepsTutorial steps;

    private void Lay()
    {
        pickUps = Program.LayLevel(2, false);
        GameObject panel = Make("ModalPanel", Make("ModalCanvas", Make("Canvas")));
        // The ModalCanvas is inactive and so are dialogs 2 to 6. GameObject.Find sees a dialog
        // only once it and its parents are active.
        panel.transform.parent.gameObject.SetActive(false);
        for (int n = 2; n <= 6; n++)
        {
            Make("DialogTutorial" + n + "Canvas", panel).SetActive(false);
        }
        player = Player<PlayerControllerTutorial>("speedOnPC", 10f, "jumpPotencialOnPC", 30, "yPossitionToJump", 0.5f, "pickupElements", 2);
        steps = Make("Steps").AddComponent<StepsTutorial>();
        Host.RunFrame();
    }

    [Fact]
    public void EachStepsPickUpOpensTheNextDialogAndTheLastUnlocksLevel2()
    {
        Lay();
        Input.axes["Horizontal"] = 1;
        Host.RunSeconds(0.5f);
        // Before step 1 is set, horizontal input leaves x at exactly 0.
        Assert.Equal(0, player.transform.position.x);
        steps.setStepTutorial1(true);
        Host.RunSeconds(0.5f);
        Assert.True(player.transform.position.x > 0);
        Touch(player, pickUps[0]);
        Assert.Null(GameObject.Find("DialogTutorial2Canvas"));
        // Dialog 2 opens within 0.6 s after the first pickup.
        Host.RunSeconds(0.6f);
        Assert.NotNull(GameObject.Find("DialogTutorial2Canvas"));

        Rigidbody body = player.GetComponent<Rigidbody>();
        Input.keys.Add("space");
        steps.setStepTutorial4(true);
        Host.RunSeconds(0.6f);
        // Step 4 alone gives no lift while space is held.
        Assert.Equal(0, body.velocity.y);
        Input.keys.Clear();
        steps.setStepTutorial5(true);
        Host.RunSeconds(0.6f);
        Input.keys.Add("space");
        Host.RunSeconds(0.1f);
        Assert.True(body.velocity.y > 0);
        // Jumping works only once step 5 is set, and it plays one jump clip.
        Assert.Equal(1, Sounds("jump"));

        Touch(player, pickUps[1]);
        Assert.Equal("LEVEL COMPLETED!!!", player.wintText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("LEVEL", 1));
    }

    [Theory]
    [InlineData(1, "Horizontal", 1)]
    [InlineData(2, "Horizontal", -1)]
    [InlineData(3, "Vertical", -1)]
    [InlineData(4, "Vertical", 1)]
    public void EachStepMovesOneWayOnly(int step, string axis, float way)
    {
        Lay();
        // The step's setter is found by name, from setStepTutorial1 to setStepTutorial4.
        typeof(StepsTutorial).GetMethod("setStepTutorial" + step).Invoke(steps, new object[] { true });
        Input.axes[axis] = -way;
        Input.axes[axis == "Horizontal" ? "Vertical" : "Horizontal"] = 1;
        Host.RunSeconds(0.5f);
        // Neither the opposite way nor the other axis moves the ball from its start.
        Assert.Equal(new Vector3(0, 0.5f, 0), player.transform.position);
        Input.axes[axis] = way;
        Host.RunSeconds(0.5f);
        Vector3 moved = player.transform.position;
        Assert.True((axis == "Horizontal" ? moved.x : moved.z) * way > 0);
    }
}
