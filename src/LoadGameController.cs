/*
 * Loading-scene script that waits half a second, then starts loading the scene "Level00" in the
 * background with activation held off, and turns activation back on after a single yield.
 */
using UnityEngine;
using System.Collections;

public class LoadGameController : MonoBehaviour
{
    private AsyncOperation async;

    void Start()
    {
        StartCoroutine(WaitASecond(0.5f));
    }

    IEnumerator WaitASecond(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        StartCoroutine(LoadLevel());
    }

    IEnumerator LoadLevel()
    {
        async = Application.LoadLevelAsync("Level00");
        async.allowSceneActivation = false;
        yield return async.isDone;
        async.allowSceneActivation = true;
    }
}
