/*
 * Groups two achievement ID sets, eating and stroking, as enums whose members each carry a
 * Cross.EnumLabel string attribute. Members count from zero, so an enum value can serve directly
 * as an index. The trailing Max member has no label and equals the number of labeled members
 * before it.
 */
using UnityEngine;

public static class GooglePlayGamesAchieveId
{
	public enum IdEat
	{
		/// <summary>
		/// Eat1 through Eat10 map to 0 through 9; the attribute leaves these numbers unchanged.
		/// </summary>
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_EAT1" )]
		Eat1,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_EAT2" )]
		Eat2,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_EAT3" )]
		Eat3,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_EAT4" )]
		Eat4,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_EAT5" )]
		Eat5,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_EAT6" )]
		Eat6,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_EAT7" )]
		Eat7,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_EAT8" )]
		Eat8,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_EAT9" )]
		Eat9,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_EAT10" )]
		Eat10,
		/// <summary>
		/// Max equals 10, so a loop from 0 to Max - 1 visits every eating member.
		/// </summary>
		Max,
	}

	public enum IdStroke
	{
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE1" )]
		Stroke1,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE2" )]
		Stroke2,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE3" )]
		Stroke3,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE4" )]
		Stroke4,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE5" )]
		Stroke5,
        [Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE6" )]
		Stroke6,
        [Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE7" )]
		Stroke7,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE8" )]
		Stroke8,
        [Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE9" )]
		Stroke9,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE10" )]
		Stroke10,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE11" )]
		Stroke11,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE12" )]
		Stroke12,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE13" )]
		Stroke13,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE14" )]
		Stroke14,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE15" )]
		Stroke15,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE16" )]
		Stroke16,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE17" )]
		Stroke17,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE18" )]
		Stroke18,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE19" )]
		Stroke19,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE20" )]
		Stroke20,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE21" )]
		Stroke21,
		[Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE22" )]
		Stroke22,
        [Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE23" )]
		Stroke23,
        [Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE24" )]
		Stroke24,
        [Cross.EnumLabel( "YOUR_ACHIEVEMENT_ID_STROKE25" )]
		Stroke25,
		/// <summary>
		/// Max equals 25 here; adding a stroke member before it raises Max by one.
		/// </summary>
		Max,
	}
}
