/*
 * Base for animation scenes: it reports isAnimationScene as true, and its didFinish flag makes
 * finish() call the subclass's onFinish() once and ignore any later call.
 */
using Donuts;
using Donuts.Common;
using Donuts.Datas;
using Donuts.Master;
using Donuts.View;
using Donuts.Network;
using Donuts.Scene;

public abstract class AnimationSceneBase : SceneBase
{
    private bool didFinish = false;

    protected override bool isAnimationScene
    {
        get { return true; }
    }

    protected abstract void onFinish();

    protected void finish()
    {
        if (didFinish == false)
        {
            didFinish = true;
            onFinish();
        }
    }
}
