// The Ranking scene, as the scene file holds it.
using UnityEngine;

public static partial class Host
{
	/// <summary>Ranking: RankingManager with its back button, its loading message and the list's window: the tabs (star, national,
	/// badge, stroke with its kind and period), the player's rank, and the rows under the scroll panel.</summary>
	public static RankingManager BuildRanking()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		new GameObject("AndroidBackButton").AddComponent<AndroidBackButtonCustom>();
		GameObject root = new GameObject("RankingManager");
		root.SetActive(false);
		RankingManager ranking = root.AddComponent<RankingManager>();
		ranking.messageWindow = Child(root, "MessageWindow");
		ranking.messageText = Child(ranking.messageWindow, "MessageText").AddComponent<UILabel>();
		ranking.touchFillter = Child(root, "TouchFillter");

		ranking.messageWindowPanel = Panel(root, "RankingWindow");
		// back closes the list's window (the back key's flag follows it) as the scene is left
		ranking.backButton = Child(root, "BackButton");
		Button(ranking.backButton, root, "TouchBackButton", ranking.messageWindowPanel.gameObject);
		ranking.offsetObject = Child(ranking.messageWindowPanel.gameObject, "Offset");
		GameObject offset = ranking.offsetObject;
		Tab(offset, "StarTab", root, "SwitchTab", "Star");
		Tab(offset, "WorldTab", root, "SwitchTab", "World");
		Button(Child(offset, "BadgeTab"), root, "SetBadgeRanking", null);
		Button(Child(offset, "StrokeTab"), root, "SetStrokeRanking", null);
		// the filters over the tabs and periods not shown
		ranking.starFilter = Child(offset, "StarFilter");
		ranking.worldFilter = Child(offset, "WorldFilter");
		ranking.localFilter = Child(offset, "LocalFilter");
		ranking.periodGameobject = Child(offset, "Period");
		ranking.yesterdayFilter = Child(ranking.periodGameobject, "YesterdayFilter");
		ranking.todayFilter = Child(ranking.periodGameobject, "TodayFilter");
		ranking.allFillter = Child(ranking.periodGameobject, "AllFilter");
		ranking.selfRankGameObject = Child(offset, "SelfRank");
		ranking.selfRankLabel = Child(ranking.selfRankGameObject, "SelfRankLabel").AddComponent<UILabel>();
		ranking.selfScoreLabel = Child(offset, "SelfScore").AddComponent<UILabel>();
		ranking.reloadLabel = Child(offset, "Reload").AddComponent<UILabel>();
		// the stroke ranking's switches: strokes or food, and the period before or after
		GameObject stroke = Child(offset, "StrokeRankingButton");
		Set(ranking, "strokeRankingButton", stroke);
		Set(ranking, "strokeTypeLabel", Child(Button(Child(stroke, "StrokeTypeButton"), root, "ChangeStrokeType", null).gameObject, "Label").AddComponent<UILabel>());
		Set(ranking, "nextLabel", Child(Button(Child(stroke, "NextPeriodButton"), root, "SetRankingNext", null).gameObject, "Label").AddComponent<UILabel>());
		Set(ranking, "prevLabel", Child(Button(Child(stroke, "PrevPeriodButton"), root, "SetRankingPrev", null).gameObject, "Label").AddComponent<UILabel>());

		// the rows: twenty copies of a template under the scroll panel, 90 apart
		ranking.indexListObject = Child(offset, "IndexList");
		UIPanel panel = Child(ranking.indexListObject, "ScrollPanel").AddComponent<UIPanel>();
		panel.gameObject.AddComponent<UIScrollView>();
		Set(ranking, "panel", panel);
		Limits(ranking, ranking.indexListObject, 90f, 20);
		RankingIndex index = Child(panel.gameObject, "Index").AddComponent<RankingIndex>();
		index.playerName = Child(index.gameObject, "PlayerName").AddComponent<UILabel>();
		index.rank = Child(index.gameObject, "Rank").AddComponent<UILabel>();
		index.date = Child(index.gameObject, "Date").AddComponent<UILabel>();
		index.point = Child(index.gameObject, "Point").AddComponent<UILabel>();
		index.stage = Child(index.gameObject, "Stage").AddComponent<UILabel>();
		index.country = Child(index.gameObject, "Country").AddComponent<UILabel>();
		index.countrySprite = Child(index.gameObject, "CountrySprite").AddComponent<UISprite>();
		ranking.indexOriginal = index;
		root.SetActive(true);
		return ranking;
	}
}
