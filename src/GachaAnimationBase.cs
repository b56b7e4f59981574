/*
 * Shared base for gacha animation scenes. Awake takes the result parameter from the scene manager,
 * subclasses step currentIndex through its cards, and finishing loads the result scene with the
 * same parameter.
 */
using UnityEngine;

public class GachaAnimationBase : AnimationSceneBase
{
    protected GachaResultLoadParameter param;

    protected int currentIndex = 0;

    protected NetworkModel.GetCard currentCard
    {
        get
        {
            return param.GetCards[currentIndex];
        }
    }

    protected bool isLast
    {
        get
        {
            return currentIndex == param.GetCards.Length - 1;
        }
    }

    void Awake()
    {
        param = (GachaResultLoadParameter)Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter;
    }

    protected override void onFinish()
    {
        Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.GachaResult, param);
    }
}
