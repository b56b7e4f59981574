using System;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

public class BackgroundManager : SingletonMonoBehaviour<BackgroundManager>
{
	[SerializeField]
	GameObject triangSsa;

	[SerializeField]
	GameObject bgCanvas;

	RawImage bgRaw;

	public bool IsReady{ get; private set; }

	void Start()
	{
		bgRaw = bgCanvas.GetComponent<RawImage>();
		IsReady = true;
	}

	/// <summary>
	/// Sets the background.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="callback">Callback.</param>
	public void SetBackground( Background name, Action callback = null )
	{
		// None clears the texture but still shows the canvas and runs the callback at once,
		// without a load.
		if( name == Background.None ) {
			bgRaw.texture = null;
			bgCanvas.SetActive( true );
			if( null != callback )  {
				callback(); }
			return; }
		SetBackground( name.GetFileName(), callback );
	}

	/// <summary>
	///     ファイル名を指定して背景画像を設定する
	/// </summary>
	/// <param name="fileName">背景画像のファイル名</param>
	/// <param name="callback">設定完了時に呼ばれる</param>
	public void SetBackground( string fileName, Action callback = null )
	{
		// The texture and canvas change only once loading completes, and the callback runs after
		// that.
		ResourceManager.Instance.LoadTexture( fileName, tex => {
			bgRaw.texture = tex;
			bgCanvas.SetActive( true );
			if( null != callback )  {
				callback(); }
		} );
	}
    
	/// <summary>
	/// Activates the triangles.
	/// </summary>
	public void ActivateTriangles()
	{
		triangSsa.SetActive( true );
	}

	/// <summary>
	/// Deactivates the triangles.
	/// </summary>
	public void DeactivateTriangles()
	{
		triangSsa.SetActive( false );
	}

	/// <summary>
	/// Activates the background.
	/// </summary>
	public void ActivateBackground()
	{
		bgCanvas.SetActive( true );
	}

	/// <summary>
	/// Deactivates the background.
	/// </summary>
	public void DeactivateBackground()
	{
		bgCanvas.SetActive( false );
	}
}
