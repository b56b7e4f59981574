/*
 * Shows a character on a RawImage through a per-instance material whose shader draws a body
 * texture and, optionally, a face texture laid over it at a position read from a text table.
 * SetChara works out from the file name whether a face belongs to it and what the body name is,
 * then loads the body and then the face asynchronously; onLoadFinish records the names and show
 * pushes textures and shader parameters. A loadId counter, bumped by SetChara and Hide, makes
 * callbacks from superseded loads return early. FadeIn and FadeOut only queue work on OnShow,
 * which runs once at the next show. Initialize must have filled facePosition before any face is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// アドベンチャーチャラシェーダー
/// </summary>
public class AdvChara : MonoBehaviour {
    public enum Position {
        Zero,
        One,
        Two,
        Three,
        Four,
        Five,
        Six
    }

    [SerializeField]
    private RawImage body;
    [SerializeField]
    private Shader faceShader;

    private const float FadeDuration = 0.5f;
    private const float IntimateCharaScale = 0.8f;

    private Texture currentChara;
    private Texture currentFace;
    private string currentCharaFileName = string.Empty;
    private string currentFaceFileName = string.Empty;
    private Material mat;
    private int loadId;

    private static Dictionary<string, Vector2> facePosition;

    public Action OnShow;

    /// <summary>
    /// Each line is read as name,x,y and stored under "adv_chara_" plus the name, so "a,10,20"
    /// gives key "adv_chara_a" with (10, 20). A repeated name makes Add throw, and null text leaves
    /// the table unset.
    /// </summary>
    public static void Initialize(TaskQueue queue) {
        queue.EnqueueLoadText(
            "characterFacePosition.txt",
            text => {
                if (text == null) return;
                facePosition = new Dictionary<string, Vector2>();
                foreach (var l in text.Split('\n')) {
                    var data = l.Split(',');
                    facePosition.Add("adv_chara_" + data[0], new Vector2(float.Parse(data[1]), float.Parse(data[2])));
                }
            });
    }

    void Awake() {
        mat = new Material(faceShader);
        body.material = mat;
    }

    public void SetChara(string fileName) {
        this.StopAllCoroutines();

        // Any load callback still pending from an earlier call now sees a different id and returns
        // without touching state.
        ++loadId;

        var isAdv = fileName.StartsWith("adv");
        // A name with four underscores counts as having a face, and its body name drops the last
        // three characters: "a_b_c_d_01" gives body "a_b_c_d".
        var hasFace = fileName.Split('_').Length == 5;

        // The stored name is the full file name even when there is no face, so a repeat request is
        // shown again from the cached textures.
        if (currentFaceFileName == fileName) {
            show(hasFace);
            return;
        }

        var body = !hasFace ? fileName : fileName.Substring(0, fileName.Length - 3);

        loadBody(body, fileName, hasFace, isAdv);

        // Names not starting with "adv" are also loaded from ".png.enc" instead of ".png".
        float scale = isAdv ? 1f : IntimateCharaScale;
        transform.SetLocalScale(scale);
    }

    private void loadBody(string bodyFileName, string faceFileName, bool hasFace, bool isAdvChara) {
        if (bodyFileName != currentCharaFileName) {
            var loadIdCache = loadId;
            Donuts.Common.SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(
                bodyFileName + (isAdvChara ? ".png" : ".png.enc"),
                t => {
                    if (loadIdCache != loadId) return;
                    currentChara = t;
                    if (hasFace) loadFace(bodyFileName, faceFileName);
                    else onLoadFinish(bodyFileName, faceFileName, hasFace: false);
                },
                1f);
        } else {
            // The body is already loaded, so loadId is bumped again to drop any body load still in
            // flight.
            ++loadId;
            if (hasFace) loadFace(bodyFileName, faceFileName);
            else onLoadFinish(bodyFileName, faceFileName, hasFace: false);
        }
    }

    private void loadFace(string bodyFileName, string faceFileName) {
        var loadIdCache = loadId;
        var t = currentChara;
        Donuts.Common.SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(
            faceFileName + ".png",
            tex => {
                // The face is also dropped if the body texture changed after this request began.
                if (t != currentChara || loadIdCache != loadId) return;
                currentFace = tex;
                onLoadFinish(bodyFileName, faceFileName, hasFace: true);
            },
            1f);
    }

    private void onLoadFinish(string bodyFileName, string faceFileName, bool hasFace) {
        currentCharaFileName = bodyFileName;
        currentFaceFileName = faceFileName;
        show(hasFace);
    }

    /// <summary>
    /// Example: body 400x800 and face 100x200 at (150, 100) give ScaleX 0.25, ScaleY 0.25,
    /// PositionX 0.375 and PositionY 1 - 0.125 - 0.25 = 0.625. This turns a top-down pixel offset
    /// into a bottom-up fraction of the body. A body name missing from facePosition throws here.
    /// </summary>
    private void show(bool hasFace = true) {
        body.texture = currentChara;
        body.SetNativeSize();
        mat.SetTexture("_MainTex", currentChara);
        gameObject.SetActive(true);
        setAlpha(1f);
        if (hasFace) {
            mat.SetTexture("_SubTex", currentFace);
            float imageWidth = currentChara.width;
            float imageHeight = currentChara.height;
            mat.SetFloat("_ScaleX", currentFace.width / imageWidth);
            var scaleY = currentFace.height / imageHeight;
            mat.SetFloat("_ScaleY", scaleY);
            var pos = facePosition[currentCharaFileName];
            mat.SetFloat("_PositionX", pos.x / imageWidth);
            mat.SetFloat("_PositionY", 1 - pos.y / imageHeight - scaleY);
        } else {
            mat.SetTexture("_SubTex", null);
        }
        // OnShow runs after alpha is reset to 1, then it is cleared so queued fades fire only
        // once.
        if (OnShow != null) {
            OnShow();
            OnShow = null;
        }
    }

    public void Hide() {
        ++loadId;
        StopAllCoroutines();
        OnShow = null;
        body.gameObject.SetActive(false);
    }

    /// <summary>
    /// Nothing fades now; the fade starts at the next show.
    /// </summary>
    public void FadeIn(float duration = FadeDuration) {
        OnShow += () => StartCoroutine(fade(0f, 1f, duration));
    }

    public void FadeOut(float duration = FadeDuration) {
        OnShow += () => StartCoroutine(fade(1f, 0f, duration));
    }

    private IEnumerator fade(float from, float to, float duration) {
        for (float t = 0; t < duration; t += Time.deltaTime) {
            setAlpha(Mathf.Lerp(from, to, t / duration));
            yield return null;
        }
        // The loop stops before t reaches duration, so this sets the exact end value; with zero
        // duration the alpha jumps straight to it.
        setAlpha(to);
    }

    private void setAlpha(float r) {
        body.canvasRenderer.SetAlpha(r);
    }

    public void Activate() {
        body.color = Color.white;
    }

    public void Deactivate() {
        body.color = Color.gray;
    }
}
