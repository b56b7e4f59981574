/*
 * Main special lesson screen. Start checks the stored base and partner. When both are valid it
 * asks the server for the result card's cost and new flag before building the UI, and otherwise it
 * builds the UI straight away. Starting the lesson checks money, confirms, and sends the base and
 * partner user card ids. On success it updates the player's status and cards, sets a back
 * parameter for this scene and opens the result scene.
 */
using UnityEngine;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine.UI;

public class SpecialLessonManager : SpecialLessonBase
{
    /// <summary>
    /// Factor passed to ChangeColorRecursive when dimming the empty partner panel.
    /// </summary>
    private const float DisableRate = 0.7f;

    #region properties

    protected override Title title { get { return Title.SpecialLesson; } }

    #endregion

    #region event

    [SerializeField] private CommonLessonManager commonManager = null;
    [SerializeField] private SpecialLessonIdolPanel idolPanel = null;
    [SerializeField] private SpecialLessonIdolPanel partnerPanel = null;
    [SerializeField] private SpecialLessonResultPanel resultPanel = null;

    /// <summary>
    /// Filled from the server response. It also goes into the back parameter so the detail popup on
    /// return knows whether the result is new.
    /// </summary>
    private bool isNew = false;
    /// <summary>
    /// Lesson price from the server, which stays 0 when no request is made. It feeds the status bar
    /// and the money check.
    /// </summary>
    private int cost = 0;
    #endregion

    #region flow

    private void Start()
    {
        // ベースが未選択ならパートナーの選択も解除.
        if(baseCard == null)
        {
            // Clearing the partner first makes partnerCard null, so the evolution lookup below
            // never runs without a base.
            Player.Instance.DeleteSession(SessionKey.SpecialLessonPartner);
        }

        // パートナー選択しているかどうか
        if(partnerCard != null)
        {
            // ロックされているなら選択解除.
            if(partnerCard.Locked == true)
            {
                // A locked partner cannot be used, so it is dropped and the screen is built with
                // no result.
                Player.Instance.DeleteSession(SessionKey.SpecialLessonPartner);
                setup();
            }
            else
            {
                // The lookup uses card master ids, not user card ids, and the request sends the
                // base cardId and the result cardId.
                var evolutionMaster = EvolutionMaster.GetById(baseCard.cardId, partnerCard.cardId);
                var resultCard = CardMaster.GetByPK(evolutionMaster.EvolutionCardId);

                var req = makeSceneRequest<ResSpecialLessonMain>(
                    new StringParam<long>("baseCardId", baseCard.cardId),
                    new StringParam<long>("resultCardId", resultCard.CardId));

                // setup runs only after this response arrives, so cost and isNew are in place when
                // the status bar is built.
                req.OnSuccess += res =>
                {
                    isNew = res.isNew;
                    cost = (int)res.money;
                    setup(resultCard, isNew);
                };

                StartCoroutine(req.Connect());
            }
        }
        else
        {
            setup();
        }
    }

    /// <summary>
    /// Registers the status bar, buttons and panels on initTask, with null cards showing empty
    /// panels. resultCard and isNew default to none when no partner is chosen.
    /// </summary>
    private void setup(CardMaster resultCard = null, bool isNew = false)
    {
        // 合成ステータスバー. 
        commonManager.SetSpecialLessonStatusBar(initTask, cost);
        // 合成ボタン.
        commonManager.OnLessonStart += onTapStartLesson;
        // ボタン.
        commonManager.SetButton(initTask);

        // Queued after the buttons so they exist when enabled. Next lets the queue continue past
        // this step.
        initTask.Enqueue(() =>
        {
            if(baseCard == null)
            {  
                // Without a base no partner can be chosen, so the partner panel is dimmed and made
                // untappable.
                disablePartnerPanel(); 
            }
            // Start lesson is usable only once a partner is set.
            commonManager.LessonStartButton.IsEnabled = partnerCard != null;
            initTask.Next();
        });

        // アイドルパネル(左).
        idolPanel.Initialize(initTask, baseCard);

        // アイドルパネル(右).
        partnerPanel.Initialize(initTask, partnerCard);

        // 結果表示.
        resultPanel.Initialize(initTask, resultCard, isNew);

        // タスク開始.
        startTask(() =>
        {
            Ticker.IsEnabled = true;

            // Present when this scene is reopened from the result scene through the back
            // parameter, which then shows the evolved card's details.
            var p = SceneManager.Instance.LoadParameter as SpecialLessonLoadParameter;
            if(p != null && p.Card != null)
            {
                BasePopUp<IdolDetailPopup>.CreateInstance(popup =>
                {
                    popup.Manager.SetUserCard(p.Card, popup.Show, p.IsNew);
                });
            }
        });
    }

    private void disablePartnerPanel()
    {
        commonManager.SelectPartnerButton.IsEnabled = false;
        partnerPanel.Button.enabled = false;
        GameUtility.ChangeColorRecursive(partnerPanel.NoCard.gameObject, DisableRate);
    }

    #endregion

    #region callbacks

    private void onTapStartLesson()
    {
        // クレジットが足りてるかどうか.
        int money = (int)Player.Instance.UserStatus.money;
        // Example: cost 5000 and money 3000 show a popup with before 3000 and after -2000, and
        // nothing is sent.
        if (cost > money)
        {
            // お金たりないよポップアップ.
            BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation(MessageID.SpecialLessonErrorNoMoney);
                popup.AddBeforeAfterArea(PopupPartBeforeAfter.Type.Gold, money, money - cost);
                popup.AddButton(MessageID.ButtonLabelOK);
            });
        }
        else
        {
            // 合成確認.
            BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTitle();
                popup.AddTopInformation(MessageID.SpecialLessonWarning);
                popup.AddButton(MessageID.ButtonLabelYes, startLessonConnection, MessageID.ButtonLabelNo);
            });
        }
    }

    #endregion

    #region connection

    private void startLessonConnection()
    {
        // Disabled during the request and turned back on only when it fails. On success the scene
        // changes instead.
        Ticker.IsEnabled = false;

        // コネクション.
        var req = ApiClient.Instance.MakeRequest<ResSpecialLessonResult>(
            new StringParam<long>("baseUserCardId", baseCard.userCardId),
            new StringParam<long>("useUserCardId", partnerCard.userCardId));

        // レスポンス受け取り.
        req.OnSuccess += res =>
        {
            // load parameter.
            var p = new SpecialLessonResultLoadParameter(baseCard.Master, res.userCard);

            // Playerのステータス.
            Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);

            // Playerのユーザーカード更新.
            var oldBaseCard = baseCard;
            // The lock flag from the client card is copied onto the response so the overwrite
            // below keeps it.
            res.userCard.Locked = oldBaseCard.Locked;
            baseCard.ClearCache();
            // Overwrites the existing card object in place. oldBaseCard is the same object, so it
            // carries the evolved data afterward.
            Copier.CopyProperty(res.userCard, baseCard);
            // The partner is consumed by the lesson and removed from the player's cards.
            Player.Instance.RemoveCard(partnerCard);

            if(res.userCardPotential != null)
            {
                Player.Instance.AddCardPotentials(res.userCardPotential); 
            }
            
            // select取り扱い.
            var loadParam = new SpecialLessonLoadParameter(oldBaseCard, isNew);
            // Coming back from the result scene reopens this scene with the evolved card, so Start
            // shows its detail popup.
            SceneManager.Instance.ChangeBackParameter(loadParam);

            // シーン移動.
            SceneManager.Instance.LoadScene(Scene.SpecialLessonResult, p);
        };

        // エラー受け取り.
        req.OnError += _ => 
        {
            Ticker.IsEnabled = true;
        };

        // 開始.
        StartCoroutine(req.Connect());
    }

    #endregion

}
