/*
 * Static state for a visit to a friend's room. VisitMode marks the visit, userOuchiInfo holds the
 * visited room's cats and furniture, and friendStrokeValue counts strokes and feeds. GetItemInfo
 * returns the first item of a category with a positive id, and null when no room info or item list
 * is loaded.
 */
using System;
using UnityEngine;

/// <summary>
/// 友達の部屋の訪問
/// 訪問中は部屋の猫と家具を訪問先の情報(userOuchiInfo)で出し、撫でた数と食べた数を数える
/// </summary>
public class VisitManager : MonoBehaviour
{
	public enum StrokeType
	{
		Stroke,
		Eat,
	}

	// 置いた位置のない家具のx, y(MainManager.UpdateUserOuchiInfoが送る値)
	public const int NoPosition = -9999;

	[Serializable]
	public class Cat
	{
		public int id;
		// 大きさ(%)
		public int s;
	}

	[Serializable]
	public class Item
	{
		// ORMAccess.CategoryType
		public int category;
		public int id;
		public int x;
		public int y;
	}

	[Serializable]
	public class UserOuchiInfo
	{
		public Cat[] cats;
		public Item[] items;
	}

	public static bool VisitMode;
	public static UserOuchiInfo userOuchiInfo;
	// 訪問先で撫でた数、食べた数(StrokeTypeの順)
	public static int[] friendStrokeValue = new int[2];

	public static void AddFriendStrokeValue(StrokeType strokeType)
	{
		// The enum value is the array index (Stroke 0, Eat 1), so a new StrokeType needs a larger
		// array.
		friendStrokeValue[(int)strokeType]++;
	}

	public static Item GetItemInfo(ORMAccess.CategoryType category)
	{
		if (userOuchiInfo == null || userOuchiInfo.items == null)
		{
			return null;
		}

		for (int i = 0, imax = userOuchiInfo.items.Length; i < imax; i++)
		{
			// Null entries and ids of 0 or less are passed over, so such an entry counts as
			// nothing of that category.
			if (userOuchiInfo.items[i] != null && userOuchiInfo.items[i].category == (int)category && userOuchiInfo.items[i].id > 0)
			{
				return userOuchiInfo.items[i];
			}
		}

		return null;
	}
}
