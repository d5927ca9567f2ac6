/*
 * Shows a banner ad on start. Once GoGame is called, it pulses a loading label and loads a scene
 * by build index after a three-second wait. The loadScene flag both turns on the pulse and stops
 * repeated calls from starting a second load.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    bool loadScene = false;

    [SerializeField]
    int scene;
    [SerializeField]
    Text loadingText;

    // Start is called before the first frame update
    void Start()
    {
        ReklamScript.BannerGoster();
        loadingText.text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        // PingPong moves the alpha from 0 to 1 and back every two seconds of game time.
        if (loadScene == true)
            loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong(Time.time, 1));
    }

    IEnumerator LoadNewScene()
    {
        yield return new WaitForSeconds(3);

        AsyncOperation async = Application.LoadLevelAsync(scene);
        while (!async.isDone)
        {
            yield return null;
        }
    }
    public void GoGame()
    {
      

        ReklamScript.BannerGoster();
        if (loadScene == false)
        {
            loadScene = true;
            loadingText.text = "Loading";

            StartCoroutine(LoadNewScene());
        }
    }
}
