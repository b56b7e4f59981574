/*
 * Owns the shared SQLite master connection and manages cache lifetime for the MasterBase types.
 * LoadAsync warms five common tables on a worker thread. ClearCache stops that work, drops every
 * listed cache and the player's per-card and per-item master caches, then starts the preload
 * again. The abort flag and thread reference are the state the two methods share. ClearCache waits
 * on the thread LoadAsync stored, so LoadAsync must run first.
 */
using Donuts;
using Donuts.Common;
using System.Threading;
using UnityEngine;

public static class MasterConnector
{
    /// <summary>
    /// Opened when the class is first used and shared by every MasterBase load, including the
    /// worker thread.
    /// </summary>
    public static SqliteDatabase Connection = new SqliteDatabase("mst.7th");
    private static Thread loadThread;
    private static bool loadAbortFlag;

    /// <summary>
    /// Preloads the most used tables on a background thread. The flag is checked between tables so
    /// a clear can stop the remaining loads; ClearCache waits for a table already in progress.
    /// </summary>
    public static void LoadAsync()
    {
        // Reset here because ClearCache leaves the flag set; otherwise the new preload would stop
        // after its first table.
        loadAbortFlag = false;
        loadThread = new Thread(() =>
        {
            // Each Load fills that type's static cache, so later main-thread calls return without
            // querying.
            MasterBase<CardMaster>.Load();
            if (loadAbortFlag) { return; }

            MasterBase<CardMessageMaster>.Load();
            if (loadAbortFlag) { return; }
            
            MasterBase<SkillMemberMaster>.Load();
            if (loadAbortFlag) { return; }

            MasterBase<CharacterVoiceMaster>.Load();
            if (loadAbortFlag) { return; }

            MasterBase<ScenarioMaster>.Load();
            if (loadAbortFlag) { return; }
        });
        loadThread.Start();
    }

    public static void ClearCache()
    {
        // Set first so the running preload stops after its current table; the wait lets that table
        // finish before the caches are emptied, so it can't refill them.
        loadAbortFlag = true;
        while (loadThread.IsAlive) ;
        // Cards and items the player holds have their own master caches, cleared only while logged
        // in.
        if (Player.Instance.IsLoggedIn)
        {
            Player.Instance.UserCardList.ForEach(c => c.ClearMasterCache());
            Player.Instance.UserItemList.ForEach(i => i.ClearMasterCache());
        }
        // Each type listed here rereads its table on the next Load; a type left off the list keeps
        // its old rows.
        MasterBase<ComboMaster>.ClearCache();
        MasterBase<EvolutionMaster>.ClearCache();
        MasterBase<CardTypeMaster>.ClearCache();
        MasterBase<RarityMaster>.ClearCache();
        MasterBase<UserLevelMaster>.ClearCache();
        MasterBase<CollectionItemMaster>.ClearCache();
        MasterBase<ShopItemDetailMaster>.ClearCache();
        MasterBase<LoginBonusCoordinateMaster>.ClearCache();
        MasterBase<LoginBonusDetailMaster>.ClearCache();
        MasterBase<ItemMaster>.ClearCache();
        MasterBase<CardLevelMaster>.ClearCache();
        MasterBase<SkillMemberMaster>.ClearCache();
        MasterBase<SkillLeaderMaster>.ClearCache();
        MasterBase<LegendScenarioMaster>.ClearCache();
        MasterBase<CollectionSetMaster>.ClearCache();
        MasterBase<CardMessageMaster>.ClearCache();
        MasterBase<MapIconMaster>.ClearCache();
        MasterBase<VoiceDownloadMaster>.ClearCache();
        MasterBase<ShopItemMaster>.ClearCache();
        MasterBase<CardMaster>.ClearCache();
        MasterBase<CharacterVoiceMaster>.ClearCache();
        MasterBase<LiveSkillLeaderMaster>.ClearCache();
        MasterBase<LiveSkillMemberMaster>.ClearCache();
        MasterBase<LegendMaster>.ClearCache();
        MasterBase<CharacterMaster>.ClearCache();
		MasterBase<CharacterMotionMaster>.ClearCache();
        MasterBase<AcbNameMaster>.ClearCache();
        MasterBase<ScenarioMaster>.ClearCache();
        MasterBase<ScenarioReleaseMaster>.ClearCache();
        MasterBase<KeyValueMaster>.ClearCache();
        MasterBase<PrizeshopItemMaster>.ClearCache();
        MasterBase<ProduceCampaignMaster>.ClearCache();
        MasterBase<NnlivePanicMaster>.ClearCache();
        MasterBase<UnitPriceMaster>.ClearCache();
        MasterBase<TitleReplaceMaster>.ClearCache();
        MasterBase<GearbattleChartMaster>.ClearCache();
        MasterBase<StoryMaster>.ClearCache();
        MasterBase<DailyStoryMaster>.ClearCache();
        MasterBase<StoryEpisodeMaster>.ClearCache();
        MasterBase<StoryRewardMaster>.ClearCache();
		MasterBase<LiveChartNewMaster>.ClearCache();
        MasterBase<LiveMusicMaster>.ClearCache();
        MasterBase<LiveRewardMaster>.ClearCache();
        MasterBase<ExlivePanicRuleMaster>.ClearCache();
        MasterBase<ExliveLimitConditionMaster>.ClearCache();
        MasterBase<IngOrnamentMaster>.ClearCache();
        MasterBase<IngPersonalLevelMaster>.ClearCache();
        MasterBase<IngPrivateLessonMaster>.ClearCache();
        MasterBase<JackCharacterMaster>.ClearCache();
        MasterBase<JackTeamMaster>.ClearCache();
        MasterBase<JackBattleGimmickMaster>.ClearCache();
		MasterBase<JackSiteMaster>.ClearCache();
		MasterBase<JackLineMaster>.ClearCache();
        MasterBase<MissionBeginnerMaster>.ClearCache();
        
        // Refills the five common tables from the current database.
        LoadAsync();
    }
}
