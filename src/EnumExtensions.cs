using System;

public static class EnumExtensions
{
	/// <summary>
	/// 指定した列挙体に指定したフラグが含まれるかどうかを判定します※
	/// </summary>
	/// <param name="self">検証対象の列挙体</param>
	/// <param name="flag">検証するフラグ</param>
	/// <returns>
	///  true  : フラグが存在する
	///  false : フラグは存在しない
	/// </returns>
	public static bool HasFlag( this System.Enum self, System.Enum flag )
	{
		// 型チェック
		if ( self.GetType() != flag.GetType() )
		{
			throw new ArgumentException( "flag の型が、現在のインスタンスの型と異なっています。" );
		}
		ulong enum_bits = Convert.ToUInt64( self );
		ulong flag_bits = Convert.ToUInt64( flag );

		return ( enum_bits & flag_bits ) == flag_bits;
	}
}
