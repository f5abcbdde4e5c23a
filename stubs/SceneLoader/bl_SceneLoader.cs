// Stand-in for bl_SceneLoader (loading-screen scene loader): LoadLevel loads the scene through SceneManager.
using UnityEngine;
using UnityEngine.SceneManagement;

public class bl_SceneLoader : MonoBehaviour {
    public void LoadLevel (string level) { SceneManager.LoadSceneAsync(level); }
}
