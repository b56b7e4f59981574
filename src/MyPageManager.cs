/*
 * Drives the my page scene. Start requests the page with the saved subRev and, on success, stores
 * the response and applies its effects: revision, file deletions, SQL, ticket count. It then
 * either redirects to the login bonus or calls Show. Show fills the player data and child
 * components, then builds a MyPageShowTask of staged screens.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using System.Linq;
using UnityEngine;

public class MyPageManager : SceneBase
{
	protected override string backgroundByFileName
	{
		get
		{
			return Player.Instance.GetBackgroundFileName();
		}
	}

    [SerializeField]
	public MyPageMenu Menu;
	[SerializeField]
	private MyPageChara chara;
	[SerializeField]
	private MyPageStatus status;
	[SerializeField]
	private MyPageBannerManager bannerManager;
	[SerializeField]
	private MyPageButtonManager buttonManager;
	[SerializeField]
	private MyPageLayoutManager layoutManager;
	[SerializeField]
	private BeginnerMissionManager beginnerMissionManager;

	/// <summary>
	/// Sceneレスポンス
	/// </summary>
	private NetworkModel.ResMyPage res;

	/// <summary>
	/// アニメーションするシーンか.
	/// </summary>
	protected override bool isAnimationScene { get { return true; } }

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		// 終了演出のためのリダイレクトが必要ならトップへ遷移する
		if (JackSceneBase.ShouldRedirectForEndAnimation())
		{
			SceneManager.Instance.Redirect(Scene.JackTop, new JackTopLoadParameter(true));
			return;
		}

		// The saved revision is sent and then replaced by the response's value: send 5, receive 7,
		// and the next visit sends 7.
		var subRev = SaveManager.GetInt(SaveKey.subRev);
		var request = this.makeSceneRequest<NetworkModel.ResMyPage>(new StringParam<int>("subRev", subRev));
		request.OnSuccess += delegate (NetworkModel.ResMyPage res)
		{
			this.res = res;
			if (res.forcePopup != null)
			{
				Player.Instance.SetSession(SessionKey.MypageForcePopup, res.forcePopup);
			}

			SaveManager.SetInt(SaveKey.subRev, (int)res.subRev);

			if (res.deleteList != null)
			{
				foreach (var deleteFile in res.deleteList)
				{
					var basePath = ResourceManager.Instance.LocalFilePath;
					var deletePath = basePath + deleteFile;
					// Each listed name is appended to the local file path. The file is deleted
					// only if the result resolves strictly inside that folder; other names are
					// skipped without notice.
					if (!isInsideFolder(basePath, deletePath))
					{
						continue;
					}
					System.IO.File.Delete(deletePath);
				}
			}

			if (!string.IsNullOrEmpty(res.sql))
			{
				// The script is split on ';' with empty pieces dropped, so 'A;B;' runs A and then
				// B. The master cache is cleared after all statements have run.
				var sqls = res.sql.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
				sqls.ForEach(s =>  MasterConnector.Connection.ExecuteNonQuery(s, null));
                MasterConnector.ClearCache();
            }

			if(res.ingInfo != null)
			{
				Player.Instance.LessonTicketNum = (int)res.ingInfo.ticketNum;
			}

			// ログインボーナスがあればそちらに飛ばす
			if (res.loginBonusList != null)
			{
				LoginBonusLoadParameter param = new LoginBonusLoadParameter(res.loginBonusList.ToList());
				SceneManager.Instance.Redirect(Scene.LoginBonus, param);
				// The manager destroys itself on this path, so Show never runs for this response.
				Destroy(this.gameObject);
				// マイページにリダイレクトしてすぐ次のページに行くと、ボタンのタップ判定が残っており、
				// ボタンを押せてしまうケースがあるのでここで一瞬入力を遮断する。
				InputBlocker.Instance.Block();
				return;
			}

			this.Show();
		};

		StartCoroutine(request.Connect());
	}

	/// <summary>
	/// マイページを表示するときに各コンポーネントにレスポンスのデータをいれたりする
	/// </summary>
	public void Show()
	{
		// ステータス更新
		Copier.CopyProperty(this.res.userStatus, Player.Instance.UserStatus);

		// 背景更新
		Player.Instance.UpdateBackgrounds(this.res.background);

		this.initializeComponents();

		this.bannerManager.SetData(this.res, this.initTask);

        this.chara.SetData(this.res, this.initTask);

        // ボタンバッジ表示
        this.buttonManager.Reload();

		MyPageShowTask task = new MyPageShowTask();
		task.Setup(this, this.res);

		// Enqueued after Setup, so the first default line appears only after every staged screen
		// has called Next.
		task.Enqueue(delegate {
			this.chara.ChangeMessage(MyPageChara.MessageType.Default);
			task.Next();
		});

		// ビギナーズミッション表示
		this.beginnerMissionManager.Initialize(this.res.beginnerMission, this.res.eventInfo, task);

		// The show task is started inside the callback given to startTask rather than directly.
		startTask(delegate {
			task.Start();
            UnityAnalytics.SetAllButtons(this.gameObject);
        });
    }

	/// <summary>
	/// パスがローカルファイルのフォルダ内にあるか
	/// </summary>
	private static bool isInsideFolder(string basePath, string path)
	{
		// An empty base path means the current directory. With '/data/res/', the root is
		// '/data/res/'. '/data/res/a.png' passes, '/data/res/../x' resolves to '/data/x' and
		// fails, and the root itself fails the length check. A base path without a trailing
		// separator falls back to its parent, so '/data/res' gives '/data/'.
		string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
		bool endsWithSeparator = !string.IsNullOrEmpty(basePath) &&
			(basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) || basePath.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()));
		if (!string.IsNullOrEmpty(basePath) && !endsWithSeparator)
		{
			root = System.IO.Path.GetDirectoryName(root) ?? root;
		}
		if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
		{
			root += System.IO.Path.DirectorySeparatorChar;
		}
		string full = System.IO.Path.GetFullPath(path);
		return full.StartsWith(root, System.StringComparison.Ordinal) && full.Length > root.Length;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void initializeComponents()
	{
                    // buttonManager is initialized before Menu because Menu registers its button
                    // actions through it.
                    buttonManager.Initialize(this, res);
                    Menu.Initialize(this.buttonManager, this.res);
		this.status.Initialize(this.res);

		// イベント情報更新
		var eventInfo = this.res.eventInfo;
		if (eventInfo != null)
		{
			// EventCP always ends up non-null, but its name is set only when event info exists.
			Player.Instance.EventCP = eventInfo.eventCp ?? new NetworkModel.EventCpForMyPage();
			Player.Instance.EventCP.SetName(eventInfo.type);
		}
		else
		{
			Player.Instance.EventCP = new NetworkModel.EventCpForMyPage();
		}

		this.layoutManager.InitLayout();
	}
}
