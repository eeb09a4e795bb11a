/*
 * Drives the player ball through one level: it reads keyboard or accelerometer input, pushes the
 * Rigidbody with forces, runs the level clock and star rating, and decides win or loss. Update
 * reads input and raises the jump flag, and FixedUpdate consumes that flag once to add the upward
 * force; a collision with Ground makes jumping possible again. Trigger contacts collect pickups,
 * teleport the ball, enter wind or cause a loss. Each pickup goes through SetScoreText, which on
 * the last item stops the clock, saves progress and stars, and then either opens the share dialog
 * with its animated stars or returns to the level menu. The win and lose flags let only the first
 * ending take effect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

public class PlayerControllerBase : MonoBehaviour
{
    /// <summary>
    /// Multiplier for the desktop force vector; it scales both the movement axes and the jump
    /// component, and speedOnMobile does the same for accelerometer input.
    /// </summary>
    public float speedOnPC;
    public float speedOnMobile;

    private Rigidbody rb;
    /// <summary>
    /// Number of pickups collected so far; SetScoreText compares it with pickUpElements.
    /// </summary>
    private int count;

    public Text scoreText;
    public Text winText;
    public Text debugText;

    private bool jump;
    /// <summary>
    /// Starts true so the first jump is allowed before any Ground collision; it is cleared when a
    /// jump is taken or when the ball leaves a Ground object.
    /// </summary>
    private bool isOnGround = true;

    /// <summary>
    /// Every ending checks both win and lose, so after one ending no other can fire.
    /// </summary>
    private bool win;
    private bool lose;

    /// <summary>
    /// Vertical component of the jump vector before it is scaled by speedOnPC or speedOnMobile.
    /// </summary>
    public int jumpPotencialOnPC;
    public int jumpPotencialOnMobile;

    private Vector3 movement;

    private GamePreferences gamePrefScript;
    private LoadSceneOnClick loadSceneOnClick;
    /// <summary>
    /// Index of the level this one unlocks; nextLevel - 1 is used throughout as this level's own
    /// number for analytics, star keys and the share text.
    /// </summary>
    public int nextLevel;

    /// <summary>
    /// Number of pickups needed to win; a value of 0 or less wins at once, because Start calls
    /// SetScoreText.
    /// </summary>
    public int pickUpElements;

    private GameObject teletransporter;
    private TeletransporterPosition teletransporterPositionScript;

    private GameObject windZone;
    private bool inWindZone;

    /// <summary>
    /// Set after the first escape press so the menu scene is requested only once, even while the
    /// key stays held.
    /// </summary>
    private bool scapePressed;

    private SoundEffects soundEffects;

    private bool playJumpSound;

    public Text timerText;

    /// <summary>
    /// Time.time at Start; the timer shows the seconds elapsed since this point.
    /// </summary>
    float startTime;
    float timerControl;

    private string mins;
    private string segs;
    private string milis;

    /// <summary>
    /// Set on win; it freezes both the timer text and the star rating at their current values.
    /// </summary>
    private bool stopTimer;

    /// <summary>
    /// Elapsed-second thresholds: from twoStarSec the third star is lost and from oneStarSec the
    /// second; the ranges assume twoStarSec is less than oneStarSec.
    /// </summary>
    public int twoStarSec;
    public int oneStarSec;

    GameObject star2;
    GameObject star3;

    Sprite starOff;
    Sprite starOn;

    GameObject shareAppActiveCanvas;
    GameObject shareAppDialogCanvas;
    GameObject shareDialogPanel;
    GameObject levelTitle;
    GameObject star1ShareDialog;
    GameObject star2ShareDialog;
    GameObject star3ShareDialog;
    GameObject timeToShare;
    GameObject shareButton;
    GameObject backButton;

    /// <summary>
    /// isProcessing blocks a second share while one is waiting; isFocus mirrors OnApplicationFocus
    /// and ends that wait.
    /// </summary>
    bool isProcessing;
    bool isFocus;

    /// <summary>
    /// Stars earned; Update lowers it as time passes, and it is read when saving stars and when
    /// animating the share dialog.
    /// </summary>
    int obtainedStars = 3;
    // Use this for initialization
    void Start()
    {
        //No suspender la pantalla
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The scene must contain an object with this exact name that carries SoundEffects, or the
        // lookup fails here.
        soundEffects = GameObject.Find("SoundEffectsAudioSource").GetComponent<SoundEffects>();

        rb = GetComponent<Rigidbody>();
        count = 0;

        winText.text = string.Empty;
        debugText.text = "Debug: ";

        win = false;
        lose = false;
        jump = false;

        // New GamePreferences and LoadSceneOnClick components are added to this object at runtime
        // instead of being found in the scene.
        gamePrefScript = gameObject.AddComponent<GamePreferences>();
		loadSceneOnClick = gameObject.AddComponent<LoadSceneOnClick>();
        // Shows the starting count and also runs the win check, so a level with no required
        // pickups completes immediately.
        SetScoreText();

        playJumpSound = gamePrefScript.getJumpSound();

        //Teletransporter
        teletransporter = GameObject.Find("Cube Pickup Teletransporter");
        if(teletransporter!=null)
        {
            teletransporterPositionScript = teletransporter.GetComponent<TeletransporterPosition>();
        }
        // Reports entry into this level by its own number; for nextLevel 5 the event is Level4.
        AnalyticsResult analyticsResult = Analytics.CustomEvent("Level"+(nextLevel-1));
        Debug.Log("ANALYTICS RESULT:" + analyticsResult);

        startTime = Time.time;

        // The resource named star2 serves as the off sprite and star1 below as the on sprite, for
        // both the HUD stars and the dialog stars.
        starOff = Resources.Load<Sprite>("Main Menu/star2");
        star2 = GameObject.Find("star2");
        star3 = GameObject.Find("star3");

        starOn = Resources.Load<Sprite>("Main Menu/star1");

        // The share dialog is reached by child position, not by name: canvas child 0, then panel
        // children 1, 3, 4, 5, 7, 8 and 9. Reordering that hierarchy in the scene breaks these
        // lookups.
        shareAppActiveCanvas = GameObject.Find("Share App Dialog Active Canvas");

        shareAppDialogCanvas = shareAppActiveCanvas.transform.GetChild(0).gameObject;

        shareDialogPanel = shareAppDialogCanvas.transform.GetChild(0).gameObject;
        levelTitle = shareDialogPanel.transform.GetChild(1).gameObject;

        star1ShareDialog = shareDialogPanel.transform.GetChild(3).gameObject;
        star2ShareDialog = shareDialogPanel.transform.GetChild(4).gameObject;
        star3ShareDialog = shareDialogPanel.transform.GetChild(5).gameObject;
        timeToShare = shareDialogPanel.transform.GetChild(7).gameObject;

        shareButton = shareDialogPanel.transform.GetChild(8).gameObject;
        // Both dialog buttons are wired to their handlers here in code.
        shareButton.GetComponent<Button>().onClick.AddListener(shareLevelStats);
        backButton = shareDialogPanel.transform.GetChild(9).gameObject;
        backButton.GetComponent<Button>().onClick.AddListener(backToSelectLevelMenu);
    }

    void Update()
    {
        if (!stopTimer)
        {
            timerControl = Time.time - startTime;

            // Example for 75.437 s: the int cast applies before the division, so 75 / 60 gives 01;
            // 75.437 % 60 truncates to 15; 7543 % 100 gives 43. The text reads 01:15:43.
            mins = ((int)timerControl / 60).ToString("00");
            segs = ((int)(timerControl % 60)).ToString("00");
            milis = ((int)(timerControl * 100) % 100).ToString("00");

            timerText.text = string.Format("{00}:{01}:{02}", mins, segs, milis);

            // If time is achive, we remove the stars
            if (timerControl >= twoStarSec && timerControl < oneStarSec)
            {
                // With twoStarSec 30 and oneStarSec 60, at 45 s the third HUD star turns off and
                // the rating becomes 2; from 60 s the second star turns off too and the rating
                // becomes 1. Both branches run every frame and reapply the same values.
                star3.GetComponent<Image>().sprite = starOff;
                obtainedStars = 2;
            }
            else if (timerControl >= oneStarSec)
            {
                star2.GetComponent<Image>().sprite = starOff;
                obtainedStars = 1;
            }
        }


        // Desktop reacts while escape is held, other devices on the frame it is pressed; either
        // way scapePressed limits this to one menu request.
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            if(Input.GetKey("escape") && !scapePressed)
            {
                backToSelectLevelMenu();
                scapePressed = true;
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !scapePressed)
            {
                backToSelectLevelMenu();
                scapePressed = true;
            }
        }

        // Jump if player touch the screen or pucharse space key
        if (Input.touchCount > 0 || Input.GetKey("space"))
        {
             // isOnGround is cleared at once, so holding space or keeping a finger down gives one
             // jump until the next Ground contact.
             if(isOnGround)
             {
                isOnGround = false;

                if (playJumpSound)
                {
                    playJumpMusic();
                }

                // The force itself is applied in FixedUpdate, which clears this flag after one
                // physics step.
                jump = true;
            }
        }
    }

    void FixedUpdate()
    {
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            // Get the keyboard input
            float moveHorizontal = Input.GetAxis("Horizontal");
            float moveVertical = Input.GetAxis("Vertical");

            if (jump)
            {
                // Add force acording to PC jump potential
                movement = new Vector3(moveHorizontal, jumpPotencialOnPC, moveVertical);
                // Example: speedOnPC 10, jump potential 20 and full right input give a force of
                // (10, 200, 0) for that one step.
                rb.AddForce(movement * speedOnPC);

                jump = false;
            }
            else
            {
                // Add force acording to PC speed
                movement = new Vector3(moveHorizontal, 0, moveVertical);
                rb.AddForce(movement * speedOnPC);
            }

        }
        else// Any other device uses the accelerometer
        {
            // Accelerometer x maps to world x and accelerometer y maps to world z.
            if (jump)
            {
                // Add force acording to mobile jump potential
                movement = new Vector3(Input.acceleration.x, jumpPotencialOnMobile, Input.acceleration.y);
                rb.AddForce(movement * speedOnMobile);

                jump = false;
            }
            else
            {
                // Add force acording to mobile speed
                movement = new Vector3(Input.acceleration.x, 0, Input.acceleration.y);
                rb.AddForce(movement * speedOnMobile);
            }
        }

        // If player fall, loose the level
        if (getYPosition()<=0 && !win && !lose)
        {
            // Falling to height 0 or below loses; the flags stop this from firing again on later
            // steps or after a win.
            lose = true;
            playLoseLevelMusic();
            winText.text = "YOU LOSE!!";
            StartCoroutine(backToSelectLevelMenuAfterTime(2));
        }

        // If player is in a WindZone, push it in the wind direction
        if(inWindZone)
        {
            // Wind is read from the current zone on every step; the added force is direction times
            // strength, so a unit direction with strength 5 pushes with 5.
            rb.AddForce(windZone.GetComponent<Wind>().direction *
                            windZone.GetComponent<Wind>().strength);
        }

    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Ground"))
        {
            // Contact with any Ground-tagged object makes jumping possible again.
            isOnGround = true;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("Ground"))
        {
            // Leaving any Ground object clears the flag, even if the ball still touches another
            // one.
            isOnGround = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // If player touch a collect item, it disappears, update Score Text and play pickupItem music
        if (other.gameObject.CompareTag("PickUp"))
        {
            if (gamePrefScript.getPickupSound())
            {
                playPickupObjectMusic();
            }
            // Collected items are deactivated, not destroyed, so they stop triggering.
            other.gameObject.SetActive(false);
            count = count + 1;
            SetScoreText();
        }
        //If player touch a teletransporter item, it get teleported to the predefined position
        else if (other.gameObject.CompareTag("PickUpTeletransporter"))
        {
            rb.isKinematic = true;
            // The target coordinates come from the TeletransporterPosition on the object found by
            // name in Start, not from the touched trigger. The body is kinematic while its
            // position is written and is then handed back to physics.
            rb.position = new Vector3(teletransporterPositionScript.xPosition, teletransporterPositionScript.yPosition, teletransporterPositionScript.zPosition);
            rb.isKinematic = false;
        }
        //If player touch the wind trigger zone, it get how the wind behave
        else if (other.gameObject.CompareTag("Wind"))
        {
            // Only the most recent wind zone is kept; leaving any Wind trigger ends the push.
            windZone = other.gameObject;
            inWindZone = true;
        }
        // If player touch the fire trigger zone, it player loose
        else if (other.gameObject.CompareTag("Fire") && !win && !lose)
        {
            lose = true;
            playLoseLevelMusic();
            winText.text = "YOU LOSE!!";
            StartCoroutine(backToSelectLevelMenuAfterTime(2));
        }
    }

    void OnTriggerExit(Collider coll)
    {
        // If player go out the wind trigger zone, it stop been afected for the wind
        if (coll.gameObject.CompareTag("Wind"))
        {
            inWindZone = false;
        }
    }

    // Update the score text and manage if player wins
    void SetScoreText()
    {
        // Shows the required count minus the collected count; for example, 5 required and 2
        // collected shows Items Left: 3.
        scoreText.text = "Items Left: " + (pickUpElements - count);
        // Winning is refused after a loss; reaching the count after a loss only updates the text.
        if (count >= pickUpElements && !lose)
        {
            stopTimer = true;

            playWinLevelMusic();
            winText.text = "LEVEL COMPLETED!!!";
            win = true;

            // Save the next level and star status information
            if (gamePrefScript.getLevel() < nextLevel)
            {
                // Progress is only raised, so replaying an earlier level never lowers the stored
                // level.
                gamePrefScript.setLevel(nextLevel);
            }

            // Star keys are the level number, an underscore and the star index; for nextLevel 5
            // with 2 stars it stores 4_1 and 4_2. Stars are only ever written as true.
            gamePrefScript.setStar((nextLevel - 1) + "_1", true);

            if (obtainedStars == 2)
            {
                gamePrefScript.setStar((nextLevel - 1) + "_2", true);
            }
            else if (obtainedStars == 3)
            {
                gamePrefScript.setStar((nextLevel - 1) + "_2", true);
                gamePrefScript.setStar((nextLevel - 1) + "_3", true);
            }

            // A backend flag chooses between opening the share dialog after 1.5 s and returning to
            // the menu after 2 s.
            if(BackendConfig.instance.showShareDialog)
            {
                StartCoroutine(showShareDialogAfterTime(1.5f));
            } 
            else
            {
                StartCoroutine(backToSelectLevelMenuAfterTime(2));
            }
        }
    }

    private float getYPosition()
    {
        return this.gameObject.transform.position.y;
    }

    IEnumerator backToSelectLevelMenuAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        backToSelectLevelMenu();
    }

    private void backToSelectLevelMenu()
    {
        // Silences jumps and freezes the ball before the menu scene load is requested.
        playJumpSound = false;
        rb.isKinematic = true;
		loadSceneOnClick.LoadSceneByIndex(1, true, false);
	}

    IEnumerator showShareDialogAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        showShareDialog();
    }

    private void showShareDialog()
    {
        playJumpSound = false;
        rb.isKinematic = true;
        // Shows this level's number and the final timer text, which stopTimer has frozen.
        levelTitle.GetComponent<Text>().text = "" + (nextLevel-1);
        timeToShare.GetComponent<Text>().text = timerText.text;
        shareAppDialogCanvas.SetActive(true);


        Debug.Log("STARS CODE BEGINS!");

        // Stars light one by one, 0.5 s apart, through Invoke by method name, so renaming these
        // methods breaks the chain. With 2 stars, star 1 and star 2 light and the chain stops.
        Invoke("activateStar1AfterTime", 0.5f);
    }

    private void activateStar1AfterTime()
    {
        playStarMusic();
        star1ShareDialog.GetComponent<Image>().sprite = starOn;
        Animator animator1 = star1ShareDialog.GetComponent<Animator>();
        animator1.SetBool("animate", true);

        if (obtainedStars > 1)
        {
            Invoke("activateStar2AfterTime", 0.5f);
        }
    }

    private void activateStar2AfterTime()
    {
        playStarMusic();
        star2ShareDialog.GetComponent<Image>().sprite = starOn;
        Animator animator2 = star2ShareDialog.GetComponent<Animator>();
        animator2.SetBool("animate", true);

        if (obtainedStars == 3)
        {
            Invoke("activateStar3AfterTime", 0.5f);
        }
    }

    private void activateStar3AfterTime()
    {
        playStarMusic();
        star3ShareDialog.GetComponent<Image>().sprite = starOn;
        Animator animator3 = star3ShareDialog.GetComponent<Animator>();
        animator3.SetBool("animate", true);
    }

    void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
    }

    /// <summary>
    /// The analytics event is recorded on every tap; only the share itself is blocked by
    /// isProcessing.
    /// </summary>
    void shareLevelStats()
    {
        Analytics.CustomEvent("SHARE_LEVEL_STATS");
        if (!isProcessing)
        {
            StartCoroutine(ShareTextInAnroid());
        }
    }

    public IEnumerator ShareTextInAnroid()
    {
        string shareSubject = "Coinball - Rolling Ball Balance 3D";
        string shareMessage = "I challenge you to beat my Level " + (nextLevel-1) + " Stats:\nTime Score: " + timerText.text + "\n\nGet Coinball - Rolling Ball Balance 3D Game here:\nhttps://play.google.com/store/apps/details?id=com.example.app&referrer=utm_source%3Dshare_dialog";
        isProcessing = true;

        // Outside the editor, an Android ACTION_SEND plain-text intent with a subject and message
        // is wrapped in a chooser and started from the current Unity activity.
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareSubject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareMessage);

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your high score");
            // Focus is marked lost before the launch, so the wait below lasts until the app
            // returns to the foreground.
            isFocus = false;
            currentActivity.Call("startActivity", chooser);
        }

        // In the editor no intent is sent, and the wait ends as soon as isFocus is true.
        yield return new WaitUntil(() => isFocus == true);
        isProcessing = false;

    }


    //----SOUND EFFECTS ----
    private void playJumpMusic()
    {
        // These helpers forward to the SoundEffects component found in Start.
        soundEffects.PlayJumpMusic();
    }

    private void playPickupObjectMusic()
    {
        soundEffects.PlayPickupObjectMusic();
    }

    private void playWinLevelMusic()
    {
        soundEffects.PlayWinLeveltMusic();
    }

    private void playLoseLevelMusic()
    {
        soundEffects.PlayLoseLevelMusic();
    }

    private void playStarMusic()
    {
        soundEffects.PlayStarSound();
    }
}
