/*
 * Controls the player marker. Initialize enters Start mode, where the marker slides right at
 * PlayerInitialSpeed until it is one beat length past its starting x. It then switches to Game
 * mode, where it rises while the button is held and falls otherwise, at a BPM-derived speed,
 * staying within −184..184. The line controller switches whenever the button state changes.
 * SetGameEnd freezes the marker, because Update acts only in Start and Game modes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// P-Lesson05:ゲーム
/// 自機
/// </summary>
public class PrivateLessonGame01Player : MonoBehaviour
{
    #region inner
    /// <summary>
    /// プレイヤーの状態
    /// </summary>
    enum Mode
    {
        Init,   // 初期化
        Start,  // スタートしてとびとび
        Game,   //Gameが始まった状態
        GameEnd,    //もうGameが終わって、端で
    }
    #endregion

    #region Serialized
    /// <summary>
    /// とりまGameマネージャーとか
    /// </summary>
    [SerializeField]
    private PrivateLessonGame01Manager manager;

    /// <summary>
    /// 位置情報を見てるだけのやつ
    /// </summary>
    [SerializeField]
    private Transform posImage;

    /// <summary>
    /// プレイヤー本体の画像
    /// </summary>
    [SerializeField]
    private Image playerImage;

    /// <summary>
    /// 色変更のラインを操りするコントローラ
    /// </summary>
    [SerializeField]
    private PrivateLessonGame01PlayerLineController lineController;

    /// <summary>
    /// 当たった時のエフェクト
    /// </summary>
    [SerializeField]
    private ParticleSystem effectHit;
    #endregion

    /// <summary> 上端の位置</summary>
    const float PositionYTop = -184f;
    /// <summary> 下端の位置</summary>
    const float PositionYBottom = 184f;
    /// <summary> 1拍あたりの移動距離</summary>
    const float MovePerBPMLength = 100.0f;
    //1分
    const float OneMinit = 60.0f;

    /// <summary>
    /// Units per second: the opening run speed first, then the vertical speed during play.
    /// </summary>
    float moveSpeed;
    bool isButtonDown;
    /// <summary>
    /// Button state from the previous Game-mode frame, used to detect changes.
    /// </summary>
    bool lastButton;


    /// <summary>
    /// The x at which the opening run stops.
    /// </summary>
    float startEndPositionX;

    
    Mode mode;

    //共通のパラメータ
    PrivateLessonGame01Manager.PrivateLessonGame01Param param;
    
    void Update()
    {
        switch (mode)
        {
            case Mode.Start:
                this.doFirstAutoMove();
                break;

            case Mode.Game:
                this.updatePosition();
                break;
        }
    }

    /// <summary>
    /// ゲームの初期化
    /// </summary>
    public void Initialize(PrivateLessonGame01Manager.PrivateLessonGame01Param param)
    {
        this.param = param;
        this.gameObject.SetActive(true);

        this.mode = Mode.Start;
        moveSpeed = param.PlayerInitialSpeed;

        // The stopping point is one beat length to the right of wherever the marker was when
        // Initialize ran.
        this.startEndPositionX = this.transform.localPosition.x + param.OneHeartBeatLen;
    }

    /// <summary>
    /// 最初の動き
    /// </summary>
    private void doFirstAutoMove()
    {
        // Uses the manager's DeltaTime rather than Unity's, so the movement follows the manager's
        // clock.
        float posX = this.transform.localPosition.x + moveSpeed * manager.DeltaTime;

        if (posX >= this.startEndPositionX)
        {
            posX = this.startEndPositionX;
            mode = Mode.Game;
            // The stored button state is cleared when Game mode starts.
            isButtonDown = false;
            // Equals 100 × BPM / 60; for example, 120 BPM gives 200 units per second up or down.
            moveSpeed = MovePerBPMLength / (OneMinit / this.param.Data.Bpm);
        }
        this.transform.SetLocalPositionX(posX);
    }

    /// <summary>
    /// 自機のY軸移動
    /// </summary>
    private void updatePosition()
    {
        float posY = this.transform.localPosition.y;
        if (this.isButtonDown)
        {
            // Holding the button increases y, up to 184.
            posY += moveSpeed * manager.DeltaTime;
            //下限より図ったら
            if (posY > PositionYBottom)
            {
                posY = PositionYBottom;
            }
        }
        else
        {
            // Releasing the button decreases y, down to −184.
            posY -= moveSpeed * manager.DeltaTime;
            //上限より図ったら
            if (posY < PositionYTop)
            {
                posY = PositionYTop;
            }
        }

        //ボタン状態とラインの色が違ってたら、変える
        if (lastButton != isButtonDown)
        {
            // Index 0 (Top) while held, 1 (Bottom) otherwise; the controller fades that index in
            // and the other out.
            int lineColor = isButtonDown ? (int)PrivateLessonGame01PlayerLineController.LineColor.Top : (int)PrivateLessonGame01PlayerLineController.LineColor.Bottom;
            lineController.ColorChange(lineColor);
        }
        // Updated after the comparison, so ColorChange runs only on the frame the state flips.
        lastButton = isButtonDown;
        this.transform.SetLocalPositionY(posY);
    }
    
    /// <summary>
    /// Only stores the state; the movement uses it in the next Game-mode update.
    /// </summary>
    public void SetButtonDown(bool buttonDown)
    {
        this.isButtonDown = buttonDown;
    }

    /// <summary>
    /// GameEnd状態をセットする
    /// </summary>
    public void SetGameEnd()
    {
        this.mode = Mode.GameEnd;
    }

    /// <summary>
    /// 音符を当てたとき呼ばれる
    /// </summary>
    public void OnNoteHit()
    {
        // Only the hit effect; scoring is done by the manager.
        effectHit.Play(true);
    }
}
