/*
 * Offers to resume interrupted play found in saved data. The constructor queues one step for each
 * saved key present: live stage, match status and jack battle, in that order. Each step shows a
 * Yes/No popup. No deletes the key, saves, and calls Next to move to the next check. Yes runs the
 * resume action, which loads a scene and does not call Next. Saved live-stage data that fails to
 * parse or has the wrong format version is discarded silently, and the queue moves on.
 */
using Donuts;
using Donuts.Common;
using Donuts.Datas;
using System;

public class TitleResumeManager : TaskQueue
{
    public TitleResumeManager()
    {
        if (SaveManager.HasKey(SaveKey.liveStageStatus)) Enqueue(checkLiveStageResume);
        if (SaveManager.HasKey(SaveKey.perforMatchStatus)) Enqueue(() =>
        {
            var status = Json.Parse<PerforMatchPlayStatus>(SaveManager.GetString(SaveKey.perforMatchStatus, string.Empty));
            createResumePopup(SaveKey.perforMatchStatus, status.Resume, MessageID.PerforMatchResumeConfirm);
        });
        if (SaveManager.HasKey(SaveKey.JackBattleStatus)) Enqueue(() =>
        {
            createResumePopup(SaveKey.JackBattleStatus, () =>
            {
                var loadParam = Json.Parse<JackBattleLoadParameter>(SaveManager.GetString(SaveKey.JackBattleStatus, string.Empty));
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.JackBattlePreparation, loadParam, false, false);
            }, MessageID.JackResumeConfirm);
        });
    }

    void checkLiveStageResume()
    {
        LiveStagePlayStatus status = null;

        try
        {
            status = Json.Parse<LiveStagePlayStatus>(SaveManager.GetString(SaveKey.liveStageStatus, string.Empty));
            // Any format version other than 2 is treated like a parse failure, so the catch
            // deletes the saved status and skips the popup.
            if (status.FormatVersion != 2) throw new Exception();
        }
        catch (Exception)
        {
            SaveManager.DeleteKey(SaveKey.liveStageStatus);
            SaveManager.Save();

            Next();
            return;
        }

        Action resume = () =>
        {
            SingletonBase<Player>.Instance.SetSession(SessionKey.LiveStageChart, status.Chart);
            SingletonBase<Player>.Instance.SetSession(SessionKey.LiveStageGuest, status.Guest);
            SingletonBase<Player>.Instance.SetSession(SessionKey.LiveStageUnit, status.UserUnit);

            if (status.PlaceId > 0) SingletonBase<Player>.Instance.SetSession(SessionKey.LiveStagePlaceId, status.PlaceId);

            // With no stored Res, the resume starts over from guest selection with the first panic
            // tune. With one, it goes straight into the live stage, as a next-number live when
            // IsNextNumber is set.
            if (status.Res == null)
            {
                SingletonBase<Player>.Instance.SetSession(SessionKey.LiveStagePanicTune, status.PanicTunes[0]);
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.GuestSelect, null);
            }
            else
            {
                SoundManager.Instance.StopBGM();

                var liveType = status.IsNextNumber ? LiveType.NextNumberLive : LiveType.Normal;
                var param = new LiveStageLoadParameter(status.Res, liveType);
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.LiveStage, param);
            }
        };

        createResumePopup(SaveKey.liveStageStatus, resume, MessageID.LiveStageReviveConfirm, status.PointName);
    }

    void createResumePopup(SaveKey key, Action onTapYes, MessageID message, params object[] messageParams)
    {
        Action onTapNo = () =>
        {
            SaveManager.DeleteKey(key);
            SaveManager.Save();
            Next();
        };

        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            // Disables the Button on the popup's Background child, so taps there do nothing and
            // the player must choose Yes or No.
            popup.transform.Find("Background").GetComponent<UnityEngine.UI.Button>().enabled = false;

            popup.AddTitle();
            popup.AddTopInformation(message, messageParams);

            popup.AddButton(MessageID.ButtonLabelYes, onTapYes, MessageID.ButtonLabelNo, onTapNo);
        });
    }
}
/// <summary>
/// A tutorial step for the battle result screen. After the scene loads it plays the current
/// scenario and then points at NextButton. Tapping next hides the pointer and loads song select.
/// Outside the tutorial both actions stay as empty lambdas.
/// </summary>
public class BattleResultTutorial : TutorialActionBase<BattleResultTutorial>
{
    public UnityEngine.GameObject NextButton;

    public Action NextButtonClicked = () => { };

    protected override void SetAction()
    {
        SceneLoaded = () =>
        {
            manager.PlayADV(() =>
            {
                pointer.ShowForClickButton(NextButton);
            });
        };

        NextButtonClicked = () =>
        {
            pointer.Hide();
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.SongSelect, null);
        };
    }
}
