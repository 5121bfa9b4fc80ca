/// <summary>
/// ハムスターの着せ替えの部位
/// </summary>
public static class DressUp
{
	// head..tailの順はSaveData(HeadDress..TailDress)、着せ替えウインドウのタブと同じ
	public enum Type
	{
		head,
		clothes,
		face,
		tail,
		total,
		Max,
		Head,
		Face,
		Costume,
	}

	// 部位ごとのアイテム数
	private static readonly int[] TypeMaxNum = { 10, 10, 10, 10 };

	public static int GetTypeMaxNum(Type type)
	{
		// Only head through tail index TypeMaxNum; total, Max and the later members return 0
		// instead of reading past the four entries.
		if (type < Type.head || type >= Type.total)
		{
			return 0;
		}
		return TypeMaxNum[(int)type];
	}
}
