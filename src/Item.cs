/// <summary>
/// 家具の取り消し種別(state05)とその対象
/// </summary>
public static class Item
{
	public enum CancelType
	{
		None,
		Old,
		Keep,
	}

	public enum CancelNo
	{
		Bed = 1,
	}

	// state03: 最初の1つ目(送信名の_1)
	public enum IdentityNo
	{
		Four = 0,
	}
}
