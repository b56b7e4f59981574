/*
 * Runs the friend scene's tabs. Start queues list creation for the friend, search and comment
 * managers, builds one menu entry per Type value and opens the tab named by the load parameter. It
 * then holds the init queue until a tab's content connection succeeds. Activating a tab connects
 * its content manager first; on success it activates the tab, stores the tab and sub-parameter as
 * the back parameter, and sets the flag that the wait depends on.
 */
using Donuts.Common;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendTopManager : TabListSceneBase
{
    public enum Type
    {
        Friend = 0,

        Search,

        Comment,
    }

    [SerializeField]
    private FriendListManager friendListManager;

    [SerializeField]
    private FriendListManager searchListManager;

    [SerializeField]
    private CommentListManager commentListManager;

    protected override Title firstViewId
    {
        get { return Title.FriendTop; }
    }

    private bool didFinishConnection;

    private void Start()
    {
        FriendTopLoadParameter param = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as FriendTopLoadParameter;

        // Each step passes initTask.Next as its completion callback, so the queue advances only
        // once that list is made.
        initTask.Enqueue(() => friendListManager.MakeList(initTask.Next));
        initTask.Enqueue(() => searchListManager.MakeList(initTask.Next));
        initTask.Enqueue(() => commentListManager.MakeList(initTask.Next));

        // One empty menu data per enum value, so three entries.
        var list = GameUtility.GetEnumValues<Type>().Select(type => new FriendMenuData()).ToArray();
        initialize(list, (int)param.Type);

        initTask.Enqueue(() => StartCoroutine(start()));

        startTask();
    }

    IEnumerator start()
    {
        // The loop body runs once: it waits for the flag, advances the queue and exits.
        for (; ; )
        {
            yield return new WaitUntil(() => didFinishConnection);
            initTask.Next();
            break;
        }
    }

    public override void Activate(TabListMenuNode node)
    {
        var contentManager = (node as FriendMenuNode).ContentManager;
        contentManager.Connect(() =>
            {
                base.Activate(node);

                FriendTopLoadParameter ftp = new FriendTopLoadParameter((Type)node.Index, contentManager.SubParam);
                SingletonMonoBehaviour<SceneManager>.Instance.ChangeBackParameter(ftp);

                didFinishConnection = true;
            }
        , onActivateError);
    }

    /// <summary>
    /// Errors after loading has finished are ignored; only a failure during load is reported as a
    /// load error.
    /// </summary>
    void onActivateError()
    {
        if (!DidFinishLoad)
        {
            onLoadError();
        }
    }
}

public class FriendTopLoadParameter : ISceneLoadParameter
{
    public FriendTopManager.Type Type { get; private set; }

    public ISceneLoadParameter SubParam { get; private set; }

    public FriendTopLoadParameter(FriendTopManager.Type type, ISceneLoadParameter subParam = null)
    {
        this.Type = type;
        this.SubParam = subParam;
    }
}
