// Stand-in for SpriteStudio's SsSprite component (plugin not available here): plays an SsAnimation by frame number and
// raises its frame events and AnimationFinished; textures, parts and alpha are stored, nothing is drawn.
// Timing: each Update advances AnimFrame by the engine's unscaled frame time * FPS * Speed (FPS 30 without an animation).
// Frame events fire once each time playback passes their frame. When AnimFrame reaches EndFrame a pass ends; after
// PlayCount passes (0 = loop forever) playback stops and AnimationFinished is raised. An animation of unknown length
// (no SsAnimation or EndFrame 0) runs to its last frame event, or ends on the next Update if it has none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public delegate void SsAnimationCb(SsSprite sprite);

[RequireComponent(typeof(MeshRenderer))]
public class SsSprite : MonoBehaviour
{
    private const float DefaultFps = 30f;

    public SsAnimationCb AnimationFinished;
    public int PlayCount = 1;
    public bool PlayAtStart = true;
    public float Speed = 1f;

    [SerializeField] private SsAnimation animation;
    private float animFrame;
    private float endFrame;
    [NonSerialized] private float eventCursor = -1f;
    [NonSerialized] private int frameVersion;
    [NonSerialized] private int passCount;
    [NonSerialized] private int clearCount;
    [NonSerialized] private bool playing;
    [NonSerialized] private bool hideOnFinished;
    [NonSerialized] private bool meshRendererEnabled = true;
    [NonSerialized] private float alpha = 1f;
    [NonSerialized] private Coroutine fadeRoutine;
    [NonSerialized] private readonly List<KeyValuePair<int, Action>> frameEvents = new List<KeyValuePair<int, Action>>();
    [NonSerialized] private readonly Dictionary<int, SsPart> parts = new Dictionary<int, SsPart>();
    [NonSerialized] private readonly Dictionary<string, SsPart> namedParts = new Dictionary<string, SsPart>();
    [NonSerialized] private readonly Dictionary<object, Texture> imageTextures = new Dictionary<object, Texture>();

    public SsAnimation Animation
    {
        get { return animation; }
        set
        {
            if (animation == value) return;
            animation = value;
            endFrame = value != null ? value.EndFrame : 0;
            passCount = 0;
            AnimFrame = 0;
        }
    }

    public float AnimFrame
    {
        get { return animFrame; }
        set
        {
            animFrame = value;
            eventCursor = value - 0.5f;
            frameVersion++;
        }
    }

    public float EndFrame
    {
        // The length set, else its animation's (set in the scene, copied by Instantiate, or given to a blank part that
        // blank content adds to an object already awake).
        get { return endFrame > 0f || animation == null ? endFrame : animation.EndFrame; }
        set { endFrame = value; }
    }

    public float Alpha { get { return alpha; } }
    public bool IsMeshRendererEnabled { get { return meshRendererEnabled; } }

    void Start()
    {
        if (PlayAtStart) Play();
    }

    void Update()
    {
        if (!playing) return;
        float fps = animation != null && animation.FPS > 0 ? animation.FPS : DefaultFps;
        // Sprites play on unscaled frame time, as the game plays its overlays while Time.timeScale is 0 (a live's start
        // and finish); with Speed 0 the animation stands still.
        float frames = EnginePlayer.FrameStep * fps * Speed;
        if (frames > 0f) Step(frames);
    }

    public void Play()
    {
        if (!playing && animFrame >= LastFrame() && passCount > 0)
        {
            passCount = 0;
            AnimFrame = 0;
        }
        playing = true;
    }

    public void Pause()
    {
        playing = false;
    }

    public bool IsPlaying()
    {
        return playing;
    }

    public void Replay()
    {
        passCount = 0;
        AnimFrame = 0;
        ToggleMeshRenderer(true);
        playing = true;
    }

    public void SimpleReplay()
    {
        gameObject.SetActive(true);
        Replay();
    }

    // Applies the current frame at once: frame events at the frame just set fire now instead of on the next Update.
    public void UpdateAlways()
    {
        FireEvents(animFrame);
    }

    public void SetSpeed(float speed)
    {
        Speed = speed;
    }

    public void SetHideOnFinished()
    {
        hideOnFinished = true;
    }

    public void AddFrameEvent(int frame, Action action)
    {
        if (action == null) throw new ArgumentNullException("action");
        frameEvents.Add(new KeyValuePair<int, Action>(frame, action));
    }

    public void ClearFrameEvents()
    {
        frameEvents.Clear();
        clearCount++;
    }

    public SsPart GetPart(int index)
    {
        SsPart part;
        if (!parts.TryGetValue(index, out part))
        {
            part = new SsPart(index, null);
            parts.Add(index, part);
        }
        return part;
    }

    public void SetTextureAtIndex(int index, Texture texture, bool autoDestroy = true, bool isForceChange = false)
    {
        SsPart part = GetPart(index);
        part.Texture = texture;
        part.AutoDestroy = autoDestroy;
        part.ForceChanged = isForceChange;
    }

    public Texture GetTextureAtIndex(int index)
    {
        SsPart part;
        return parts.TryGetValue(index, out part) ? part.Texture : null;
    }

    public void ShowTextureAtIndex(int index)
    {
        GetPart(index).ForceShow(true);
    }

    public void SetTextureAtName(string partName, Texture texture)
    {
        SsPart part;
        if (!namedParts.TryGetValue(partName, out part))
        {
            part = new SsPart(-1, partName);
            namedParts.Add(partName, part);
        }
        part.Texture = texture;
    }

    public Texture GetTextureAtName(string partName)
    {
        SsPart part;
        return namedParts.TryGetValue(partName, out part) ? part.Texture : null;
    }

    // The image/material index pair (SsIndices) is declared in the game's own code, so the stand-in takes it as a key
    // compared by value.
    public void SetTextureOfImage(object imageIndices, Texture texture)
    {
        if (imageIndices == null) throw new ArgumentNullException("imageIndices");
        imageTextures[imageIndices] = texture;
    }

    public Texture GetTextureOfImage(object imageIndices)
    {
        Texture texture;
        return imageIndices != null && imageTextures.TryGetValue(imageIndices, out texture) ? texture : null;
    }

    // Shows the given cell (in pixels) of the part's picture.
    public void ChangePictArea(int index, int left, int top, int width, int height)
    {
        GetPart(index).PictArea = new Rect(left, top, width, height);
    }

    public void ToggleMeshRenderer(bool enable)
    {
        meshRendererEnabled = enable;
        var meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer != null) meshRenderer.enabled = enable;
    }

    public void SetAlpha(float value)
    {
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
            fadeRoutine = null;
        }
        alpha = Mathf.Clamp01(value);
    }

    // Moves the alpha linearly to the target over 'time' seconds of engine time, starting from fromAlpha when it is
    // 0..1 or from the current alpha when it is negative.
    public void Fade(float time, float targetAlpha, float fromAlpha = -1f)
    {
        if (fadeRoutine != null) StopCoroutine(fadeRoutine);
        fadeRoutine = null;
        if (fromAlpha >= 0f) alpha = Mathf.Clamp01(fromAlpha);
        if (time <= 0f || !gameObject.activeInHierarchy)
        {
            alpha = Mathf.Clamp01(targetAlpha);
            return;
        }
        fadeRoutine = StartCoroutine(FadeRoutine(time, Mathf.Clamp01(targetAlpha)));
    }

    private IEnumerator FadeRoutine(float time, float targetAlpha)
    {
        float start = alpha;
        float elapsed = 0f;
        while (elapsed < time)
        {
            yield return null;
            elapsed += Time.deltaTime;
            alpha = Mathf.Lerp(start, targetAlpha, elapsed / time);
        }
        alpha = targetAlpha;
        fadeRoutine = null;
    }

    private float LastFrame()
    {
        if (EndFrame > 0f) return EndFrame;
        float last = 0f;
        foreach (var frameEvent in frameEvents) last = Mathf.Max(last, frameEvent.Key);
        return last;
    }

    private void Step(float frames)
    {
        float last = LastFrame();
        float to = animFrame + frames;
        bool reachedEnd = to >= last;
        if (reachedEnd) to = last;

        int version = frameVersion;
        if (!FireEvents(to) || !playing || version != frameVersion) return;
        animFrame = Mathf.Max(animFrame, to);
        if (!reachedEnd) return;

        passCount++;
        if (PlayCount > 0 && passCount >= PlayCount)
        {
            playing = false;
            if (hideOnFinished) gameObject.SetActive(false);
            SsAnimationCb finished = AnimationFinished;
            if (finished != null) finished(this);
        }
        else
        {
            AnimFrame = 0;
        }
    }

    // Raises the frame events after the cursor up to 'to' in frame order (same frame: in the order added); false if a
    // handler paused playback, moved the frame or cleared the events.
    private bool FireEvents(float to)
    {
        float from = eventCursor;
        if (to <= from) return true;
        var due = frameEvents.Where(e => e.Key > from && e.Key <= to).OrderBy(e => e.Key).ToList();
        bool wasPlaying = playing;
        int clears = clearCount;
        foreach (var frameEvent in due)
        {
            int version = frameVersion;
            animFrame = Mathf.Max(animFrame, frameEvent.Key);
            eventCursor = frameEvent.Key;
            frameEvent.Value();
            if (version != frameVersion || clears != clearCount) return false;
            if (wasPlaying && !playing) return false;
        }
        eventCursor = to;
        return true;
    }
}
