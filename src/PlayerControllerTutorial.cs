/*
 * Runs the guided first level. The ball starts frozen, and each tutorial step, switched on through
 * the setTutorialStep methods, limits input to one direction or, in step 5, to jumping only.
 * Picking up an item during a step freezes the ball, clears that step and opens the next numbered
 * dialog after half a second; the next step's setter then releases the ball. Jumping is possible
 * only in steps 5 and 6. Collecting every pickup unlocks level 2 and returns to the level menu,
 * while falling to height 0 or below loses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class PlayerControllerTutorial : MonoBehaviour
{
    public float speedOnPC;
    public float speedOnMobile;

    

    private Rigidbody rb;
    private int count;

    public Text scoreText;
    public Text wintText;
    public Text debugText;

    private bool jump;

    private bool win;
    private bool lose;

    /// <summary>
    /// When set, jumping needs no height check, and FixedUpdate skips its reset of a pending jump.
    /// </summary>
    public bool flyMode;

    public int jumpPotencialOnPC;
    public int jumpPotencialOnMobile;

    /// <summary>
    /// Height at which a jump is allowed outside fly mode, with a tolerance of 0.001 either way.
    /// </summary>
    public float yPossitionToJump;

    private Vector3 movement;

    private GamePreferences gamePrefScript;
    private LoadSceneOnClick loadSceneOnClick;

    /// <summary>
    /// Step flags. The movement and pickup code test them in order from 1 to 5, so the lowest flag
    /// that is set wins if several are on; step 6 adds no movement limit.
    /// </summary>
    bool tutorialStep1;
    bool tutorialStep2;
    bool tutorialStep3;
    bool tutorialStep4;
    bool tutorialStep5;
    bool tutorialStep6;

    /// <summary>
    /// Gate for the jump sound, opened only after step 5 has released the ball.
    /// </summary>
    bool jumpSound;

    public int pickupElements;

    private float moveHorizontalPc;
    private float moveVerticalPc;

    private float moveHorizontalMobile;
    private float moveVerticalMobile;

    void Start()
    {
        //No suspender la pantalla
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        rb = GetComponent<Rigidbody>();
        // The ball stays frozen until a tutorial step setter clears isKinematic.
        rb.isKinematic = true;
        count = 0;

        wintText.text = string.Empty;
        debugText.text = "Debug: ";

        win = false;
        lose = false;
        jump = false;

        gamePrefScript = gameObject.AddComponent<GamePreferences>();
        loadSceneOnClick = gameObject.AddComponent<LoadSceneOnClick>();
        SetScoreText();

        Analytics.CustomEvent("Level1");
    }

    bool scapePressed;

    void Update()
    {
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            if (Input.GetKey("escape") && !scapePressed)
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
        // Jump input is ignored until step 5 or step 6 is active.
        if (tutorialStep5 || tutorialStep6)
        { 
        
            if (Input.touchCount > 0 || Input.GetKey("space"))
            {
                // Input is skipped while a jump is still pending, so each request applies one jump
                // force.
                if (!jump)
                {
                    // Outside fly mode the height must lie within 0.001 of yPossitionToJump; with
                    // 0.5 that is 0.499 to 0.501.
                    if (flyMode)
                    {
                        jump = true;
                    }
                    else if (getYPosition() >= (yPossitionToJump - 0.001) && getYPosition()<=(yPossitionToJump + 0.001))
                    {
                        // The sound needs both the saved preference and jumpSound.
                        if (gamePrefScript.getJumpSound() && jumpSound)
                        {
                            playJumpMusic();
                        }

                        jump = true;
                    }
                }
            }
        }
    }


    void FixedUpdate()
    {

        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            moveHorizontalPc = Input.GetAxis("Horizontal");
            moveVerticalPc = Input.GetAxis("Vertical");

            // Step 1 allows only positive horizontal input, step 2 only negative horizontal, step
            // 3 only negative vertical, step 4 only positive vertical, and step 5 none. For
            // example, step 3 turns input (0.4, 0.7) into (0, 0).
            if (tutorialStep1)
            {
                moveVerticalPc = 0;
                if (moveHorizontalPc < 0)
                {
                    moveHorizontalPc = 0;
                }  
            }
            else if (tutorialStep2)
            {
                moveVerticalPc = 0;
                if (moveHorizontalPc > 0)
                {
                    moveHorizontalPc = 0;
                }
            }
            else if (tutorialStep3)
            {
                moveHorizontalPc = 0;
                if (moveVerticalPc > 0)
                {
                    moveVerticalPc = 0;
                }
            }
            else if (tutorialStep4)
            {
                moveHorizontalPc = 0;
                if (moveVerticalPc < 0)
                {
                    moveVerticalPc = 0;
                }
            }
            else if (tutorialStep5 )
            {
                moveHorizontalPc = 0;
                moveVerticalPc = 0;
                
            }

            // In the jump force the vertical part is the jump potential, so speedOnPC 10 and
            // potential 20 add 200 upward.
            if(jump)
            {
                // Add a force on the x and y values, multiplicate it for a speed, and apply it to the player
                movement = new Vector3(moveHorizontalPc, jumpPotencialOnPC, moveVerticalPc);
                rb.AddForce(movement * speedOnPC);

                jump = false;
            }
            else
            {
                // Add a force on the x and y values, multiplicate it for a speed, and apply it to the player
                movement = new Vector3(moveHorizontalPc, 0, moveVerticalPc);
                rb.AddForce(movement * speedOnPC);
            }
        }
        else// Any other device uses the accelerometer
        {
            moveHorizontalMobile = Input.acceleration.x;
            moveVerticalMobile = Input.acceleration.y;

            // The same step limits as the desktop branch, applied to accelerometer values.
            if (tutorialStep1)
            {
                moveVerticalMobile = 0;
                if (moveHorizontalMobile < 0)
                {
                    moveHorizontalMobile = 0;
                }
            }
            else if (tutorialStep2)
            {
                moveVerticalMobile = 0;
                if (moveHorizontalMobile > 0)
                {
                    moveHorizontalMobile = 0;
                }
            }
            else if (tutorialStep3)
            {
                moveHorizontalMobile = 0;
                if (moveVerticalMobile > 0)
                {
                    moveVerticalMobile = 0;
                }
            }
            else if (tutorialStep4)
            {
                moveHorizontalMobile = 0;
                if (moveVerticalMobile < 0)
                {
                    moveVerticalMobile = 0;
                }
            }
            else if (tutorialStep5)
            {
                moveHorizontalMobile = 0;
                moveVerticalMobile = 0;

            }

            if (jump)
            {
                // Add a force on the x and y values, multiplicate it for a speed, and apply it to the player
                movement = new Vector3(moveHorizontalMobile, jumpPotencialOnMobile, moveVerticalMobile);
                rb.AddForce(movement * speedOnMobile);

                jump = false;
            }
            else
            {
                // Add a force on the x and y values, multiplicate it for a speed, and apply it to the player
                movement = new Vector3(moveHorizontalMobile, 0, moveVerticalMobile);
                rb.AddForce(movement * speedOnMobile);
            }
        }

        // If the game has nog flyMode active
        if (!flyMode && getYPosition()==0.5f)
        {
            // Outside fly mode, a pending jump is dropped when the height is exactly 0.5.
            jump = false;
        }

        if (getYPosition() <= 0 && !win && !lose)
        {
            // A height of 0 or below loses once; the flags keep this from repeating or from
            // following a win.
            lose = true;
            playLoseLevelMusic();
            wintText.text = "YOU LOSE!!";
            StartCoroutine(ExecuteAfterTime(2));
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PickUp"))
        {
            // The first pickup in each step freezes the ball, ends the step and schedules dialog
            // N+1; for example, a pickup in step 2 opens dialog 3 after 0.5 s. Pickups in step 6
            // only count toward the total.
            if (tutorialStep1)
            {
                rb.isKinematic = true;
                StartCoroutine(ShowTutorialDialogfterTime(0.5f, 2));
                tutorialStep1 = false;
            }
            else if (tutorialStep2)
            {
                rb.isKinematic = true;
                StartCoroutine(ShowTutorialDialogfterTime(0.5f, 3));
                tutorialStep2 = false;
            }
            else if (tutorialStep3)
            {
                rb.isKinematic = true;
                StartCoroutine(ShowTutorialDialogfterTime(0.5f, 4));
                tutorialStep3 = false;
            }
            else if (tutorialStep4)
            {
                rb.isKinematic = true;
                StartCoroutine(ShowTutorialDialogfterTime(0.5f, 5));
                tutorialStep4 = false;
            }
            else if (tutorialStep5)
            {
                rb.isKinematic = true;
                StartCoroutine(ShowTutorialDialogfterTime(0.5f, 6));
                tutorialStep5 = false;
            }

            if (gamePrefScript.getPickupSound())
            {
                playPickupObjectMusic();
            }
            // Every pickup, in any step, is hidden and counted.
            other.gameObject.SetActive(false);
            count = count + 1;
            SetScoreText();
        }
    }

    void SetScoreText()
    {
        scoreText.text = "Items Left: " + (pickupElements - count);
        // Completion unlocks level 2 if the stored level is lower, then returns to the menu after
        // 2 s.
        if (count >= pickupElements)
        {
            playWinLevelMusic();
            wintText.text = "LEVEL COMPLETED!!!";
            win = true;

            // Save the next level unlocked
            if (gamePrefScript.getLevel() < 2)
            {
                gamePrefScript.setLevel(2);
            }

            StartCoroutine(ExecuteAfterTime(2));
        }
    }

    private float getYPosition()
    {
        return this.gameObject.transform.position.y;
    }

    IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        backToSelectLevelMenu();
    }

    private void backToSelectLevelMenu()
    {
        // Requests the level menu, scene index 1, with the same arguments the level controller
        // uses.
        loadSceneOnClick.LoadSceneByIndex(1, true, false);
    }

    //----SOUND EFFECTS ----
    private void playJumpMusic()
    {
        // Each sound helper searches the scene for the SoundEffects object on every call.
        GameObject soundEffectsAudioSource = GameObject.Find("SoundEffectsAudioSource");
        SoundEffects soundEffectsScript = soundEffectsAudioSource.GetComponent<SoundEffects>();
        soundEffectsScript.PlayJumpMusic();
    }

    private void playPickupObjectMusic()
    {
        GameObject soundEffectsAudioSource = GameObject.Find("SoundEffectsAudioSource");
        SoundEffects soundEffectsScript = soundEffectsAudioSource.GetComponent<SoundEffects>();
        soundEffectsScript.PlayPickupObjectMusic();
    }

    private void playWinLevelMusic()
    {
        GameObject soundEffectsAudioSource = GameObject.Find("SoundEffectsAudioSource");
        SoundEffects soundEffectsScript = soundEffectsAudioSource.GetComponent<SoundEffects>();
        soundEffectsScript.PlayWinLeveltMusic();
    }

    private void playLoseLevelMusic()
    {
        GameObject soundEffectsAudioSource = GameObject.Find("SoundEffectsAudioSource");
        SoundEffects soundEffectsScript = soundEffectsAudioSource.GetComponent<SoundEffects>();
        soundEffectsScript.PlayLoseLevelMusic();
    }

    /// <summary>
    /// Steps 1 to 4 and step 6 release the ball at once; setTutorialStep5 waits 0.5 s instead.
    /// </summary>
    public void setTutorialStep1(bool b)
    {
        this.tutorialStep1 = b;
        rb.isKinematic = false;
    }

    public void setTutorialStep2(bool b)
    {
        this.tutorialStep2 = b;
        rb.isKinematic = false;
    }

    public void setTutorialStep3(bool b)
    {
        this.tutorialStep3 = b;
        rb.isKinematic = false;
    }

    public void setTutorialStep4(bool b)
    {
        this.tutorialStep4 = b;
        rb.isKinematic = false;
    }

    public void setTutorialStep5(bool b)
    {
        this.tutorialStep5 = b;
        StartCoroutine(allowsPlayerMovementAfterTime(0.5f));
    }

    public void setTutorialStep6(bool b)
    {
        this.tutorialStep6 = b;
        rb.isKinematic = false;
    }

    IEnumerator ShowTutorialDialogfterTime(float time, int dialogToShow)
    {
        yield return new WaitForSeconds(time);
        showTutorialDialog(dialogToShow);
    }

    void showTutorialDialog(int n)
    {
        // Dialogs are found by path under the object named Canvas, so dialog n must be named
        // DialogTutorial{n}Canvas under ModalCanvas/ModalPanel. The modal canvas is shown before
        // the dialog.
        GameObject modalCanvas = GameObject.Find("Canvas").transform.Find("ModalCanvas").gameObject;
        modalCanvas.SetActive(true);
        GameObject dialogCanvas = GameObject.Find("Canvas").transform.Find("ModalCanvas/ModalPanel/DialogTutorial" + n + "Canvas").gameObject;
        dialogCanvas.SetActive(true);
    }

    IEnumerator allowsPlayerMovementAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        // Releases the ball and enables the jump sound together.
        rb.isKinematic = false;
        jumpSound = true;
    }
}
