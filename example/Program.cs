// The example start: there is no Unity here, so this program does the host's part and no more. It
// lays out one level the way the game's scripts look things up, runs frames, rolls the ball with
// the arrow keys, delivers the pickups as triggers and prints what the game shows and saves.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>A new object in the scene, under parent when one is given.</summary>
    public static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        GameObject gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.parent = parent == null ? null : parent.transform;
        return gameObject;
    }

    /// <summary>
    /// What a level's scene holds beside the player: the sound source, the timer's stars, the share
    /// dialog (inactive, its children at the indexes that the controllers read), the backend switches
    /// and the pickups, which are returned.
    /// </summary>
    public static GameObject[] LayLevel(int pickUps, bool showShareDialog)
    {
        GameObject sound = Make("SoundEffectsAudioSource");
        sound.AddComponent<AudioSource>();
        SoundEffects soundEffects = sound.AddComponent<SoundEffects>();
        soundEffects.jumpClip = new AudioClip { name = "jump" };
        soundEffects.pickupObjectClip = new AudioClip { name = "pickup" };
        soundEffects.winLevelClip = new AudioClip { name = "win" };
        soundEffects.loseLevelClip = new AudioClip { name = "lose" };
        soundEffects.starClip = new AudioClip { name = "star" };

        Make("star2").AddComponent<Image>();
        Make("star3").AddComponent<Image>();

        GameObject dialogCanvas = Make("Share App Dialog Canvas", Make("Share App Dialog Active Canvas"));
        dialogCanvas.SetActive(false);
        GameObject dialog = Make("Dialog", dialogCanvas);
        string[] children = { "Title", "Level", "Stars", "Star1", "Star2", "Star3", "Time Title", "Time", "Share Button", "Back Button" };
        foreach (string child in children)
        {
            GameObject item = Make(child, dialog);
            item.AddComponent<Text>();
            item.AddComponent<Image>();
            item.AddComponent<Animator>();
            item.AddComponent<Button>();
        }

        BackendConfig backendConfig = Make("BackendConfig").AddComponent<BackendConfig>();
        backendConfig.showShareDialog = showShareDialog;

        return Enumerable.Range(1, pickUps).Select(i =>
        {
            GameObject pickUp = Make("PickUp" + i, null, "PickUp");
            pickUp.AddComponent<Collider>();
            return pickUp;
        }).ToArray();
    }

    /// <summary>The share dialog's child at index, as the controllers number them.</summary>
    public static GameObject ShareDialogChild(int index)
    {
        return GameObject.Find("Share App Dialog Active Canvas").transform.GetChild(0).GetChild(0).GetChild(index).gameObject;
    }

    public static void Main()
    {
        Host.NewScene();
        PlayerPrefs.DeleteAll();
        GameObject[] pickUps = LayLevel(3, true);

        GameObject player = Make("Player");
        player.transform.position = new Vector3(0, 0.5f, 0);
        player.AddComponent<Rigidbody>();
        PlayerControllerBase controller = player.AddComponent<PlayerControllerBase>();
        controller.scoreText = Make("Score Text").AddComponent<Text>();
        controller.winText = Make("Win Text").AddComponent<Text>();
        controller.debugText = Make("Debug Text").AddComponent<Text>();
        controller.timerText = Make("Timer Text").AddComponent<Text>();
        controller.speedOnPC = 10;
        controller.jumpPotencialOnPC = 30;
        controller.nextLevel = 3;
        controller.pickUpElements = pickUps.Length;
        controller.twoStarSec = 10;
        controller.oneStarSec = 20;

        Host.RunFrame();
        Console.WriteLine("Level 2 starts: " + controller.scoreText.text);

        Input.axes["Horizontal"] = 1;
        Console.WriteLine("Right arrow held for 1 s");
        Host.RunSeconds(1);
        Input.axes["Horizontal"] = 0;
        Console.WriteLine("Ball at " + player.transform.position + ", timer " + controller.timerText.text);

        foreach (GameObject pickUp in pickUps)
        {
            Host.RunSeconds(3.5f);
            player.SendMessage("OnTriggerEnter", pickUp.GetComponent<Collider>());
            Console.WriteLine("Picked up " + pickUp.name + ": " + controller.scoreText.text + ", timer " + controller.timerText.text);
        }
        Console.WriteLine(controller.winText.text);

        GamePreferences preferences = player.GetComponent<GamePreferences>();
        Console.WriteLine("Saved level: " + preferences.getLevel());
        Console.WriteLine("Saved stars of level 2: " + string.Join(" ", new[] { "2_1", "2_2", "2_3" }.Select(s => s + "=" + preferences.getStar(s))));

        Host.RunSeconds(3);
        Console.WriteLine("Share dialog shown: " + ShareDialogChild(0).transform.parent.gameObject.activeInHierarchy);
        Console.WriteLine("Share dialog level: " + ShareDialogChild(1).GetComponent<Text>().text);
        Console.WriteLine("Share dialog time: " + ShareDialogChild(7).GetComponent<Text>().text);
        Console.WriteLine("Share dialog stars lit: " + new[] { 3, 4, 5 }.Count(i => ShareDialogChild(i).GetComponent<Animator>().GetBool("animate")));

        ShareDialogChild(8).GetComponent<Button>().onClick.Invoke();
        var shared = AndroidJavaObject.calls.First(c => c.Item2 == "putExtra" && (string)c.Item3[0] == "EXTRA_TEXT");
        Console.WriteLine("Shared through Android: " + ((string)shared.Item3[1]).Replace("\n", " "));

        ShareDialogChild(9).GetComponent<Button>().onClick.Invoke();
        Console.WriteLine("Back button: scene " + SceneManager.loadedSceneIndex + " loaded");
    }
}
