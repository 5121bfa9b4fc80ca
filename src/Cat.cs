/// <summary>
/// 猫の種類とステータスの並び
/// </summary>
public static class Cat
{
	/// <summary>
	/// 猫の種類の数
	/// </summary>
	public static readonly int RawCatNum = CatManager.CatMax;

	/// <summary>
	/// ステータス(Stroke=state01, Eat=state02, Scale=state04, CoupleTime=state05)
	/// </summary>
	public enum StateType
	{
		Name = 0,
		Stroke,
		Eat,
		Scale = 4,
		CoupleTime,
		Max = 8,
	}
}
