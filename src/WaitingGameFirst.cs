/*
 * Caps the frame rate, sets DOTween's tween capacity, then after 0.25 s loads the "Menu" scene and
 * forces a garbage collection.
 */
using DG.Tweening;
using ZenveZa;
using UnityEngine;

public class WaitingGameFirst : MonoBehaviour
{
    public bl_SceneLoader loadScene;
    public int targetFPS = 30;
    void Start()
    {
        Application.targetFrameRate = targetFPS;
        DOTween.Init().SetCapacity(200, 40);
        this.Delay(0.25f, delegate
        {
            loadScene.LoadLevel("Menu");
            System.GC.Collect();
        });
    }
}
