/*
 * Builds the library scene, which shows one carousel node per character master, sorted by sort
 * name, and opens the character detail scene for the picked node. It reads the scene's load
 * parameter or makes a default one. Then it requests library data, and in the success handler it
 * creates the nodes, queues carousel and status bar setup on initTask, and only then calls
 * startTask. Before leaving, it stores the current pickup index and filter into the back
 * parameter. These are the same two values Start reads from the load parameter.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

/// <summary>
/// シーン頭に載ってるアレ
/// </summary>
public class LibraryLoadParameter : ISceneLoadParameter
{
	public int PickupIndex { get; set; }
	public ComboType FilterType { get; set; }
}

/// <summary>
/// ライブラリー
/// </summary>
public class LibraryManager : SceneBase
{
	[SerializeField] private ComboBox filter;
	[SerializeField] private LibraryPickupChara pickupChara;
	[SerializeField] private ButtonGroupManager buttonGroupManager;
	[SerializeField] private Carousel carousel;
	[SerializeField] private LibraryNode nodeBase;

	public CommandButton DecideButton { get; private set; }

	protected override Title title { get { return Title.Library; } }

	private void Start()
	{
		// With no LibraryLoadParameter passed, the scene starts at pickup index 0 with the All
		// filter.
		var param = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as LibraryLoadParameter;
		if (param == null)
		{
			param = new LibraryLoadParameter();
			param.FilterType = ComboType.All;
		}

		// Assigned only inside the request's success handler; the filter handler and the carousel
		// setup both use this array afterwards.
		LibraryNode[] nodes = null;
		// Shared by the decide button's post-animation step and a direct tap on the pickup
		// character.
		var goLibraryCharacter = new Action(() =>
		{
			param.PickupIndex = carousel.PickupIndex;
			param.FilterType = filter.Item.Type;
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeBackParameter(param);

			var node = carousel.PickupNode as LibraryNode;
			var p = new LibraryCharacterLoadParameter(node.Master);
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.LibraryCharacter, p, false, false);
		});

		buttonGroupManager.AddButtonGroup(initTask, new Action<CommandButton>[]
		{
			button =>
			{
				DecideButton = button;
				button.ChangeType(Title.Library, MessageID.ButtonLabelDecide);
				button.ButtonTapped += button.PlayAnimation;
				button.AfterAnimation += () =>
				{
					// Subscribes button.Show to the scene manager's abort event before loading, so
					// an aborted load calls it.
					SingletonMonoBehaviour<SceneManager>.Instance.OnAbortLoad += button.Show;
					goLibraryCharacter();
				};
			}
		});

		pickupChara.Button.onClick.AddListener(() =>
		{
			// A tap on the pickup follows the decide button's enabled state, which
			// LibraryNode.Pickup sets per character.
			if (DecideButton.IsEnabled)
			{
				goLibraryCharacter();
				SoundManager.Instance.PlaySE(SE.ButtonTap, false);
			}
		});

		filter.Initialize(ComboCategory.LibraryFilter, param.FilterType);
		filter.OnItemChange += item =>
		{
			var filterFunc = item.GetNameFilter();
			nodes.ForEach(n => n.gameObject.SetActive(filterFunc(n.Master)));

			// After refiltering, both side preview images are cleared (LibraryNode.Update repaints
			// them), and the carousel jumps to its first node.
			pickupChara.Left.color = Color.clear;
			pickupChara.Right.color = Color.clear;
			carousel.MovePickup(Carousel.MoveDir.First);
		};

		var request = makeSceneRequest<ResLibraryMain>();
		request.OnSuccess += res =>
		{
			// This local shadows the field; it uses the combo box's current item to set each new
			// node's initial visibility.
			var filter = this.filter.Item.GetNameFilter();
			nodes =
				MasterBase<CharacterMaster>.Load().OrderBy(m => m.SortName).Select(chara =>
				{
					var node = Instantiate(nodeBase);
					// Null for characters missing from the response list; LibraryNode treats null
					// info as a locked entry.
					var info = res.libraryCharacterList.FirstOrDefault(c => c.characterId == chara.CharacterId);
					node.Initialize(this, initTask, chara, info);
					node.gameObject.SetActive(filter(chara));

					return node;
				}).ToArray();

			// Queued after the texture loads that each node's Initialize adds to initTask, then
			// calls Next to let the queue continue.
			initTask.Enqueue(() =>
			{
				carousel.Initialize(nodes, param.PickupIndex, false);
				carousel.OnMoveEnd += pickupChara.MoveEnd;
				initTask.Next();
			});

			StatusBar.CreateInstance(initTask, status =>
			{
				status.transform.SetParent(transform, false);
				status.AddItem(StatusItem.Type.CollectedIdol, res.userLibraryNum, res.totalLibraryNum);
			});

			startTask();
		};

		StartCoroutine(request.Connect());
	}
}
