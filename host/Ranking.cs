// The Ranking scene, as the scene file holds it.
using UnityEngine;

public static partial class Host
{
	/// <summary>Ranking: RankingManager with its loading window and the row its list is copied from.</summary>
	public static RankingManager BuildRanking()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		GameObject root = new GameObject("RankingManager");
		root.SetActive(false);
		RankingManager ranking = root.AddComponent<RankingManager>();
		ranking.messageWindowPanel = Window(root, "MessageWindowPanel");
		ranking.indexOriginal = Child(root, "Index").AddComponent<RankingIndex>();
		root.SetActive(true);
		return ranking;
	}
}
