/*
 * Frees memory and unused assets, then loads the loading scene asynchronously.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
public class PreloadScene : MonoBehaviour
{ 
    string nextScene = "LoadingScene";
    void Start () {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        SceneManager.LoadSceneAsync(nextScene);
    }
}
