/*
 * Drives the player ball in a level. Update turns touch or space into a jump request, and
 * FixedUpdate spends that request as one upward force along with keyboard or tilt movement.
 * Collecting 13 pickups wins the level and stores nextLevel in GamePreferences. Falling to y 0 or
 * below loses it. Either outcome returns to scene 1 after two seconds. Sound effects go through
 * the object named SoundEffectsAudioSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public class PlayerController2 : MonoBehaviour
{
    public float speedOnPC;
    public float speedOnMobile;
    private Rigidbody rb;
    private int count;

    public Text scoreText;
    public Text winText;
    public Text debugText;

    private bool jump = false;
    /// <summary>
    /// Once win or lose is set, the lose check cannot fire, so falling after a win does not also
    /// report a loss.
    /// </summary>
    private bool win = false;
    private bool lose = false;

    /// <summary>
    /// When true, a jump can start at any height; otherwise only at yPossitionToJump.
    /// </summary>
    public bool flyMode;
    public int jumpPotencialOnPC;
    public int jumpPotencialOnMobile;

    public float yPossitionToJump;

    /// <summary>
    /// Written to preferences on a win, but only if the stored level is lower.
    /// </summary>
    int nextLevel = 3;

    private Vector3 movement;

    private GamePreferences gamePrefScript;

    // Use this for initialization
    void Start()
    {
        // Keeps the screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        rb = GetComponent<Rigidbody>();
        count = 0;
        SetScoreText();
        winText.text = string.Empty;
        debugText.text = "Debug: ";
        win = false;
        lose = false;
        jump = false;

        // Adds a new GamePreferences component to this object on every Start, and the sound and
        // level calls go through it.
        gamePrefScript = gameObject.AddComponent<GamePreferences>();
    }

    void Update()
    {
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            if (Input.GetKey("escape"))
            {
                backToSelectLevelMenu();
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                backToSelectLevelMenu();
            }
        }

        // Holding a touch or space keeps requesting a jump, but the flag is set only while no jump
        // is pending, and FixedUpdate clears it after applying the force.
        if (Input.touchCount > 0 || Input.GetKey("space"))
        {
            if (jump == false)
            {
                if (flyMode == true)
                {
                    jump = true;
                }
                else
                {
                    // The height must be within 0.001 of the ground height, so with
                    // yPossitionToJump 0.5 a jump starts only between 0.499 and 0.501.
                    if (getYPosition() >= yPossitionToJump - 0.001 && getYPosition() <= yPossitionToJump + 0.001)
                    {
                        if (gamePrefScript.getJumpSound())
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
            //Running on PC controls
            float moveHorizontal = Input.GetAxis("Horizontal");
            float moveVertical = Input.GetAxis("Vertical");

            if (jump == true)
            {
                // The jump strength is the y part of the vector, so it is scaled by the speed. For
                // example, jumpPotencialOnPC 20 with speedOnPC 10 adds 200 upward for a single
                // step.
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
            //Running on Mobile Controlss
            if (jump == true)
            {
                //Jump
                movement = new Vector3(Input.acceleration.x, jumpPotencialOnMobile, Input.acceleration.y);
                // Device tilt is mapped so that the acceleration's x drives x and its y drives z.
                rb.AddForce(movement * speedOnMobile);
                jump = false;
            }
            else
            {
                //Normal movement
                movement = new Vector3(Input.acceleration.x, 0.0f, Input.acceleration.y);
                rb.AddForce(movement * speedOnMobile);
            }
        }

        // This only clears a pending jump when the height equals 0.5 exactly.
        if (flyMode == false && getYPosition() == 0.5)
        {
            jump = false;
        }

        //YOU LOSE!
        if (getYPosition() <= 0 && win == false && lose == false)
        {
            // lose is set first so this branch runs only once while the ball keeps falling.
            lose = true;
            playLoseLevelMusic();
            winText.text = "YOU LOSE!!";
            StartCoroutine(backToSelectLevelMenuAfterTime(2f));
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PickUp"))
        {
            if (gamePrefScript.getPickupSound())
            {
                playPickupObjectMusic();
            }
            // The pickup is deactivated so its trigger cannot count again.
            other.gameObject.SetActive(false);
            count = count + 1;
            SetScoreText();
        }
    }

    void SetScoreText()
    {
        // 13 is the number of pickups in the level. For example, count 10 shows "Items Left: 3",
        // and count 13 wins.
        scoreText.text = "Items Left: " + (13 - count);
        if (count >= 13)
        {
            playWinLevelMusic();
            winText.text = "LEVEL COMPLETED!!!";
            win = true;
            // The stored level is only raised, never lowered, so replaying an earlier level keeps
            // later progress.
            if (gamePrefScript.getLevel() < nextLevel)
            {
                gamePrefScript.setLevel(nextLevel);
            }
            StartCoroutine(backToSelectLevelMenuAfterTime(2f));
        }
    }

    float getYPosition()
    {
        return gameObject.transform.position.y;
    }

    IEnumerator backToSelectLevelMenuAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        backToSelectLevelMenu();
    }

    void backToSelectLevelMenu()
    {
        // Scene 1 in the build order is the level select menu.
        SceneManager.LoadScene(1);
    }


    void playJumpMusic()
    {
        // Looks up the audio object by name on every call, so an object with that name must exist
        // in the scene.
        GameObject.Find("SoundEffectsAudioSource").GetComponent<SoundEffects>().PlayJumpMusic();
    }

    void playPickupObjectMusic()
    {
        GameObject.Find("SoundEffectsAudioSource").GetComponent<SoundEffects>().PlayPickupObjectMusic();
    }

    void playWinLevelMusic()
    {
        GameObject.Find("SoundEffectsAudioSource").GetComponent<SoundEffects>().PlayWinLeveltMusic();
    }

    void playLoseLevelMusic()
    {
        GameObject.Find("SoundEffectsAudioSource").GetComponent<SoundEffects>().PlayLoseLevelMusic();
    }
}
