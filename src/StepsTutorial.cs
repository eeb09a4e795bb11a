/*
 * Gives each tutorial step a public entry point that takes a bool. Each one finds the object named
 * Player, gets its PlayerControllerTutorial and forwards the value to the matching setTutorialStep
 * method. The lookup repeats on every call, so Player must exist and carry that component whenever
 * a step changes.
 */
using UnityEngine;

public class StepsTutorial : MonoBehaviour
{
    public void setStepTutorial1(bool value)
    { 
        GameObject playerObject = GameObject.Find("Player");
        PlayerControllerTutorial playerScript = playerObject.GetComponent<PlayerControllerTutorial>();
        playerScript.setTutorialStep1(value);
    }

    public void setStepTutorial2(bool value)
    {
        GameObject playerObject = GameObject.Find("Player");
        PlayerControllerTutorial playerScript = playerObject.GetComponent<PlayerControllerTutorial>();
        playerScript.setTutorialStep2(value);

    }

    public void setStepTutorial3(bool value)
    {
        GameObject playerObject = GameObject.Find("Player");
        PlayerControllerTutorial playerScript = playerObject.GetComponent<PlayerControllerTutorial>();
        playerScript.setTutorialStep3(value);


    }

    public void setStepTutorial4(bool value)
    {
        GameObject playerObject = GameObject.Find("Player");
        PlayerControllerTutorial playerScript = playerObject.GetComponent<PlayerControllerTutorial>();
        playerScript.setTutorialStep4(value);

    }

    /// <summary>
    /// Step 5 releases the ball only after 0.5 s and also enables the jump sound, unlike the other
    /// steps.
    /// </summary>
    public void setStepTutorial5(bool value)
    {
        GameObject playerObject = GameObject.Find("Player");
        PlayerControllerTutorial playerScript = playerObject.GetComponent<PlayerControllerTutorial>();
        playerScript.setTutorialStep5(value);

    }

    public void setStepTutorial6(bool value)
    {
        GameObject playerObject = GameObject.Find("Player");
        PlayerControllerTutorial playerScript = playerObject.GetComponent<PlayerControllerTutorial>();
        playerScript.setTutorialStep6(value);

    }
}
