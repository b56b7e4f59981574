/*
 * Entry point of the tutorial scene. Start has selectTypeManager queue its loading on initTask,
 * then queues a step that releases input and branches on the tutorial Kind. PrologueADV plays a
 * scenario and then name entry, whose completion hides it and moves on to type selection.
 * SelectTypeADV goes straight to type selection. SelectType plays a scenario and then loads the
 * map. Because the branch is queued after the sprite loads, the type windows are wired before any
 * of them are shown.
 */
using Donuts.Common;
using UnityEngine;

public class TutorialSceneManager : SceneBase
{
    [SerializeField]
    InputNameManager inputNameManager = null;

    [SerializeField]
    SelectTypeManager selectTypeManager = null;

    protected override bool isAnimationScene { get { return true; } }

    protected override BgmID bgm { get { return BgmID.None; } }

    protected override Background background { get { return Background.None; } }

    void Start()
    {
        selectTypeManager.Initialize(initTask);
        initTask.Enqueue(() =>
        {
            InputBlocker.Instance.Release();

            switch (SingletonBase<TutorialManager>.Instance.Kind)
            {
                case TutorialKind.PrologueADV:
                    resisterName();
                    break;
                case TutorialKind.SelectTypeADV:
                    resisterType();
                    break;
                case TutorialKind.SelectType:
                    completeResisterType();
                    break;
            }

            initTask.Next();
        });

        startTask(null);
    }

    void resisterName()
    {
        // Passes false for enableAfterBGM; InputNameManager.Show starts its own BGM instead.
        SingletonBase<TutorialManager>.Instance.PlayADV(() =>
        {
            inputNameManager.OnCompleteResisterName = completeResisterName;
            inputNameManager.Show();
        }, false);
    }

    void completeResisterName()
    {
        inputNameManager.Hide();
        resisterType();
    }

    void resisterType()
    {
        SingletonBase<TutorialManager>.Instance.PlayADV(() =>
        {
            selectTypeManager.Show();
        });
    }

    void completeResisterType()
    {
        SingletonBase<TutorialManager>.Instance.PlayADV(() => SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Map, new MapLoadParameter(MapType.Normal)));
    }
}
