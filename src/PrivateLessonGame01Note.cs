/*
 * A note bar that asks the manager each frame to place it by time. Until it passes the end X it
 * runs a small state machine. While Live, it fails once GameTime passes the hit window; inside the
 * window it moves to ToSuccess when the player's vertical span overlaps the bar. ToSuccess turns
 * into Success when the bar's x reaches the target, which notifies the manager and plays the
 * effect. Once past the end X, the note deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// P-Lesson05:ゲーム
/// 音符
/// </summary>
public class PrivateLessonGame01Note : MonoBehaviour
{
    #region inner
    /// <summary>
    /// 音符の状態
    /// </summary>
    enum Mode
    {
        Live,   //生きている
        ToSuccess,  //成功の向かおうとしている
        Success,    //成功状態
        Fail,   // 失敗してる
    }
    #endregion

    #region Serialized
    /// <summary>
    /// 音符の画像
    /// </summary>
    [SerializeField]
    private Image imgBar;

    /// <summary>
    /// Manager
    /// </summary>
    [SerializeField]
    private PrivateLessonGame01Manager manager;

    /// <summary>
    /// 成功時エフェクト
    /// </summary>
    [SerializeField]
    private ParticleSystem successEffect;
    #endregion

    /// <summary>プレーヤーの立ち位置</summary>
    const float OffsetY = 4;

    /// <summary> バーの横の長さ</summary>
    const float BarWidth = 16;

    /// <summary> プレイヤーの当たり判定の大きさのする半分の長さ</summary>
    const float PlayerHeight = 16;

    /// <summary>
    /// Target x; the note manager sets it to -232, the same as the manager's check X.
    /// </summary>
    float targetPos;
    /// <summary>
    /// Half of the bar height given in the parameters, used in the vertical overlap test.
    /// </summary>
    float heightHalf;
    float wakeTime;
    Mode mode;
    /// <summary>
    /// Tolerance in seconds before and after wakeTime.
    /// </summary>
    float hitTimeLength;

    void Update()
    {
        //終わりの位置に到達していなければ
        if (!manager.IsNoteEndPositionX(this.transform, this.wakeTime))
        {
            switch (mode)
            {
                case Mode.Live:
                    this.checkHit();
                    break;

                case Mode.ToSuccess:
                    this.checkSuccess();
                    break;

                case Mode.Success:
                case Mode.Fail:
                    break;
            }
        }
        else
        {
            // Deactivated in any mode once past the end X, so a note still in ToSuccess there
            // never reports a hit.
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void StartInit(PrivateLessonGame01NoteManager.PrivateLessonGame01NoteParam param, float wakeTime)
    {
        // Only x and y are set; the existing z is kept.
        this.transform.localPosition = new Vector3(param.PositionX, param.PositionY, this.transform.localPosition.z);
        this.gameObject.SetActive(true);

        this.targetPos = param.TargetPos;
        //起こす予定時間
        this.wakeTime = wakeTime;
        this.hitTimeLength = param.HitTimeLength;

        // Resets everything a previous Fail or Success changed: the mode, the hidden image and the
        // gray colour.
        this.mode = Mode.Live;
        imgBar.gameObject.SetActive(true);
        imgBar.color = Color.white;
        imgBar.sprite = param.Sprite;
        // The image takes the sprite's own size, but the hit test uses BarHeight rather than this
        // size.
        imgBar.SetNativeSize();
        heightHalf = param.BarHeight / 2.0f;
    }

    /// <summary>
    /// プレーヤーが触れているか
    /// </summary>
    private void checkHit()
    {
        // Fails only after wakeTime + hitTimeLength; touches count from wakeTime − hitTimeLength
        // onward.
        if (manager.GameTime > wakeTime + hitTimeLength)
        {
            mode = Mode.Fail;
            imgBar.color = Color.gray;
            manager.OnNoteFail();   // この音符はキーが押されなくなったので失敗
        }
        else if (manager.GameTime >= wakeTime - hitTimeLength)
        {
            Vector3 pos = manager.GetPlayerPos;
            //プレイヤーの位置を見てみる

            float playerMaxY = pos.y + PlayerHeight;
            // The player counts as a span of ±16 around its y. For example, a player at y 100
            // covers 84..116, which overlaps a 96-high bar at y 40 (-8..88).
            float playerMinY = pos.y - PlayerHeight;

            float barMaxY = this.transform.localPosition.y + heightHalf;
            float barMinY = this.transform.localPosition.y - heightHalf;
            //当たり判定みてみる

            if (barMaxY >= playerMinY && barMinY <= playerMaxY)
            {
                mode = Mode.ToSuccess;
                // Checked straight away, so a bar already at its target succeeds in the same
                // frame.
                this.checkSuccess();
            }
        }
    }

    /// <summary>
    /// Noteの目的地に到着しているか
    /// </summary>
    private void checkSuccess()
    {
        //もし設定した値より小さくなっていたら
        if (this.transform.localPosition.x <= targetPos)
        {
            // Since targetPos matches the check X, this happens when GameTime reaches wakeTime. A
            // touch made early in the window therefore waits until then, and it can no longer
            // fail.
            mode = Mode.Success;
            manager.OnNoteHit();    //プレーヤーに通知する

            imgBar.gameObject.SetActive(false);
            successEffect.Play(true);
        }
    }
}
