/*
 * Plays the battle's opening animation, showing both leaders' illustrations and opening lines.
 * Initialize queues loading of the player and enemy leader illustrations into fields and fills
 * both text labels. Play must run after those loads finish: it puts the textures into the sprite's
 * slots, restarts the animation and registers frame events that toggle each label. When the
 * animation finishes, the phase reports completion through onFinish, and destroyAnimations hides
 * the sprite and this phase's object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleBeginningPhase : BattlePhase
{
	[SerializeField] private SsSprite	ssBeginning;
	[SerializeField] private Text		playerText;
	[SerializeField] private Text		enemyText;
	
    /// <summary>
    /// Image ranges on ssBeginning that receive the leader texture through SetTextureOfImage, one
    /// range per side.
    /// </summary>
    private readonly SsIndices PlayerCharaShadowIndex = new SsIndices(0, 6);
    private readonly SsIndices EnemyCharaShadowIndex = new SsIndices(10, 6);

    private Texture2D playerLeaderImage;
    private Texture2D enemyLeaderImage;

    /// <summary>
    /// Animation frames at which the opening lines appear and disappear. Each label stays visible
    /// for 21 frames (89 - 68 and 150 - 129), and the enemy line appears 40 frames after the player
    /// line is hidden.
    /// </summary>
    private enum EventFrame
	{
        ShowPlayerText = 68,
        HidePlayerText = 89,
        ShowEnemyText = 129,
        HideEnemyText = 150
    }

    private enum SsSpriteIndex
	{
        CharaMine		= 7,
        CharaEnemy		= 1,
        CharaMineSmall	= 8,
        CharaEnemySmall	= 2,
        PlayerBaloon	= 5,
        EnemyBaloon	= 9
    }

	
	/// <summary>
	/// The load callbacks only store each texture in its field, so the fields stay null until the
	/// queue has run those steps. Both label texts come from entry 6 of the leader card's message
	/// list, so each list needs at least seven entries.
	/// </summary>
	public override void Initialize(TaskQueue queue)
	{
		// load leader textures
        var playerLeaderCard = this.manager.Battle.playerUnit.LeaderCardMaster;
        var enemyLeaderCard = this.manager.Battle.enemyUnit.LeaderCardMaster;

        queue.EnqueueLoadTexture(playerLeaderCard.GetStandUpIllustFileName(),
									pi => this.playerLeaderImage = pi);
        queue.EnqueueLoadTexture(enemyLeaderCard.GetStandUpIllustFileName(),
									ei => this.enemyLeaderImage = ei);

        // set text
        this.playerText.text	= playerLeaderCard.CardMessageMasterList[6].Message;
        this.enemyText.text		= enemyLeaderCard.CardMessageMasterList[6].Message;
	}

	public override void Play()
	{
		this.ssBeginning.gameObject.SetActive(true);

        // The player leader texture goes into the large and small character slots and the shadow
        // range; the enemy block below repeats this with its own slots.
        this.ssBeginning.SetTextureAtIndex(
            (int)SsSpriteIndex	.CharaMine, this.playerLeaderImage, false);
        this.ssBeginning.SetTextureAtIndex(
            (int)SsSpriteIndex.CharaMineSmall, this.playerLeaderImage, false);
        this.ssBeginning.SetTextureOfImage(
            this.PlayerCharaShadowIndex, this.playerLeaderImage);

        this.ssBeginning.SetTextureAtIndex(
            (int)SsSpriteIndex.CharaEnemy, this.enemyLeaderImage, false);
        this.ssBeginning.SetTextureAtIndex(
            (int)SsSpriteIndex.CharaEnemySmall, this.enemyLeaderImage, false);
        this.ssBeginning.SetTextureOfImage(
            this.EnemyCharaShadowIndex, this.enemyLeaderImage);

        // Set before Replay so that the end of this run reaches onFinish.
        this.ssBeginning.AnimationFinished = _ => this.onFinish();
        this.ssBeginning.Replay();

		// Both balloon slots are given a null texture after the replay starts.
		this.ssBeginning.SetTextureAtIndex((int)SsSpriteIndex.PlayerBaloon, null, false);
        this.ssBeginning.SetTextureAtIndex((int)SsSpriteIndex.EnemyBaloon, null, false);

        // Frame events come in pairs for each side: the first frame shows the label and the second
        // hides it.
        this.ssBeginning.AddFrameEvent((int)EventFrame.ShowPlayerText, () =>
		{
			this.playerText.gameObject.SetActive(true);
		});
        this.ssBeginning.AddFrameEvent((int)EventFrame.HidePlayerText, () =>
		{
			this.playerText.gameObject.SetActive(false);
		});
        this.ssBeginning.AddFrameEvent((int)EventFrame.ShowEnemyText, () =>
		{
			this.enemyText.gameObject.SetActive(true);
		});
        this.ssBeginning.AddFrameEvent((int)EventFrame.HideEnemyText, () =>
		{
			this.enemyText.gameObject.SetActive(false);
		});
	}
	
	
	protected override void destroyAnimations()
	{
		this.ssBeginning.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
	}
}
