/*
 * Keeps, as saved JSON, whether the player still qualifies for a review prompt, using visits to my
 * page and a streak of daily logins. Every public call lazily loads the one shared instance.
 * Missing a day ends eligibility for good, and showing the window once also ends it.
 */
using UnityEngine;
using Donuts;
using Donuts.Datas;
using System;

public class ReviewerInfo {

	private static ReviewerInfo reviewerInfo;
	
	#region Save
	[JsonField] public bool IsReviewerTarget { get; private set; }
	[JsonField] public int ContinuousLoginCount { get; private set; }
	[JsonField] public int MyPageVisitCount { get; private set; }
	[JsonField] public string LastLoginDateString { get; private set; }
	#endregion

	public ReviewerInfo()
	{
	}

	// 最初にロードする
	private static void load()
	{
		if(reviewerInfo != null)
		{
			return;
		}

		if(SaveManager.HasKey(SaveKey.reviewerInfo))
		{
			reviewerInfo = Json.Parse<ReviewerInfo>(SaveManager.GetString(SaveKey.reviewerInfo));
		}
		else
		{
			reviewerInfo = new ReviewerInfo();

			reviewerInfo.IsReviewerTarget = true;
			reviewerInfo.ContinuousLoginCount = 1;
			reviewerInfo.LastLoginDateString = DateTime.Today.ToString();

			reviewerInfo.save();
		}
	}

	// 最初に呼ぶ 
	public static void CountMyPageVisit()
	{
		load();

		// レビュー対象でなければ何もしない
		if (!reviewerInfo.IsReviewerTarget) { return; }

		reviewerInfo.MyPageVisitCount += 1;

		countContinuousLogin();

		reviewerInfo.save();
	}

	/// <summary>
	/// The stored date moves only on the next consecutive day, so a second visit on the same day
	/// leaves the count unchanged. Any larger gap clears IsReviewerTarget.
	/// </summary>
	private static void countContinuousLogin()
	{
		var lastDate = DateTime.Parse(reviewerInfo.LastLoginDateString);

		if (lastDate == DateTime.Today)
		{
			// 今日既にログイン済み
			return;
		}
		else if (lastDate.AddDays(1) == DateTime.Today)
		{
			// 昨日ログインしているので連続ログイン更新
			reviewerInfo.ContinuousLoginCount += 1;

			reviewerInfo.LastLoginDateString = DateTime.Today.ToString();
		}
		else
		{
			// 連続ログインしていないのでリセット
			reviewerInfo.IsReviewerTarget = false;
		}
	}
	
	// レビュー窓を表示できるかを返し、表示したらリセットする
	public static bool CanShowReviewWindow()
	{
		load();

		// The streak must equal the target count exactly, while visits only need to reach their
		// border.
		if (reviewerInfo.IsReviewerTarget && reviewerInfo.ContinuousLoginCount == ServerConstKey.ReviewLoginTargetCount.GetValue() && reviewerInfo.MyPageVisitCount >= ServerConstKey.ReviewMypageCountBorder.GetValue())
		{
			reviewerInfo.IsReviewerTarget = false;
			reviewerInfo.save();

			return true;
		}
		else
		{
			return false;
		}
	}

	private void save()
	{
		SaveManager.SetString(SaveKey.reviewerInfo, Json.Stringify(this));
	}

}
