namespace Cross {
	/// <summary>
	/// 成否だけの返事.
	/// </summary>
	public class CommonJsonObject
	{
		public bool status;
	}
}
