/*
 * Lets an enum member carry a text label, which is set once through the attribute constructor.
 */
namespace Cross {
	/// <summary>
	/// 列挙子に文字列のラベルを付ける
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class EnumLabelAttribute : System.Attribute {
		public readonly string label;

		public EnumLabelAttribute(string label) {
			this.label = label;
		}
	}
}
