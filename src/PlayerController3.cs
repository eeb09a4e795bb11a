/*
 * Runs one rolling-ball level. Start caches components, stars and the share dialog's children by
 * fixed child index, and schedules a jump help canvas. Update runs the timer, lowers the star
 * rating over time and handles Escape. FixedUpdate grants a jump on touch or space while
 * isOnGround is set, a flag that Ground collisions maintain. It then turns axis or tilt input into
 * forces, adds wind and treats a drop below y 0 as a loss. Triggers count pickups, teleport, track
 * wind and end the level on fire. SetScoreText declares the win, saves progress and opens the
 * share dialog or returns to the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController3 : MonoBehaviour
{
    public float speedOnPC;
    public float speedOnMobile;
    private Rigidbody rb;
    private int count;
    public Text scoreText;
    public Text winText;
    public Text debugText;
    private bool jump;
    private bool win;
    /// <summary>
    /// A loss is only declared while both flags are false, and the win branch is skipped once lose
    /// is set.
    /// </summary>
    private bool lose;
    public int jumpPotencialOnPC;
    public int jumpPotencialOnMobile;
    private Vector3 movement;
    private GamePreferences gamePrefScript;
    private LoadSceneOnClick loadSceneOnClick;
    /// <summary>
    /// Index of the next level. The level being played is nextLevel - 1, which names the analytics
    /// event, forms the star keys and fills the dialog title and share text.
    /// </summary>
    public int nextLevel;
    public int pickUpElements;
    private GameObject teletransporter;
    private TeletransporterPosition teletransporterPositionScript;
    private GameObject windZone;
    private bool inWindZone;
    private bool scapePressed;
    /// <summary>
    /// Jump help canvas, assigned in the Inspector. It is shown 1.5 s after Start and hidden by the
    /// first jump that follows.
    /// </summary>
    [SerializeField]
    private Canvas jumpCanvas;
    private bool jumpCanvasVisible;
    /// <summary>
    /// The jump sound preference is read once in Start. showShareDialog clears it so that touches
    /// on the dialog that reach the jump branch in FixedUpdate stay silent.
    /// </summary>
    private bool jumpSound;
    private SoundEffects soundEffects;
    /// <summary>
    /// Starts true so a jump works before any collision has been reported. Ground collisions set
    /// and clear it, and each jump clears it.
    /// </summary>
    private bool isOnGround = true;

    public Text timerText;
    private float startTime;
    private float timerControl;
    private string mins, segs, milis;
    private bool stopTimer;
    /// <summary>
    /// Elapsed-second thresholds: under twoStarSec keeps three stars, from twoStarSec up to
    /// oneStarSec gives two, and from oneStarSec on gives one.
    /// </summary>
    public int twoStarSec;
    public int oneStarSec;
    /// <summary>
    /// Starts at 3 and only goes down in Update. At the win, it decides which star keys are saved
    /// and how many dialog stars animate.
    /// </summary>
    private int obtainedStars = 3;
    private GameObject star2;
    private GameObject star3;
    private Sprite starOff;
    private Sprite starOn;

    private GameObject shareAppActiveCanvas;
    private GameObject shareAppDialogCanvas;
    private GameObject shareDialogPanel;
    private GameObject levelTitle;
    private GameObject star1ShareDialog;
    private GameObject star2ShareDialog;
    private GameObject star3ShareDialog;
    private GameObject timeToShare;
    private GameObject shareButton;
    private GameObject backButton;
    private bool isProcessing = false;
    private bool isFocus = false;


    // Start is called before the first frame update
    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        soundEffects = GameObject.Find("SoundEffectsAudioSource").GetComponent<SoundEffects>();
        rb = GetComponent<Rigidbody>();
        count = 0;
        winText.text = string.Empty;
        debugText.text = "Debug: ";
        win = false;
        lose = false;
        jump = false;
        gamePrefScript = gameObject.AddComponent<GamePreferences>();
        jumpSound = gamePrefScript.getJumpSound();
        loadSceneOnClick = gameObject.AddComponent<LoadSceneOnClick>();
        SetScoreText();
        teletransporter = GameObject.Find("Cube Pickup Teletransporter");

        if (teletransporter != null)
        {
            teletransporterPositionScript = teletransporter.GetComponent<TeletransporterPosition>();
        }

        // Analytics
        var result = UnityEngine.Analytics.Analytics.CustomEvent("Level" + (nextLevel - 1));
        // Logs the AnalyticsResult returned for the event. For example, nextLevel 4 sends
        // "Level3".
        Debug.Log("ANALYTICS RESULT:" + result);

        StartCoroutine(showJumpHelpAfterTime(1.5f));

        startTime = Time.time;
        starOff = Resources.Load<Sprite>("Main Menu/star2");
        star2 = GameObject.Find("star2");
        star3 = GameObject.Find("star3");
        starOn = Resources.Load<Sprite>("Main Menu/star1");

        // The dialog is walked by child position: canvas child 0 is the dialog canvas, and its
        // child 0 is the panel, whose children 1, 3-5, 7, 8 and 9 are the title, three stars,
        // time, share and back buttons. Moving those children breaks these lookups.
        shareAppActiveCanvas = GameObject.Find("Share App Dialog Active Canvas");
        shareAppDialogCanvas = shareAppActiveCanvas.transform.GetChild(0).gameObject;
        shareDialogPanel = shareAppDialogCanvas.transform.GetChild(0).gameObject;
        levelTitle = shareDialogPanel.transform.GetChild(1).gameObject;
        star1ShareDialog = shareDialogPanel.transform.GetChild(3).gameObject;
        star2ShareDialog = shareDialogPanel.transform.GetChild(4).gameObject;
        star3ShareDialog = shareDialogPanel.transform.GetChild(5).gameObject;
        timeToShare = shareDialogPanel.transform.GetChild(7).gameObject;
        shareButton = shareDialogPanel.transform.GetChild(8).gameObject;
        shareButton.GetComponent<Button>().onClick.AddListener(shareLevelStats);
        backButton = shareDialogPanel.transform.GetChild(9).gameObject;
        backButton.GetComponent<Button>().onClick.AddListener(backToSelectLevelMenu);

    }

    // Update is called once per frame
    private void Update()
    {
        // Timer
        if (!stopTimer)
        {
            // For 125.5 s: mins is 125/60 = 2 ("02"), segs is 125.5 % 60 truncated to 5 ("05"),
            // and hundredths is 12550 % 100 = 50 ("50"), so the timer shows 02:05:50.
            timerControl = Time.time - startTime;
            mins = ((int)timerControl / 60).ToString("00");
            segs = ((int)(timerControl % 60)).ToString("00");
            milis = ((int)(timerControl * 100) % 100).ToString("00");
            timerText.text = string.Format("{00}:{01}:{02}", mins, segs, milis );

            // Updating stars
            if ((timerControl >= twoStarSec) && (timerControl < oneStarSec))
            {
                star3.GetComponent<Image>().sprite = starOff;
                obtainedStars = 2;
            }
            else if (timerControl >= oneStarSec)
            {
                star2.GetComponent<Image>().sprite = starOff;
                obtainedStars = 1;
            }
        }

        // Return to Select Level Scene
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            if (Input.GetKey("escape") && !scapePressed)
            {
                backToSelectLevelMenu();
                scapePressed = true;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && !scapePressed)
        {
            backToSelectLevelMenu();
            scapePressed = true;
        }
    }

    private void FixedUpdate()
    {
        // Jump input is read here on the physics step. Any touch or the space key counts.
        if (Input.touchCount > 0 || Input.GetKey("space"))
        {
            // isOnGround is cleared at once, so holding the input gives one jump per landing. The
            // next Ground contact re-arms it.
            if (isOnGround)
            {
                if (jumpCanvasVisible)
                {
                    jumpCanvas.gameObject.SetActive(false);
                    jumpCanvasVisible = false;
                }
                isOnGround = false;
                if (jumpSound)
                {
                    playJumpMusic();
                }
                jump = true;

            }
        }

        // Physics. PC version
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            float moveHorizontal = Input.GetAxis("Horizontal");
            float moveVertical = Input.GetAxis("Vertical");

            if (jump)
            {
                // Jump step: with jumpPotencialOnPC 20 and speedOnPC 10, this adds 200 upward plus
                // ten times the axis input as a continuous force.
                movement = new Vector3(moveHorizontal, jumpPotencialOnPC, moveVertical);
                rb.AddForce(movement * speedOnPC);
                jump = false;

            }
            else
            {
                movement = new Vector3(moveHorizontal, 0.0f, moveVertical);
                rb.AddForce(movement * speedOnPC);
            }
        }
        else
        {
            if (jump)
            {
                // Tilt steers: acceleration x pushes along world X and acceleration y along world
                // Z, so tipping the device forward or back rolls the ball along Z.
                movement = new Vector3(Input.acceleration.x, jumpPotencialOnMobile, Input.acceleration.y);
                rb.AddForce(movement * speedOnMobile);
                jump = false;
            }
            else
            {
                movement = new Vector3(Input.acceleration.x, 0.0f, Input.acceleration.y);
                rb.AddForce(movement * speedOnMobile);
            }
        }

        // Fall control
        if (getYPosition() <= 0 && !win && !lose)
        {
            lose = true;
            playLoseLevelMusic();
            winText.text = "YOU LOSE!!";
            StartCoroutine(backToSelectLevelMenuAfterTime(2));
        }

        // Wind control
        if (inWindZone)
        {
            rb.AddForce(windZone.GetComponent<Wind>().direction *
                windZone.GetComponent<Wind>().strength);
        }
    }

    /// <summary>
    /// Only colliders tagged Ground re-arm jumping. Touching other geometry does not.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Ground"))
        {
            isOnGround = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if(collision.gameObject.CompareTag("Ground"))
        {
            isOnGround = false;
        }
    }

    /// <summary>
    /// Collected pickups are deactivated so they cannot fire this trigger again, and then the count
    /// and the win check update.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PickUp"))
        {
            if (gamePrefScript.getPickupSound())
            {
                playPickupObjectMusic();
            }
            other.gameObject.SetActive(false);
            count = count + 1;
            SetScoreText();
        }
        else if (other.gameObject.CompareTag("PickUpTeletransporter"))
        {
            rb.isKinematic = true;

            rb.position = new Vector3(teletransporterPositionScript.xPosition,
                teletransporterPositionScript.yPosition, teletransporterPositionScript.zPosition);

            rb.isKinematic = false;
        }
        else if (other.gameObject.CompareTag("Wind"))
        {
            windZone = other.gameObject;
            inWindZone = true;
        }
        else if (other.gameObject.CompareTag("Fire") && !win && !lose)
        {
            lose = true;
            playLoseLevelMusic();
            winText.text = "YOU LOSE!!";
            StartCoroutine(backToSelectLevelMenuAfterTime(2));
        }

    }

    private void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject.CompareTag("Wind"))
        {
            inWindZone = false;
        }
    }

    /// <summary>
    /// With pickUpElements 5 and count 3, this shows "Items Left: 2". Reaching 5 takes the win path
    /// unless the level was already lost.
    /// </summary>
    private void SetScoreText()
    {
        scoreText.text = "Items Left: " + (pickUpElements - count).ToString();
        if (count >= pickUpElements && !lose)
        {
            stopTimer = true;
            playWinLevelMusic();
            winText.text = "LEVEL COMPLETED!!!";
            win = true;

            // Updating stars
            if (gamePrefScript.getLevel() < nextLevel)
            {
                gamePrefScript.setLevel(nextLevel);
            }
            // Keys are "<level>_<n>", so level 3 won with 2 stars saves "3_1" and "3_2". Star 1 is
            // saved on every win.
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

            if (BackendConfig.instance.showShareDialog)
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
        return gameObject.transform.position.y;
    }

    private IEnumerator backToSelectLevelMenuAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        backToSelectLevelMenu();
    }

    private void backToSelectLevelMenu()
    {
        // Load Select level Scene
        loadSceneOnClick.LoadSceneByIndex(1, true, false);
    }

    /// <summary>
    /// A jump before the delay doesn't stop the prompt from appearing. jumpCanvasVisible stays
    /// false until now, so the first jump after this point hides it.
    /// </summary>
    private IEnumerator showJumpHelpAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        jumpCanvas.gameObject.SetActive(true);
        jumpCanvasVisible = true;
    }

    private IEnumerator showShareDialogAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        showShareDialog();
    }

    /// <summary>
    /// Silences the jump sound, freezes the ball by making it kinematic, fills the dialog with the
    /// level number and the stopped timer text, shows it, and starts the star animation after 0.5
    /// s.
    /// </summary>
    private void showShareDialog()
    {
        jumpSound = false;
        rb.isKinematic = true;
        levelTitle.GetComponent<Text>().text = (nextLevel - 1).ToString();
        timeToShare.GetComponent<Text>().text = timerText.text;
        shareAppDialogCanvas.SetActive(true);
        Invoke("activateStar1AfterTime", 0.5f);
    }

    /// <summary>
    /// Stars light 0.5 s apart: star 2 only when obtainedStars is above 1, and star 3 only for 3.
    /// Invoke looks these methods up by name, so renaming them breaks the chain.
    /// </summary>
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

    private void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
    }

    private void shareLevelStats()
    {
        if (!isProcessing)
        {
            StartCoroutine(ShareTextInAnroid());
        }
    }

    /// <summary>
    /// Builds the share text from the level and the timer. On a device, it opens an Android
    /// ACTION_SEND chooser through the JNI bridge. It then waits for focus to return before another
    /// share can start.
    /// </summary>
    public IEnumerator ShareTextInAnroid()
    {
        string shareSubject = "Coinball - Rolling Ball Balance 3D";
        string shareMessage = "Coinball - Rolling Ball Balance 3D\n\nI challenge you to beat my Level " + (nextLevel - 1) + " Stats:\n" +
                "Time Socre: " + timerText.text + "\n\nGet Coinball - Rolling Ball Balance 3D Game here:\n" +
            "https://play.google.com/store/apps/details?id=YOUR_APP_ID";

        isProcessing = true;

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
            // Cleared right before the chooser starts, so the wait below ends only once the app
            // has focus again.
            isFocus = false;
            currentActivity.Call("startActivity", chooser);
        }

        yield return new WaitUntil(() => isFocus);

        isProcessing = false;
    }

    // Sounds
    private void playJumpMusic()
    {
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
