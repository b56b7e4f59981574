/*
 * Drives the type-selection step with two windows: selectTypeWindow lists the types, and
 * typeWindow shows one chosen type with decide and find-other buttons. Initialize queues texture
 * loads that fill typeSprites, then wires both windows' callbacks and advances the queue, so it
 * must finish before Show. Picking a type sets currentType, whose subscription swaps the large
 * sprite, and switches the title to the confirm sprite. DecideType asks for confirmation and
 * registerType sends the type to the server. On success it plays a scenario, then loads the map
 * scene.
 */
using System;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SelectTypeManager : MonoBehaviour
{
    [SerializeField]
    private Image titleFrame = null;

    [SerializeField]
    private Image title = null;

    [SerializeField]
    private TypeWindow typeWindow = null;

    [SerializeField]
    private SelectTypeWindow selectTypeWindow = null;

    [SerializeField]
    private Sprite confirmTypeSprite = null;

    [SerializeField]
    private Sprite selectTypeSprite = null;

    /// <summary>
    /// Indexed by the integer value of CardType. Entry 0 pairs with the empty name in
    /// TypeShortNames and is never filled by Initialize, so this array needs at least as many
    /// entries as TypeShortNames.
    /// </summary>
    [SerializeField]
    TypeSpriteHolder[] typeSprites;

    private readonly string[] TypeShortNames = new string[] { string.Empty, "vocal", "vardol", "model", "player", "dancer" };
    
    private ReactiveProperty<CardType> currentType = new ReactiveProperty<CardType>();

    [System.Serializable]
    public class TypeSpriteHolder
    {
        public Sprite MainImage;
        public Sprite CharacterImage;
        public Sprite Background;
        public Sprite TypeIcon;
    }

    private void Start()
    {
        currentType
            .Subscribe(type =>
            {
                // Skips any value that is not declared in CardType, so no typeSprites lookup is
                // made for it.
                if (!Enum.IsDefined(typeof(CardType), type)) return;
                typeWindow.SetMainSprite(typeSprites[(int)type].MainImage);
            })
            .AddTo(this);

        gameObject.SetActive(false);
    }

    public void Initialize(TaskQueue task)
    {
        for (int i = 1; i < TypeShortNames.Length; i++)
        {
            // Copies the loop index so each texture callback writes its own slot; the lambdas
            // would otherwise share i and all see its final value.
            int count = i;
            // For i = 1 this builds "tuto_chara_vocal", which gives "tuto_chara_vocal_02.png" for
            // the main image and "tuto_chara_vocal.png" for the character image.
            string typeName = "tuto_chara_" + TypeShortNames[i];

            task.EnqueueLoadTexture(typeName + "_02.png", (Texture2D tex) => typeSprites[count].MainImage = tex.ToSprite());
            task.EnqueueLoadTexture(typeName + ".png", (Texture2D tex) => typeSprites[count].CharacterImage = tex.ToSprite());
        }

        // Queued after the texture loads, so selectTypeWindow.Initialize receives typeSprites with
        // the loaded images; the task.Next() call is what lets the queue continue past this step.
        task.Enqueue(() =>
        {
            typeWindow.FindType = findOtherType;
            typeWindow.Decide = DecideType;

            selectTypeWindow.SelectType = selectType;
            selectTypeWindow.Initialize(typeSprites);

            task.Next();
        });
    }

    public void Show()
    {
        gameObject.SetActive(true);
        SingletonMonoBehaviour<BackgroundManager>.Instance.ActivateTriangles();

        title.sprite = selectTypeSprite;
        title.SetNativeSize();

        typeWindow.Hide();
        selectTypeWindow.Show();

        SingletonMonoBehaviour<BackgroundManager>.Instance.SetBackground(Background.WhiteOnly);
    }

    private void findOtherType()
    {
        typeWindow.Hide();
        selectTypeWindow.Show();

        title.sprite = selectTypeSprite;
        title.SetNativeSize();
    }

    private void selectType(CardType type)
    {
        SoundManager.Instance.PlaySE(SE.ButtonTap);
        currentType.Value = type;

        title.sprite = confirmTypeSprite;
        title.SetNativeSize();

        selectTypeWindow.Hide();
        typeWindow.Show();
    }
    
    public void DecideType()
    {
        // Looks up the display name by the numeric value of the current type for the confirmation
        // text.
        string typeName = CardTypeMaster.GetByPK((long)currentType.Value).TypeName;
        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTitle();
            popup.AddTopInformation(MessageID.TutorialSelectTypeConfirm, typeName);
            popup.AddBottomInformation(MessageID.TutorialSetTypeWarning, TextAnchor.MiddleCenter);

            popup.AddButton(MessageID.ButtonLabelYes, () => { registerType(currentType.Value); }, MessageID.ButtonLabelNo);
        });
    }

    void registerType(CardType type)
    {
        var request = SingletonBase<ApiClient>.Instance.MakeRequest<NetworkModel.ResTutorialPlayerType>(new StringParam<long>("userTypeId", (long)type));
        request.OnSuccess += (res) =>
        {
            SingletonMonoBehaviour<BackgroundManager>.Instance.DeactivateTriangles();
            SingletonBase<Player>.Instance.UserStatus.UpdateUserTypeId((int)type);
            SingletonBase<TutorialManager>.Instance.PlayADV(() =>
            {
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Map, new MapLoadParameter(MapType.Normal));
                gameObject.SetActive(false);
            });
        };

        // The request coroutine runs on ResourceManager, not on this object, so it keeps running
        // even after this object is deactivated in the success path.
        SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(request.Connect());
    }
}
