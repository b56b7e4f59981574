/*
 * Keeps one in-memory copy of the player's game state. Create fills it from the login response,
 * and small add, remove and update calls then keep it in step, most of them by building a new
 * array. Every ornament change ends by recomputing ornament effects for all character masters, so
 * equipment and effects stay in agreement. A session dictionary carries values between screens,
 * keyed by SessionKey. Charisma and recovery timers are derived from server timestamps measured
 * against the current Unix time.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Donuts;
using NetworkModel;
using System;
using StoryPlayer;
using Donuts.Common;


// ゲーム進行中に必要な情報は全てこのクラスのメンバにしておく。
public class Player : SingletonBase<Player> {
	private Dictionary<SessionKey, object> session = new Dictionary<SessionKey, object>();
	
	/// <summary>
	/// Options are loaded once per instance and written straight back before anything else reads
	/// them.
	/// </summary>
	public Player () {
		// 初回ロード取得
		Option = Option.Load();
		Option.Save();

		EventCP = new EventCpForMyPage();
	}
	
	public bool IsLoggedIn { get; private set; }
	public UserStatus UserStatus { get; private set; }
	public UserCard[] UserCardList { get; private set; }
	public UserCardPotential[] UserCardPotential { get; private set; }
	public UserCardSell UserCardSell { get; private set; }
	public UserUnit[] UserUnitList { get; private set; }
	public UserEventUnit[] UserEventUnitList { get; private set; }
	public UserItem[] UserItemList { get; private set; }
	public long CharismaRecoverySecond { get; private set; }
	public NetworkModel.Background[] Backgrounds{ get; private set; }
	public Option Option { get; private set; }
	public SaveData SaveData { get; private set; }
	public DownloadConfig DownloadConfig { get; set; }
	public EventCpForMyPage EventCP { get; set; }
	public UserOrnament[] UserOrnamentList { get; set; }
	/// <summary> チケット保持数 </summary>
	public int LessonTicketNum { get; set; }
	
	/// <summary>
	/// Must run before most other members, because they read UserStatus and the lists assigned
	/// here. IsLoggedIn only turns true at the end. A null saveData keeps the earlier SaveData.
	/// </summary>
	public void Create(ResLogin login, SaveData saveData = null) {
		// Each listed ID drops its saved first-view flag, whose key is the flag name followed by
		// the ID.
		if(login.deleteFirstViewList != null) {
			foreach(long cid in login.deleteFirstViewList) {
				SaveManager.DeleteKey(SaveKey.FirstViewFlag.ToString() + cid);
			}
		}
		
		UserStatus = login.userStatus;
		UserCardList = login.userCardList;
		UserCardPotential = login.userCardPotential;
		UserCardSell = login.userCardSell;
		UserUnitList = login.userUnitList;
		UserItemList = login.userItemList;
		CharismaRecoverySecond = login.charismaRecoverySecond;
		UserOrnamentList = login.userOrnamentList;
		// A missing event unit list becomes a one-element dummy array, so UpdateEventUserList has
		// an index 0 to write.
		UserEventUnitList = login.userEventUnitList ?? new[]{UserEventUnit.CreateDummy()};
		DownloadConfig = login.downloadConfig;
		
		if(saveData != null) {
			this.SaveData = saveData;
		}
		
		// Notification
		Option.Notification.Request		= UserStatus.raidRequestFlg;
		Option.Notification.PrivateLesson = UserStatus.privateLessonFlg;
		Option.Notification.Greeting	= UserStatus.greetingFlg;
		Option.Notification.Gacha		= UserStatus.gachaChanceVariationFlg;
		
		// Each in-progress character gets its level effect refreshed, and a tension of 100 or more
		// counts as max.
		login.ingCharacterList.ForEach(c => {
			c.Master.IngEffect.UpdateLevelEffect(c.ingLevel);
			c.Master.IngEffect.IsTensionMax = c.tension >= 100;
		});
		
		updateOrnamentEffects();

		IsLoggedIn = true;
	}
	
	/// <summary>
	/// Adds one point per CharismaRecoverySecond elapsed since charismaRecoveryTime, then clamps
	/// the result to 0 through maxCharisma. For example, charisma 10 with 240 seconds elapsed at 60
	/// seconds per point gives 10 + 4 = 14.
	/// </summary>
	public long GetCurrentCharisma() {
		var elapsedTime = Utility.GetUnixTime() - UserStatus.charismaRecoveryTime;
		var recoveredCharisma = UserStatus.charisma + elapsedTime / CharismaRecoverySecond;
		return (long)Mathf.Clamp(recoveredCharisma, 0, UserStatus.maxCharisma); 
	}
	
	/// <summary>
	/// When auto-lock is not Off, incoming cards of Gold rarity or above with cost below 999 are
	/// locked before being appended.
	/// </summary>
	public void AddCards(UserCard[] userCards, bool useAutoLock = true) {
		if(useAutoLock && this.Option.Game.AutoLockTarget != (int)Option.AutoLockRarity.Off) {
			userCards.Where(c => {
				var master = c.Master;
				return master.Rarity >= global::Rarity.Gold && master.Cost < 999;
			}).ForEach(c => { c.Locked = true; });
		}
		
		var list = this.UserCardList.ToList();
		list.AddRange(userCards);
		this.UserCardList = list.ToArray();
	}
	
	/// <summary>
	/// Removes every card whose userCardId matches. RemoveCards does the same for a set of IDs.
	/// </summary>
	public void RemoveCard(UserCard userCard) {
		this.UserCardList = this.UserCardList.Where(c => c.userCardId != userCard.userCardId).ToArray();
	}
	
	public void RemoveCards(long[] userCardIds) {
		this.UserCardList = this.UserCardList.Where(c => !userCardIds.Contains(c.userCardId)).ToArray();
	}

	/// <summary>
	/// Throws if no unit is marked main, since First is used.
	/// </summary>
	public UserUnit GetMainUnit() {
		return this.UserUnitList.First(u => u.IsMain);
	}
	
	public void AddCardPotentials(params UserCardPotential[] userCardPotentials) {
		var list = this.UserCardPotential.ToList();
		list.AddRange(userCardPotentials);
		this.UserCardPotential = list.ToArray();
	}
	
	/// <summary>
	/// Items already held get their count set to the incoming itemNum, replacing it rather than
	/// adding, and are dropped from the working copy. Only the remainder is appended. The loop runs
	/// backwards so removals do not shift the indices still to visit. If every item was already
	/// held, the array is not rebuilt.
	/// </summary>
	public void AddItems(params UserItem[] userItems) {
		var list = this.UserItemList.ToList();

		var copyUserItems = userItems.ToList();
		for( int i = copyUserItems.Count-1; i >= 0; i-- ) {
			foreach(var userItem in list) {
				if(userItem.itemId == copyUserItems[i].itemId) {
					userItem.SetItemNumber(copyUserItems[i].itemNum);
					copyUserItems.Remove(copyUserItems[i]);
					break;
				}
			}
		}
		if(copyUserItems.Count != 0) {
			list.AddRange(copyUserItems);
			this.UserItemList = list.ToArray();
		}
	}
	
	/// <summary>
	/// Subtracts from the current count through UpdateItem. An itemId that is not held throws,
	/// because First is used.
	/// </summary>
	public void ConsumeItem(long itemId, long consumeNum) {
		var item = this.UserItemList.First(i => i.itemId == itemId);
		UpdateItem(itemId, item.itemNum - consumeNum);
	}
	
	public void UpdateItem(long itemId, long itemNum) {
		var item = this.UserItemList.First(i => i.itemId == itemId);
		item.SetItemNumber(itemNum);
	}
	
	/// <summary>
	/// Returns 0 for items the player does not hold.
	/// </summary>
	public long GetItemNum(long itemId) {
		var item = this.UserItemList.FirstOrDefault(i => i.itemId == itemId);
		return item == null ? 0 : item.itemNum;
	}
	
	public void AddOrnament(params UserOrnament[] userOrnaments) {
		var list = this.UserOrnamentList.ToList();
		list.AddRange(userOrnaments);
		this.UserOrnamentList = list.ToArray();

		updateOrnamentEffects();
	}
	
	public void RemoveOrnaments(params long[] userOrnamentIds) {
		this.UserOrnamentList = this.UserOrnamentList.Where(o => !userOrnamentIds.Contains(o.userOrnamentId)).ToArray();
		
		updateOrnamentEffects();
	}
	
	/// <summary>
	/// Moves the ornament to the given character and slot, then recomputes effects. DetachOrnaments
	/// calls this with slot -1 and character 0.
	/// </summary>
	public void UpdateOrnament(long userOrnamentId, long equipmentCount, long slotPos, long characterId) {
		var userOrnament = this.UserOrnamentList.First(o => o.userOrnamentId == userOrnamentId);
		userOrnament.ChangeCharacterID(characterId);
		userOrnament.UpdateData(equipmentCount, slotPos);
		
		updateOrnamentEffects();
	}
	
	/// <summary>
	/// Applies each incoming ornament's character, count and slot, then recomputes effects once for
	/// the whole batch.
	/// </summary>
	public void UpdateOrnaments(UserOrnament[] ornaments) {
		foreach(var ornament in ornaments) {
			var target = this.UserOrnamentList.First(o => o.userOrnamentId == ornament.userOrnamentId);
			target.ChangeCharacterID(ornament.characterId);
			target.UpdateData(ornament.equipmentCount, ornament.slotPosition);
		}
		
		updateOrnamentEffects();
	}
	
	/// <summary>
	/// Each match goes through UpdateOrnament, so effects are recomputed once per ornament.
	/// </summary>
	public void DetachOrnaments(long[] userOrnamentIds) {
		this.UserOrnamentList.Where(o => userOrnamentIds.Contains(o.userOrnamentId)).ForEach(o => {
			UpdateOrnament(o.userOrnamentId, o.equipmentCount, -1, 0);
		});
	}
	
	/// <summary>
	/// Recomputes ornament effects for every character master, not only the ones whose ornaments
	/// changed.
	/// </summary>
	private void updateOrnamentEffects() {
		MasterBase<CharacterMaster>.Load().ForEach(c => {
			c.IngEffect.UpdateOrnamentEffect(c.CharacterId);
		});
	}

	#region Session
	/// <summary>
	/// セッション登録(画面遷移で消滅するメモリ保存的な)
	/// </summary>
	/// <param name="key">キー</param>
	/// <param name="value">バリュー</param>
	public void SetSession(SessionKey key, object value){
		session[key] = value;
	}
	
	/// <summary>
	/// セッション削除
	/// </summary>
	/// <param name="key">キー</param>
	public void DeleteSession(SessionKey key){
		session.Remove(key);
	}
	
	/// <summary>
	/// セッション取得
	/// </summary>
	/// <returns>The session.</returns>
	/// <param name="defaultValue">デフォルト値</param>
	/// <param name="key">キー</param>
	/// <param name="delete">キーを消すか</param>
	public T GetSession<T>(SessionKey key, T defaultValue = default(T), bool delete = false) {
		if(session.ContainsKey(key)){
			T value = (T)session[key];
			if(delete){
				session.Remove(key);
			}
			return value;
		}
		else{
			return defaultValue;
		}
	}
	/// <summary>
	/// 指定キーのセッションが持っているか
	/// </summary>
	/// <returns><c>true</c>, if session was hased, <c>false</c> otherwise.</returns>
	/// <param name="key">キー</param>
	public bool HasSession(SessionKey key){
		return session.ContainsKey(key);
	} 
	#endregion
	
	/// <summary>
	/// Returns the default value when no potential has the group.
	/// </summary>
	public UserCardPotential GetUserCardPotentialByGroup(long potentialGroup) {
		return Array.Find(UserCardPotential, p => p.potentialGroup == potentialGroup);
	}
	
	public void UpdateBackgrounds(NetworkModel.Background[] backgrounds) {
		Backgrounds = backgrounds;
	}
	
	/// <summary>
	/// 現在のゲージから回復するまでの時間(秒)を取得します
	/// </summary>
	public int GetRestRecoveryTime(GaugeManager.Type type) {
		var userStatus = UserStatus;
		switch(type) {
			case GaugeManager.Type.Charisma:	return getRestRecoveryTime(userStatus.charisma, userStatus.maxCharisma, CharismaRecoverySecond, userStatus.charismaRecoveryTime);
			// The event gauge reads EventCP instead of UserStatus. Other gauge types report 0.
			case GaugeManager.Type.Event:
				var eventCP = EventCP;
				return getRestRecoveryTime(eventCP.currentNum, eventCP.maxNum, eventCP.recoverySecond, eventCP.recoveryTime);
			
			default:							return 0;
		}
	}
	
	/// <summary>
	/// Full recovery time is the missing points times the seconds per point, minus the time already
	/// elapsed since lastRecoveryTime, floored at 0. For example, 5 missing points at 60 seconds
	/// each with 100 seconds elapsed gives 300 - 100 = 200.
	/// </summary>
	private int getRestRecoveryTime(long currentValue, long maxValue, long unitRecoveryTime, long lastRecoveryTime) {
		var leftValue = (maxValue - currentValue) * unitRecoveryTime - (Utility.GetUnixTime() - lastRecoveryTime);
		return (int)Mathf.Max(0, leftValue);
	}
	
	public void UpdateUnitList(UserUnit[] unit) {
		this.UserUnitList = unit;
	}
	
	/// <summary>
	/// Only the first event unit is replaced. Create puts a dummy there when the login response has
	/// none.
	/// </summary>
	public void UpdateEventUserList(UserEventUnit unit) {
		this.UserEventUnitList[0] = unit;
	}
	
	/// <summary>
	/// 次のレベルに必要な経験値量を計算して返します
	/// 0ならレベルMAXです
	/// </summary>
	/// <returns>The next exp.</returns>
	public int CalculateNextExp() {
		var levelMasters = UserLevelMaster.Load();
		if(UserStatus.level == levelMasters.Last().Level) return 0;
		
		var nextLevel = levelMasters.Find(l => l.Level == UserStatus.level + 1);
		return nextLevel.AccumulateExp - (int)UserStatus.exp;
	}
	
	/// <summary>
	/// 次のコイン回復ポイントまでの残り秒数を取得
	/// </summary>
	public int GetNextCoinLimit() {
		// Returns the seconds until nextLimitTime, only when nextLimitCoin is positive. The result
		// turns negative once that time has passed.
		if(UserStatus != null && UserStatus.coinDetail != null && UserStatus.coinDetail.nextLimitCoin > 0) {
			return (int)(UserStatus.coinDetail.nextLimitTime - Utility.GetUnixTime());
		}
		return 0;
	}
	
	/// <summary>
	/// コインアラートの表示条件
	/// </summary>
	public bool IsCoinAlertOn() {
		// True only while the remaining time is positive and within the server-configured alert
		// window.
		var time = GetNextCoinLimit();
		return time > 0 && time <= ServerConstKey.CoinLimitAlertTime.GetValue();
	}
	
	/// <summary>
	/// フレンドの最高件数を取得
	/// </summary>
	public int GetMaxFriendCount() {
		// Reads the level through the singleton instance rather than through this object.
		return UserLevelMaster.GetByPK(SingletonBase<Player>.Instance.UserStatus.level).MaxFriendNum;
	}
	
	/// <summary>
	/// Falls back to the first background when the saved ID is not in the list. An empty
	/// Backgrounds array throws.
	/// </summary>
	public string GetBackgroundFileName()
	{
		var id = SaveManager.GetInt(SaveKey.BackgroundID);
		var background = Backgrounds.FirstOrDefault(b => b.id == id) ?? Backgrounds[0];
		return background.filename;
	}
	


}
