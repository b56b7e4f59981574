/*
 * Shows one character's profile in a slide panel and remembers which character was last viewed.
 * SetData checks the index against a range that narrows during the tutorial's character selection,
 * saves the index as last viewed, and passes LoadCharaTexture to the base panel as the callback.
 * LoadCharaTexture and the load coroutine both fill the texts and colours through showData first.
 * They then set the picture from the characterImage list and place it at the character's position.
 * load also makes sure the numbered PNG exists on disk and downloads it from ServerPath when it is
 * missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DownloadCharaPanel : SlidePanel
{
    [SerializeField] Image frame;
    [SerializeField] Image bg;
    [SerializeField] Text name;
    [SerializeField] Outline nameOutline;
    [SerializeField] Transform profile;
    [SerializeField] Text englishName;
    [SerializeField] Text cv;
    [SerializeField] RawImage charaImage;
    [SerializeField] Text text;
    [SerializeField] Data[] datas;
    /// <summary>
    /// Indexed in parallel with datas, so it needs at least as many textures as datas has entries.
    /// </summary>
    [SerializeField] List<Texture> characterImage;
    /// <summary>
    /// One colour per Type value in enum order: Blue, Pink, Yellow.
    /// </summary>
    readonly Color32[] FrameColors =
    {
        new Color32(7, 176, 252, 255),
        new Color32(252, 151, 234, 255),
        new Color32(243, 175, 69, 255)
    };
    /// <summary>
    /// Inclusive bounds that replace the whole datas range while the character selection tutorial
    /// is active.
    /// </summary>
    private const int TutorialSelectCharaterStartIndex = 1;
    private const int TutorialSelectCharaterEndIndex = 38;

    public Data CurrentCharacter
    {
        get { return datas[currentIndex]; }
    }

    public string ServerPath { get; set; }
    /// <summary>
    /// Stored across sessions; DownloadManager.Toggle sets it to -1 when the list is shown.
    /// </summary>
    public int LastViewedIndex
    {
        get { return SaveManager.GetInt(SaveKey.DownloadLastViewedIndex, 0); }
        set { SaveManager.SetInt(SaveKey.DownloadLastViewedIndex, value); }
    }

    void setRange()
    {
        // A zero or missing tutorialCharacter value keeps the full range, even during the
        // selection tutorial.
        int tutorialCharacter = PlayerPrefs.GetInt("tutorialCharacter");
        if (TutorialManager.Instance.Kind == TutorialKind.SelectCharacter && tutorialCharacter != 0)
        {
            startIndex = TutorialSelectCharaterStartIndex;
            endIndex = TutorialSelectCharaterEndIndex;
        }
        else
        {
            startIndex = 0;
            endIndex = datas.Length - 1;
        }
    }

    public override void SetData(int index, Action callback = null)
    {
        setRange();
        // Indices out of range are ignored entirely; under the tutorial range, index 0 and
        // anything above 38 do nothing.
        if (index < startIndex || index > endIndex) { return; }

        if (currentIndex != LastViewedIndex)
        {
            currentIndex = index;
        }
        LastViewedIndex = index;

        base.SetData(index, () =>
        {
            LoadCharaTexture();
        });
    }

    void showData()
    {
        Data data = datas[currentIndex];
        name.text = data.Name;
        englishName.text = data.EnglishName;
        cv.text = "CV: " + data.CV;
        text.text = data.Description;

        // Name is multiline; a line break moves the profile block down 40 units, otherwise it sits
        // at 0.
        profile.SetLocalPositionY(data.Name.Contains("\n") ? -40 : 0);

        Color32 frameColor = FrameColors[(int)data.Type];
        // Same hue at alpha 128, about half opacity, used for the background and the name outline.
        Color32 bgColor = new Color32(frameColor.r, frameColor.g, frameColor.b, 128);
        frame.color = frameColor;
        bg.color = bgColor;
        name.color = frameColor;
        nameOutline.effectColor = bgColor;
        englishName.color = frameColor;
    }

    public void LoadCharaTexture()
    {
        showData();
       
        Data data = datas[currentIndex];	
        charaImage.texture = characterImage[currentIndex];
        charaImage.SetNativeSize();
        charaImage.rectTransform.anchoredPosition = data.CharaPosition;
    }

    protected override IEnumerator load()
    {
        showData();

        Data data = datas[currentIndex];

        // Two-digit index: index 7 gives download_chara_07.png in the local file folder.
        string name = "download_chara_" + currentIndex.ToString("00") + ".png";
        string path = ResourceManager.Instance.LocalFilePath + name;
        charaImage.texture = characterImage[currentIndex];
        
        if (File.Exists(path))
        {
            using (WWW www = new WWW(ResourceManager.GetFileUrl() + path))
            {
                yield return www;
            }
        }
        else
        {
            LoadingIcon.Show();

            // Waits frame by frame until a caller sets ServerPath; the loading icon stays shown
            // meanwhile.
            while (ServerPath == null)
            {
                yield return null;
            }

            // The downloaded bytes go to the same local path, so the next load takes the
            // File.Exists branch.
            yield return StartCoroutine(ResourceManager.Instance.DownloadResource(ServerPath + name,
                www =>
                {
                    File.WriteAllBytes(path, www.bytes);
                }, showLoading: false));

            LoadingIcon.Hide();
        }
        
        Resources.UnloadUnusedAssets();
        charaImage.SetNativeSize();
        charaImage.rectTransform.anchoredPosition = data.CharaPosition;
    }

    public void PlayVoice()
    {
        // CharacterId is padded to three digits: 5 plays vo_download_005.
        SoundManager.Instance.PlayVoice("vo_download_" + CurrentCharacter.CharacterId.ToString("000"));
    }

    [Serializable]
    public class Data
    {
        [Multiline] public string Name;
        public Type Type;
        public string EnglishName;
        public string CV;
        public Vector2 CharaPosition;
        public int CharacterId;
        [Multiline] public string Description;
    }

    public enum Type
    {
        Blue,
        Pink,
        Yellow
    }
}
