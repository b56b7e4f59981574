/*
 * Fills a site's detail popup and routes a battle request. After the graph gets the data, a
 * jacking site shows only the graph. A site the team cannot attack shows an OK panel. Otherwise
 * the battle panel shows the cost and, when battles are listed, one difficulty toggle each.
 * Tapping battle checks charisma, asks the server for user or boss preparation, and loads the
 * preparation scene.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

using Donuts.Common;
using Donuts.Network;


public class JackMapPopupManager : MonoBehaviour
{
	[SerializeField]
	JackGraphManager graph;
	[SerializeField]
	GameObject battlePanel;
	[SerializeField]
	UnitChangeFrame unit;
	[SerializeField]
	Toggle difficultyToggleBase;
	[SerializeField]
	Button battleButton;
	[SerializeField]
	Text useCharisma;
	[SerializeField]
	Button cancelButton;
	[SerializeField]
	GameObject noBattlePanel;
	[SerializeField]
	Button okButton;


	NetworkModel.SiteInfo site;
	NetworkModel.ResJackMapDetail data;
	Toggle[] difficultyToggles;


	public void SetData(TaskQueue task, NetworkModel.SiteInfo site, NetworkModel.ResJackMapDetail data)
	{
		this.site = site;
		this.data = data;

		graph.SetData(task, site, data);

		if (graph.IsJacking) {
			return;
		}

		if (!site.CanAttack(data.teamId)) {
			noBattlePanel.SetActive(true);
			okButton.onClick.AddListener(GetComponentInParent<JackMapPopup>().Hide);
			okButton.AddCancelSE();
			return;
		}

		battlePanel.SetActive(true);

		unit.Initialize(task);

		useCharisma.text = data.useCharisma.ToString();
		battleButton.onClick.AddListener(onTapBattle);
		battleButton.AddTapSE();

		cancelButton.onClick.AddListener(GetComponentInParent<JackMapPopup>().Hide);
		cancelButton.AddCancelSE();


		if (data.battleList.Length > 0) {
			difficultyToggles = data.battleList.Select(battle => {
				var toggle = Instantiate(difficultyToggleBase);
				toggle.transform.SetParent(difficultyToggleBase.transform.parent);
				toggle.GetComponentInChildren<Text>().text = battle.difficulty;
				return toggle;
			}).ToArray();

			var index = Player.Instance.GetSession(SessionKey.JackBossDifficulty, 0);
			// The saved difficulty is clamped to the list: a saved 3 with two battles selects
			// index 1.
			index = Mathf.Clamp(index, 0, data.battleList.Length - 1);
			difficultyToggles[index].isOn = true;

			difficultyToggleBase.transform.parent.gameObject.SetActive(true);
			Destroy(difficultyToggleBase.gameObject);
		}


	}

	void onTapBattle()
	{
		// Too little charisma opens the recovery item popup instead of sending a request.
		if (data.useCharisma > Player.Instance.GetCurrentCharisma()) {
			ItemUseListPopup.CreateCpRecoveryItemPopup();
			return;
		}


		var param1 = new StringParam<long>("siteId", site.siteId);


		// Toggles exist only when the detail listed battles, which picks the boss request; the
		// chosen index is stored for the next popup.
		if (difficultyToggles == null) {
			var request = ApiClient.Instance.MakeRequest<NetworkModel.ResJackBattleUserPreparation>(param1);
			request.OnSuccess += res => {
				var param = new JackBattleLoadParameter(res);
				SceneManager.Instance.LoadScene(Scene.JackBattlePreparation, param);
			};
			StartCoroutine(request.Connect());
		}
		else {
			var request = ApiClient.Instance.MakeRequest<NetworkModel.ResJackBattleBossPreparation>(param1);
			request.OnSuccess += res => {
				// The boss response is cast so that one JackBattleLoadParameter constructor serves
				// both paths.
				var param = new JackBattleLoadParameter((NetworkModel.ResJackBattleUserPreparation)res);
				var index = difficultyToggles.FirstIndexOf(toggle => toggle.isOn);
				param.EnemyIndex = index;
				Player.Instance.SetSession(SessionKey.JackBossDifficulty, index);
				SceneManager.Instance.LoadScene(Scene.JackBattlePreparation, param);
			};
			StartCoroutine(request.Connect());
		}
	}
}
