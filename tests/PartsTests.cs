/*
 * Checks gameplay components one at a time, each on objects made by hand and advanced by Host
 * frames or simulated seconds, with positions, angles and texts traced to exact numbers.
 * Preferences go through GamePreferences and must come back with the same value and type. The
 * sound tests use Program.LayLevel to build a level that contains the sound object. They then read
 * what that object played through the Scene helpers Player, Touch and Sounds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

public class PartsTests : Scene
{
    [Fact]
    public void TheCameraKeepsItsStartOffsetFromThePlayer()
    {
        GameObject player = Make("Player");
        GameObject camera = Make("Main Camera");
        camera.transform.position = new Vector3(0, 10, -10);
        camera.AddComponent<CameraController>().player = player;
        // The player stays at the origin, so the start offset is (0, 10, -10). After the player
        // moves to (3, 1, 4), the next frame must put the camera at the sum, (3, 11, -6).
        Host.RunFrame();
        player.transform.position = new Vector3(3, 1, 4);
        Host.RunFrame();
        Assert.Equal(new Vector3(3, 11, -6), camera.transform.position);
    }

    [Fact]
    public void TheCylinderSpinsAndSlidesAndTurnsBackAtAWall()
    {
        GameObject cylinder = Make("Cylinder");
        CylinderMovement movement = cylinder.AddComponent<CylinderMovement>();
        Host.RunSeconds(1);
        // One second of sliding along z must reach z = 1 (to 3 decimals).
        Assert.Equal(1, cylinder.transform.position.z, 3);
        Assert.Equal(-70, cylinder.transform.eulerAngles.y, 3);
        // A Ground collision must leave the direction unchanged: another second takes z from 1 to
        // 2.
        Collide(movement, "OnCollisionEnter", "Ground");
        Host.RunSeconds(1);
        Assert.Equal(2, cylinder.transform.position.z, 3);
        // A Wall collision reverses the slide: half a second later z is 2 - 0.5 = 1.5.
        Collide(movement, "OnCollisionEnter", "Wall");
        Host.RunSeconds(0.5f);
        Assert.Equal(1.5, cylinder.transform.position.z, 3);
        Assert.Equal(-105, cylinder.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void TheRotatorsTurnBySpeedAndTime()
    {
        GameObject cylinder = Make("Rotating Cylinder");
        // A rotationSpeed of 2 must give 100 degrees about x in one second. The pickup rotator
        // keeps its defaults and must reach 100 degrees about z.
        cylinder.AddComponent<CylinderRotator>().rotationSpeed = 2;
        GameObject pickUp = Make("PickUp");
        pickUp.AddComponent<PickUpRotator>();
        Host.RunSeconds(1);
        Assert.Equal(100, cylinder.transform.eulerAngles.x, 3);
        Assert.Equal(100, pickUp.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void TheGroundMovesBackAndForthBetweenItsLimits()
    {
        GameObject ground = Make("Moving Ground");
        ground.transform.position = new Vector3(0, 2, 5);
        GroundMovement movement = ground.AddComponent<GroundMovement>();
        movement.xMinPositionToInvert1 = -1;
        movement.xMaxPositionToInvert2 = 1;
        movement.groundSpeed = 2;
        // At speed 2 for 0.5 s, x goes from 0 to the upper limit of 1. The next 0.5 s brings it
        // back to 0.
        Host.RunSeconds(0.5f);
        Assert.Equal(1, ground.transform.position.x, 3);
        Host.RunSeconds(0.5f);
        Assert.Equal(0, ground.transform.position.x, 3);
        // In the next second it goes down to -1, turns back, and returns to 0. y and z must never
        // change.
        Host.RunSeconds(1);
        Assert.Equal(0, ground.transform.position.x, 3);
        Assert.Equal(new[] { 2f, 5f }, new[] { ground.transform.position.y, ground.transform.position.z });
    }

    [Fact]
    public void EachPreferenceHasItsDefaultAndReadsBackWhatIsSaved()
    {
        GamePreferences preferences = Make("Preferences").AddComponent<GamePreferences>();
        System.Func<object[]> saved = () => new object[] { preferences.getLevel(), preferences.getGameMusic(), preferences.getGameMusicVol(),
            preferences.getJumpSound(), preferences.getJumpSoundVol(), preferences.getPickupSound(), preferences.getPickupSoundVol(),
            preferences.getCookiesDialog(), preferences.getRateDialog(), preferences.getSesionNumber(), preferences.getStar("2_1") };
        // The values are boxed, so each must also match in type: 1 as int, 0.15f as float, true as
        // bool. These are the defaults before anything is saved.
        Assert.Equal(new object[] { 1, true, 0.15f, true, 0.5f, true, 0.5f, 1, 1, 0, false }, saved());
        preferences.setLevel(4);
        preferences.setGameMusic(false);
        preferences.setGameMusicVol(0.3f);
        preferences.setJumpSound(false);
        preferences.setJumpSoundVol(0.2f);
        preferences.setPickupSound(false);
        preferences.setPickupSoundVol(0.1f);
        preferences.setCookiesDialog(0);
        preferences.setRateDialog(0);
        preferences.setSesionNumber(7);
        preferences.setStar("2_1", true);
        Assert.Equal(new object[] { 4, false, 0.3f, false, 0.2f, false, 0.1f, 0, 0, 7, true }, saved());
        // Setting the star and the music back shows that both flags are written in both
        // directions.
        preferences.setStar("2_1", false);
        preferences.setGameMusic(true);
        Assert.False(preferences.getStar("2_1"));
        Assert.True(preferences.getGameMusic());
    }

    [Fact]
    public void TheTranslatorReadsThePlayersLanguageWhenItWakes()
    {
        // The language is read once when the component wakes. Switching to English before the next
        // frame must leave the private field at "Spanish".
        Application.systemLanguage = SystemLanguage.Spanish;
        I18nTextTranslator translator = Make("Title").AddComponent<I18nTextTranslator>();
        Host.RunFrame();
        Application.systemLanguage = SystemLanguage.English;
        Host.RunFrame();
        Assert.Equal("Spanish", Read(translator, "language"));
    }

    [Fact]
    public void TheLoadingScreenShowsTheProgressAndLoadsTheScene()
    {
        ProgressSceneLoader loader = Loader();
        // The view must show 0% at once and 25% after one frame with nothing loaded yet. Scene 4
        // arrives only after 0.1 s.
        loader.LoadScene(4);
        Assert.True(loader.loadingView.activeSelf);
        Assert.Equal("0%", loader.progressText.text);
        Host.RunFrame();
        Assert.Equal("25%", loader.progressText.text);
        Assert.Equal(-1, SceneManager.loadedSceneIndex);
        Host.RunSeconds(0.1f);
        Assert.Equal(4, SceneManager.loadedSceneIndex);
    }

    [Fact]
    public void SoundEffectsPlaysEachClip()
    {
        // LayLevel(0, false) builds a level that includes the "SoundEffectsAudioSource" object.
        // Each Play call must record its clip, in call order.
        Program.LayLevel(0, false);
        Host.RunFrame();
        SoundEffects sounds = GameObject.Find("SoundEffectsAudioSource").GetComponent<SoundEffects>();
        sounds.PlayJumpMusic();
        sounds.PlayPickupObjectMusic();
        sounds.PlayWinLeveltMusic();
        sounds.PlayLoseLevelMusic();
        sounds.PlayStarSound();
        Assert.Equal(new[] { "jump", "pickup", "win", "lose", "star" }, sounds.GetComponent<AudioSource>().played.Select(c => c.name));
    }

    [Theory]
    [InlineData(typeof(PlayerControllerBase), true)]
    [InlineData(typeof(PlayerControllerBase), false)]
    [InlineData(typeof(PlayerController22), false)]
    [InlineData(typeof(PlayerController3), false)]
    [InlineData(typeof(PlayerController2), false)]
    public void TheSoundSwitchesSilenceTheJumpAndPickUpSounds(System.Type controller, bool soundOn)
    {
        GamePreferences preferences = Make("Preferences").AddComponent<GamePreferences>();
        // Both switches are saved before the level is laid and before the frame in which the
        // controller starts.
        preferences.setJumpSound(soundOn);
        preferences.setPickupSound(soundOn);
        GameObject[] pickUps = Program.LayLevel(13, false);
        // The named private fields set the speed, the jump strength, the resting height the jump
        // check compares with, and the pickup count, which matches the 13 pickups laid.
        MonoBehaviour player = Player(controller, "speedOnPC", 10f, "jumpPotencialOnPC", 30, "yPossitionToJump", 0.5f, "pickUpElements", 13);
        Host.RunFrame();
        Input.keys.Add("space");
        Host.RunSeconds(0.1f);
        Touch(player, pickUps[0]);
        // An upward velocity proves the jump happened, so a count of 0 with sound off comes from
        // the switch and not from a missing jump.
        Assert.True(player.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.Equal(soundOn ? 1 : 0, Sounds("jump"));
        Assert.Equal(soundOn ? 1 : 0, Sounds("pickup"));
    }
}
