/*
 * Makes an image glow by laying a second image with the same sprite over a base image and pulsing
 * the top image's alpha. StartBlink records the top image's colour with alpha 0, then starts an
 * iTween value tween on the base image's GameObject. That tween ping-pongs and calls onUpdateBlink
 * by name on every update, which writes the tweened value into the top image's alpha. StopBlink
 * stops the tween and restores the zero-alpha colour.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 説明：
/// 加算光るエフェクトを作成するスクリプト
/// 画像部分と点滅部分のヒエラルキーで、光らせるエフェクトとする
/// iTweenをしようることでエフェクトを作成しています
///
/// 使用したアセット：
/// iTween:http://pixelplacement.com/itween/index.php
/// </summary>
public class AdditiveBlinkerBase : MonoBehaviour
{

    //加算するアルファ値
    private const float AdditiveAlpha = 0.25f;
    //点滅の間隔
    private const float Duration = 1.0f;

    [SerializeField]
    protected Image baseImage;
    [SerializeField]
    protected Image blinkImage;

    /// <summary>
    /// The blink image's RGB, captured by initializeColor with alpha forced to 0; onUpdateBlink
    /// keeps this RGB and changes only alpha.
    /// </summary>
    private Color defaultBlinkColor;

    #region - public -

    /// <summary>
    /// Image情報をセットする定義
    /// </summary>
    /// <param name="sprite">Sprite.</param>
    public void SetSprite( Sprite sprite )
    {
        //点滅するImage情報とその下にあるImage情報を埋める
        baseImage.sprite  = sprite;
        blinkImage.sprite = sprite;
    }

    //点滅効果を演出する定義
    public void StartBlink( float blinkTo = AdditiveAlpha, float duration = Duration )
    {
        //Image情報が埋まっている場合
        if( baseImage != null && blinkImage != null ) {
            initializeColor();
            //点滅
            startBlink( blinkTo, duration );
        }
        else {
            //エラーを通知する
            Debug.LogError( "画像がセットされていません" );
        }
    }

    //点滅をとめる定義
    public void StopBlink()
    {
        //時間による計算を止める
        iTween.Stop( baseImage.gameObject );
        //光り終わってから点滅しないようにする
        initializeColor();
    }         

    protected void startBlink( float blinkTo = AdditiveAlpha, float duration = Duration )
    {
        //表示される時と、オブジェクトがあるときのみ処理を行う
        if( baseImage.gameObject.activeSelf && baseImage.gameObject.GetComponent<iTween>() == null ) {
            //点滅効果
            iTween.ValueTo( baseImage.gameObject, iTween.Hash( 
                                                      "from", 0f,
                                                       "to", blinkTo,
                                                       "time", duration,
                                                       "loopType", iTween.LoopType.pingPong,
                                                       "easetype", iTween.EaseType.easeInOutCubic,
                                                       "onupdate", "onUpdateBlink",
                                                       "onupdatetarget", baseImage.gameObject ) );
        }
    }

    #endregion

    #region - private -

    //点滅の処理を行う定義
    private void onUpdateBlink( float value )
    {
        //点滅させる
        blinkImage.color = new Color( 
            defaultBlinkColor.r,
            defaultBlinkColor.g,
            defaultBlinkColor.b, 
            value );
    }

    //点滅始まる前のカラー情報をセットしておく処理
    protected void initializeColor()
    {
        //点滅させる前のカラー情報
        defaultBlinkColor = new Color( blinkImage.color.r, blinkImage.color.g, blinkImage.color.b, 0.0f );
        //点滅させる時はカラー情報を見えなくしておく
        blinkImage.color = defaultBlinkColor;
    }

    #endregion
}
