/*
 * Shows a title badge: Activate hides the renderer, loads the text and icon textures for the
 * title, then replays the animation after both loads through TaskQueue.
 */
using Donuts.Common;
using UnityEngine;

public class TitleDisplayManager : SingletonMonoBehaviour<TitleDisplayManager>
{
    enum TitleSsSpriteIndex
    {
        Text = 1,
        Icon = 7,
        Circle = 12,
    }

    [SerializeField] private GameObject titleSsa;

    public bool IsReady { get; private set; }

    /// <summary>
    /// Set in Start; Activate needs IsReady true first.
    /// </summary>
    SsSprite titleSpr;
    MeshRenderer titleRend;

    void Start()
    {
        titleSpr = titleSsa.GetComponent<SsSprite>();
        titleRend = titleSsa.GetComponent<MeshRenderer>();
        IsReady = true;
    }

    public void Activate(Title titleId, int subId, bool hasCircle = true)
    {
        // 表示前に一旦SsSpriteのenabledをオフにしペーストアップし、ペーストアップのタイミングでSsSpriteを表示
        titleRend.enabled = false;

        titleSsa.SetActive(true);
        titleSpr.GetPart((int)TitleSsSpriteIndex.Circle).ForceShow(hasCircle);

        TaskQueue taskQueue = new TaskQueue();

        // 受け取ったタイトルのIDに応じた画像に差し替え
        taskQueue.EnqueueLoadTexture(string.Format("text_title_{0}{1}.png", (int)titleId, subId != 0 ? "_" + subId : string.Empty),
                                     tex => titleSpr.SetTextureAtIndex((int)TitleSsSpriteIndex.Text, tex));

        // 受け取ったタイトルのIDに応じた画像に差し替え
        taskQueue.EnqueueLoadTexture(string.Format("icon_title_{0}.png", (int)titleId),
                                     tex => titleSpr.SetTextureAtIndex((int)TitleSsSpriteIndex.Icon, tex));

        // Enqueued after both texture loads, so the replay follows them.
        taskQueue.Enqueue(() => GameUtility.Replay(titleSpr));

        taskQueue.Start();
    }

    public void Deactivate()
    {
        titleSsa.SetActive(false);
    }
}
