using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Donuts;
using Crypt = Donuts.Crypt;
using Donuts.Network;
using UnityEngine;
using Donuts.Common;
using Donuts.Datas;

/// <summary>
/// Resourceのロードを管理するクラス
/// </summary>
public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
{
	/// <summary>
	/// Used only as the fallback texture when a file cannot be loaded; LoadTexture reads its
	/// texture on error, so it must be assigned in the inspector.
	/// </summary>
	[SerializeField]
	private Sprite dummySprite;

	private Cache cache; //キャッシュ保存対象

	private readonly string EncryptionFileExtension = ".enc"; // 暗号化されたhファイルの拡張子

	// Where missing resources are downloaded from: the setting GAME_RESOURCE_URL when it is set (the host points it
	// at the server stand-in on this machine), else the server the game names.
	static string ResourceServerUrl
	{
		get { return Environment.GetEnvironmentVariable("GAME_RESOURCE_URL") ?? "https://resource-api.example/resource/us-dev/Download/"; }
	}

	private void Awake()
	{
		//ダウンロードしたデータのディレクトリ設定
		LocalFilePath = Application.persistentDataPath + "/download/";
		// CreateDirectory does nothing when the folder already exists, so this is safe on every
		// launch; it must run before any download writes into it.
		Directory.CreateDirectory(this.LocalFilePath);

		cache = new Cache(this); //キャッシュ保存対象クラスのインスタンス生成
	}

	//ローカル(Application.persistentDataPath+"/download/")からファイルを読み込んでAction<WWW>を実行するメソッド
	private IEnumerator loadFromLocal(string fileName, Action<WWW> callback)
	{
		// Lookup order is downloaded copy, then StreamingAssets, then a fresh server download that
		// is also saved locally.
		WWW www = new WWW(ResourceManager.GetFileUrl() + GetFilePath(fileName)); //指定したファイルをロード
		yield return www;

		// ロード失敗時、StreamingAssetsから読み込む
		if (www.bytes.Length == 0 && !fileName.IsNullOrWhiteSpace())
		{
			Debug.Log("NotFound ServerData: "+fileName);
			// The StreamingAssets fallback is only tried when the file name is not blank; a blank
			// name goes straight to the callback with the empty result.
			www = new WWW(Application.streamingAssetsPath + "/" + fileName);

			yield return www;

			// ロード失敗時StreamingAssetから取得する、それでも失敗したら
			if (www.bytes.Length == 0)
			{
				//通信待ち開始
				InputBlocker.Instance.BlockWithDownLoading();
				Debug.Log("リソース再ダウンロード ["+fileName+"] from ServerCDN");

				string serverUrl = ResourceServerUrl;
				//サーバから再ダウンロード

				//ダウンロード中にエラーが出たら待ちますが、アプリは続ける仕様にしたいのでリトライ付
				yield return StartCoroutine(DownloadResource(serverUrl + fileName, delegate(WWW www2)
				{
					//localに保存
					if (string.IsNullOrEmpty(www2.error))
					{
						// Only error-free responses are written to disk; a 40x response still
						// reaches the callback but leaves no local file.
						File.WriteAllBytes(LocalFilePath + fileName, www2.bytes);
					}
					callback(www2);
				}));

				//通信待ち終了
				InputBlocker.Instance.Release();
				// Skips the final callback below, since the download delegate has already invoked
				// it once.
				yield break;
			}
		}
		
		// Reached on local or StreamingAssets success, or with an empty result; callers must check
		// bytes and error themselves.
		callback(www); //ロードしたファイルを指定したコールバックで処理
	}

	/// <summary>
	/// 指定したファイルをロードする
	/// </summary>
	/// <param name="path">ファイルパス</param>
	/// <param name="callback">ロードしたファイルを指定したコールバックで処理</param>
	/// <param name="onProgress">ロード途中に実行する処理</param>
	/// <returns></returns>
	// MEMO: ダウンロード中にエラーが出たら待ちますが、アプリは続ける仕様なのでリトライ付き
	public IEnumerator DownloadResource(string path, Action<WWW> callback, Action<WWW> onProgress = null, bool showErrorPopup = false, bool showLoading = false)
	{
		// showLoading: the busy indicator stays on until the file has arrived.
		if (showLoading) ConnectingManager.Instance.Activate();
		string[] domains = {
			"http://dev-api.example/"
		};
		// Loops until one request succeeds or returns a 40x status, so a persistent network
		// failure keeps this coroutine running forever.
		for (; ; )
		{
			// リトライ用ループ
			foreach (string domain in domains)
			{
				Debug.LogWarning("Download : " + path);

				// The using block disposes the request as soon as the callback returns, so
				// callbacks must copy bytes or text they need later.
				using (WWW www = ApiClient.Instance.CreateWWW(path))
				{
					if (onProgress != null)
					{
						// ロード途中
						while (www.isDone == false)
						{
							onProgress.Invoke(www);
							yield return null;
						}
					}
					else
					{
						yield return www; //指定したファイルをロード
					}

					// statusCode 40x系のエラー(FileNotFoundなど)はリトライ不要、CDNから落とすだけ
					if (string.IsNullOrEmpty(www.error) || getStatusCode(www).StartsWith("40"))
					{
						if (showLoading) ConnectingManager.Instance.Deactivate();
						callback(www); //ロードしたファイルを指定したコールバックで処理
						yield break;
					}
				}
			}

			// 接続に失敗したら、0.5秒に再接続を試みる
			if (showErrorPopup)
			{
				bool wait = true;
				// With the popup the retry waits for the player to press OK instead of the fixed
				// delay.
				SimplePopup.OkMessageWindow(MessageID.DownloadFileFailed, () => wait = false);
				while (wait)
				{
					yield return null;
				}
			}
			else
			{
				yield return new WaitForSeconds(DownloadRetryTime);
			}
		}
	}
	
	/// <summary>
	/// Returns the second token of the STATUS header, e.g. "HTTP/1.1 404 Not Found" gives "404"; an
	/// empty string when the header is missing.
	/// </summary>
	private string getStatusCode(WWW www)
	{
		Dictionary<string, string> headers = www.responseHeaders;
		// http responseからstatusCodeを探す
		if (headers != null && headers.ContainsKey("STATUS"))
		{
			string[] items = headers["STATUS"].Split(' ');		// ["HTTP/1.1", "400", ...]
			if (1 < items.Length)
			{								// Statuscode は2番がめ
				return items[1];			// 400
			}
		}

		return string.Empty;					// 失敗
	}

	// リソースフォルダからファイルを読み込んでAction<ResourceRequest>を実行するメソッド
	private IEnumerator loadFromResources<T>(string filePath, Action<ResourceRequest> callback) where T : UnityEngine.Object
	{
		ResourceRequest req = Resources.LoadAsync<T>(filePath);
		yield return req;
		callback(req); //ロードしたファイルを指定したコールバックで処理
	}

	/// <summary>
	/// リソースフォルダからファイルをロードする
	/// </summary>
	/// <typeparam name="T">ロードしたファイルを指定の型にキャスト</typeparam>
	/// <param name="filePath">ファイルパス</param>
	/// <param name="callback">ロードしたファイルを指定の型にキャストしたものを処理</param>
	public void LoadFromResources<T>(string filePath, Action<T> callback) where T : UnityEngine.Object
	{
		// The type name is part of the key so the same path loaded as different asset types gets
		// separate cache entries.
		string key = "[" + typeof(T) + "]" + filePath; //ロードするファイルの型を条件に付与
		if (!cache.Get<T>(key, callback)) //キャッシュを探して当たらなかった場合
		{
			//Resourcesフォルダからファイルをロード
			StartCoroutine(this.loadFromResources<T>("Images/" + filePath, delegate(ResourceRequest req)
			{
				T resource = req.asset as T;
				// A failed load is cached as null, so later calls for the same key get null
				// without retrying.
				cache.Set(key, resource); //キャッシュに保存
				callback(resource); //ロードしたファイルを指定の型にキャストしたものを処理
			}));
		}
	}
	/// <summary>
	/// 指定したファイルをTexture2D型でロードする
	/// </summary>
	/// <param name="fileName">Textureのファイル名</param>
	/// <param name="callback">TConvert2D型でロードしたファイルを処理</param>
	/// <param name="size">Textureのサイズ</param>
	public void LoadTexture(string fileName, Action<Texture2D> callback, float size = 1)
	{
		// Size is in the key, so the same file at scale 1 and 0.5 is cached as two textures.
		string key = "[Texture]" + fileName + "|" + size; //ロードするファイルのサイズを条件に付与
		if (!cache.Get<Texture2D>(key, callback)) //キャッシュを探して当たらなかった場合
		{
			StartCoroutine(this.loadFromLocal(fileName, delegate(WWW www)
			{
				/* 
				www.texture 以外の画像取得方法
				---
				www.texture は 特定の条件で 実行するたびに 強制終了 するため
				www.bytesのみを取得し、Texture2Dは自前で生成するように処理を変更する
				ref: http://stackoverflow.com/questions/30958427/unity-wwwtexture-throws-security-exception-with-unity-web-player
				*/
				Texture2D tex;

				if (!string.IsNullOrEmpty(www.error) || www.bytes.Length == 0) // file is not found
				{
					// The shared dummy texture itself is returned, so the name and wrap mode set
					// below also change the dummy sprite's texture.
					tex = dummySprite.texture;
				}
				// 暗号化していない場合
				else if (Path.GetExtension(fileName) != EncryptionFileExtension)
				{
					if (size == 1)
					{
						// At scale 1 a non-readable texture is used, which saves memory but cannot
						// be read back on the CPU.
						tex = www.textureNonReadable;
					}
					else
					{
						tex = www.texture;
						tex.Resize(size);
					}
				}
				else 
				{
					// 新規作成する
					tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
					// 暗号化が施された画像の場合
                    byte[] decrypted = Crypt.Manager.Decrypt<byte[]>(www.bytes);
					tex.LoadImage(decrypted);
					if (size != 1)
					{
						tex.Resize(size);
					}
				}

				// The name is set after loading so cached textures can be traced back to their
				// source file.
				tex.name = fileName;
				tex.wrapMode = TextureWrapMode.Clamp;
				cache.Set(key, tex); //キャッシュに保存
				callback(tex); //ロードしたファイル処理
			}));
		}
	}

	/// <summary>
	/// 指定したファイルをString型でロードする
	/// </summary>
	/// <param name="fileName">テキストのファイル名</param>
	/// <param name="callback">String型でロードしたファイルを処理</param>
	public void LoadText(string fileName, Action<string> callback)
	{
		string key = "[Text]" + fileName; //ロードするファイルの型を条件に付与
		if (!cache.Get<string>(key, callback)) //キャッシュを探して当たらなかった場合
		{
			//ローカルディレクトリからファイルをロード
			StartCoroutine(this.loadFromLocal(fileName, delegate(WWW www)
			{
				// On a download error null is cached and passed on, so the failure sticks until
				// ClearCache.
				string text = null;

				// ダウンロードしたデータが不完全な場合はスルー
				if (!string.IsNullOrEmpty(www.error)) {
					
				}
				// 暗号化していない場合
				else if (Path.GetExtension(fileName) != EncryptionFileExtension)
				{
					text = www.text;
				}
				else 
				{
					// 暗号化が施されている場合
					byte[] decrypted = Crypt.Manager.Decrypt<byte[]>(www.bytes);
					text = System.Text.Encoding.UTF8.GetString(decrypted);
				}

				cache.Set(key, text); //キャッシュに保存
				callback(text); //ロードしたファイル処理
			}));
		}
	}

	/// <summary>
	/// プレハブをインスタンス生成する
	/// </summary>
	/// <param name="prefabName">GameObject型のプレハブ</param>
	/// <param name="callback">GameObject型のインスタンターに対する処理</param>
	public void InstantiatePrefab(string prefabName, Action<GameObject> callback)
	{
		// The cache stores the prefab asset, never an instance, so each cache hit still gets a new
		// copy.
		if(!cache.Get<GameObject>("[Prefab]" + prefabName, obj => { callback(Instantiate(obj)); })) //キャッシュを探して当たらなかった場合
		{
			StartCoroutine(this.instantiatePrefab<GameObject>(prefabName, callback));
		}
	}

	/// <summary>
	/// プレハブをインスタンス生成する
	/// </summary>
	/// <typeparam name="T">UnityEngine.MonoBehaviourのみ</typeparam>
	/// <param name="prefabName">T型のプレハブ</param>
	/// <param name="callback">T型のインスタンターに対する処理</param>
	public void InstantiatePrefab<T>(string prefabName, Action<T> callback) where T : UnityEngine.MonoBehaviour
	{
		if (!cache.Get<T>("[Prefab]" + prefabName,(obj => { callback(Instantiate(obj));}))) //キャッシュを探して当たらなかった場合
		{
			StartCoroutine(this.instantiatePrefab<T>(prefabName, callback));
		}
	}

	private IEnumerator instantiatePrefab<T>(string prefabName, Action<T> callback) where T : UnityEngine.Object
	{
		//PrefabsフォルダからT型のプレハブをロード
		ResourceRequest req = Resources.LoadAsync<T>("Prefabs/" + prefabName);
		yield return req;
		// A hard cast: a missing prefab gives null here and Instantiate then throws.
		T obj = (T)req.asset;
		cache.Set("[Prefab]" + prefabName, obj); //キャッシュに保存
		var Obj = Instantiate(obj);

		callback(Obj); //プレハブをインスタンス生成
	}

	/// <summary>
	/// JSONファイルを指定した型でロードする
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="fileName">JSONファイル名</param>
	/// <param name="callback">指定した型のJSONデータに対する処理</param>
	public void LoadJson<T>(string fileName, Action<T> callback)
	{
		// 暗号化されていない対象のJsonに対してExtensionを付与する
		if (Path.GetExtension(fileName) != EncryptionFileExtension) 
		{
			// Plain files are looked up with ".json" added; encrypted names keep their ".enc" name
			// unchanged.
			fileName += ".json";			
		}

		//ローカルディレクトリからファイルをロード
		LoadText(fileName, delegate(string text)
		{
			//Textを指定した型にパースして処理
			T masterData = Json.Parse<T>(text);
			callback(masterData);
		});
	}


	/// <summary>
	/// キャッシュをクリアする
	/// </summary>
	public void ClearCache()
	{
		cache.ClearCache();
	}

	/// <summary>
	/// ファイルが存在するか
	/// </summary>
	public bool FileExists(string fileName)
	{
		bool exists = false;

		// Only the download folder is checked; files that exist only in StreamingAssets count as
		// missing.
		return exists || File.Exists(LocalFilePath + fileName);
	}
	
	/// <summary>
	/// ローカルディレクトリから取得する際のファイルパスを取得
	/// </summary>
	/// <param name="fileName">ファイル名</param>
	/// <returns>指定ファイルのローカルディレクトリ</returns>
	public string GetFilePath(string fileName)
	{

		string saveDir = LocalFilePath;
		
		return saveDir + fileName;
	}
	
	public static string GetFileUrl()
	{
		return  "file://";
	}
	
	public string LocalFilePath { get; private set; } //ローカルのディレクトリパス

	// 使用しているSaveKeyを判定
	private SaveKey revkey
	{
		get 
		{ 
			// Tutorial and normal play keep separate revision numbers.
			return TutorialManager.Instance.InTutorial ? SaveKey.tutorialrev : SaveKey.rev; 
		}
	}

	/// <summary>
	/// 最新のRevision
	/// </summary>
	/// <value>The revision.</value>
	public int Revision
	{
		get
		{
			return SaveManager.GetInt(revkey);
		}
		set
		{
			//ライトのデータを最新に更新
			SaveManager.SetInt(revkey, value);
			// Every update also writes the tutorial revision, so during normal play both keys move
			// together.
			SaveManager.SetInt(SaveKey.tutorialrev, value);
		}
	}

	// これは通信のリトライ時間です
	private const float DownloadRetryTime = 0.5f;
}
