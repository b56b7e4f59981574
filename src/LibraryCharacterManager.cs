/*
 * Shows a character's profile in the library, along with a carousel of their cards. Start reads
 * the CharacterMaster from the load parameter, fills the text fields, then requests the card list
 * for that character id. On success, one node is instantiated per card and each queues its texture
 * load on initTask. A final initTask step fills the carousel after those loads, and cardNum shows
 * the displayed count over the total.
 */
using System.Linq;
using Donuts.Common;
using Donuts.Model;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

public class LibraryCharacterManager : SceneBase
{
    [SerializeField]
    Text characterName;

    [SerializeField]
    Text nickName;

    [SerializeField]
    Text age;

    [SerializeField]
    Text height;

    [SerializeField]
    Text weight;

    [SerializeField]
	Text threeSize;

    [SerializeField]
    Text cup;

    [SerializeField]
    Text bloodType;

    [SerializeField]
    Text birthday;

    [SerializeField]
    Text favorite;

    [SerializeField]
    Text specialAbility;

    [SerializeField]
    Text affiliation;

    [SerializeField]
    Text cv;

    [SerializeField]
    Text cardNum;

    [SerializeField]
    Carousel carousel;

    [SerializeField]
    LibraryCardNode nodeBase;

    protected override Title title
    {
        get { return Title.LibraryCharacter; }
    }

    void Start()
    {
        // The load parameter must be a LibraryCharacterLoadParameter carrying a master.
        var master = (SceneManager.Instance.LoadParameter as LibraryCharacterLoadParameter).Master;
        characterName.text = master.CharacterName;
        nickName.text = master.Nickname;
        age.text = MessageManager.GetMessage(MessageID.LibraryAge, master.Age);
        height.text = MessageManager.GetMessage(MessageID.LibraryHeight, master.Height);
        weight.text = MessageManager.GetMessage(MessageID.LibraryWeight, master.Weight);
        threeSize.text = MessageManager.GetMessage(MessageID.LibraryThreeSize, master.Bust, master.Waist, master.Hips);
        cup.text = master.Cup;
        // Blood type and constellation are 1-based offsets from the first message id: BloodType 1
        // gives LibraryBloodTypeA and 2 the next id, while Constellation 1 gives Aries. The
        // message ids must therefore be consecutive.
        bloodType.text = MessageManager.GetMessage(MessageID.LibraryBloodTypeA + master.BloodType - 1);
        var constellationMessage = MessageManager.GetMessage(MessageID.LibraryConstellationAries + master.Constellation - 1);
        birthday.text = MessageManager.GetMessage(MessageID.LibraryBirthday, master.BirthMonth, master.Birthday, constellationMessage);
        favorite.text = master.Favorite;
        specialAbility.text = master.SpecialAbility;
        affiliation.text = master.Affiliation;
        cv.text = master.Cv;

        var req = makeSceneRequest<NetworkModel.ResLibraryCharacter>(new IParamElement[]
        {
            new StringParam<long>("characterId", master.CharacterId)
        });
        req.OnSuccess += (NetworkModel.ResLibraryCharacter res) =>
        {
            var nodes = res.libraryCardList.Select(c =>
            {
                var node = Instantiate(nodeBase);
                node.SetData(initTask, c);
                return node;
            }).ToArray();
            // Queued after every node's texture load, so the carousel starts with its nodes
            // filled, beginning at index 0.
            initTask.Enqueue(() =>
            {
                carousel.Initialize(nodes, 0, false, Carousel.MoveDir.None);
                initTask.Next();
            });
            // Counts the displayed cards over all cards: 8 displayed out of 12 shows "8/12".
            cardNum.text = res.libraryCardList.Where(c => c.displayFlg).Count() + "/" + res.libraryCardList.Count();
            startTask();
        };

        StartCoroutine(req.Connect());
    }
}

public class LibraryCharacterLoadParameter : ISceneLoadParameter
{
    public CharacterMaster Master { get; private set; }
    public LibraryCharacterLoadParameter(CharacterMaster master)
    {
        Master = master;
    }
}
