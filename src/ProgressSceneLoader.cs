using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene in the background while its loading view shows the progress.
/// </summary>
public class ProgressSceneLoader : MonoBehaviour
{
    public GameObject loadingView;
    public Text progressText;

    public void LoadScene(int sceneIndex)
    {
        StartCoroutine(LoadAsynchronously(sceneIndex));
    }

    IEnumerator LoadAsynchronously(int sceneIndex)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneIndex);
        loadingView.SetActive(true);
        while (!operation.isDone)
        {
            progressText.text = (int)(operation.progress * 100) + "%";
            yield return null;
        }
    }
}
