#if DEBUG
using Donuts.Common;
using Donuts.Network;
using Donuts.Network.API.Gashapon;
using Donuts.Network.API.LessonResult;
using Donuts.Network.Module;
using NetworkModel;
using Plat.Progress;
using System.Collections;
using System.IO;
using UnityEngine;

public class DebugPanelFunction : MonoBehaviour
{
	[SerializeField]
	private DebugPanel parent;

    public void SkipTutorial()
	{
		parent.ToggleActive();
        SingletonBase<TutorialManager>.Instance.EndTutorial();
    }

	public void Quit()
	{
		Application.Quit();
	}

	public void TakeScreenShot()
	{
		TouchSwipeEffect.Instance.Hide();
		parent.transform.localPosition = new Vector3(0, 10000, 0);
		Application.CaptureScreenshot("Screenshot_"
			+ System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png");
		StartCoroutine(GameUtility.WaitFrame(() =>
		{
			TouchSwipeEffect.Instance.Show();
			parent.transform.localPosition = Vector3.zero;
		}, 1));
	}

	public void UseAnotherMaster()
	{
		StartCoroutine(useAnotherMaster());
	}

	private IEnumerator useAnotherMaster()
	{
		LoadingIcon.Show();
		using (var www = SingletonBase<ApiClient>.Instance.CreateWWW("https://api.game-server.example//resource/us-dev/update.sql"))
		{
			yield return www;
			var sqls = www.text.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
			sqls.ForEach(s =>
			{
				MasterConnector.Connection.ExecuteNonQuery(s);
			});
		}
		MasterConnector.ClearCache();
		LoadingIcon.Hide();
	}

    public void DeleteCardResource()
    {
        System.Action<string> deleteFile = (pattern) =>
        {
            foreach (var path in Directory.GetFiles(SingletonMonoBehaviour<ResourceManager>.Instance.LocalFilePath, pattern))
            {
                File.Delete(path);
            }
        };
        deleteFile("card_chara_*.png*");
        deleteFile("card_chara_*.jpg*");
        deleteFile("card_m_*.jpg*");
        deleteFile("inis_card_Face_*.png*");
    }

    public void DeleteTapEffect()
	{
		var obj = TouchSwipeEffect.Instance.gameObject;
		obj.SetActive(!obj.activeSelf);
	}

}
#endif
