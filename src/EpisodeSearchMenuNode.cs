/*
 * Episode search tab node that loads its icon into the button's sprite and tints a cover image to
 * show whether it is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class EpisodeSearchMenuNode : TabListMenuNode
{
	// アイコンの選択時のカバー（白）
	[SerializeField]
	Image iconCoverImage;

	// アイコン選択の色
	[SerializeField]
	Color32[] iconCoverColors;


	/// <summary>
	/// TabListMenuNodeからOverride
	/// </summary>
	/// <param name="task">Task.</param>
	/// <param name="button">Button.</param>
	/// <param name="path">Path.</param>
	protected override void setTexture( TaskQueue task, Button button, string path )
    {
        // The sprite is replaced when the queued load completes, not immediately.
        task.EnqueueLoadTexture( path, t => button.image.sprite = t.ToSprite() );
    }

	/// <summary>
	/// bool.GetHashCode gives 1 for true and 0 for false, so iconCoverColors needs index 0 for
	/// inactive and index 1 for active.
	/// </summary>
	public override void SetActive( bool isActive )
    {
        base.SetActive( isActive );

        // アクティブ状態に応じてアイコンの選択色の白を切り替え
        iconCoverImage.color = iconCoverColors[isActive.GetHashCode()];
    }

}
