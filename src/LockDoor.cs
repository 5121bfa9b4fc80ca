/*
 * Holds one locked area's setup: lock and shape enums, a static table of shapes, and runtime
 * fields hidden from the Inspector. It defines no behaviour itself, so other code fills and reads
 * these fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 鍵付きの扉で囲われた範囲。BlockManagerが生成して開け閉めする.
/// </summary>
public class LockDoor : MonoBehaviour
{
	public enum LockType
	{
		Key,
		Score,
	}
	/// <summary>
	/// A member's position matches the position of its shape in fieldList, so adding or reordering
	/// members needs the same change in that table.
	/// </summary>
	public enum FieldType
	{
		Square2,
		Square3,
		Cross3,
		Cross4,
	}

	/// <summary>
	/// FieldType順の範囲。[y, x]で左上が開始ブロック、0のマスは範囲外.
	/// </summary>
	public static readonly int[][,] fieldList = new int[][,]
	{
		new int[,]{ {1, 1}, {1, 1} },
		new int[,]{ {1, 1, 1}, {1, 1, 1}, {1, 1, 1} },
		new int[,]{ {0, 1, 0}, {1, 1, 1}, {0, 1, 0} },
		new int[,]{ {0, 1, 1, 0}, {1, 1, 1, 1}, {1, 1, 1, 1}, {0, 1, 1, 0} },
	};

	[HideInInspector]
	public int x;
	[HideInInspector]
	public int y;
	[HideInInspector]
	public int needScore;
	[HideInInspector]
	public LockType lockType;
	[HideInInspector]
	public FieldType fieldType;
	[HideInInspector]
	public Block startBlock;
	[HideInInspector]
	public List<Block> effectBlockList;
	[HideInInspector]
	public List<Block> doorBlockList;
	[HideInInspector]
	public List<UISprite> lockFieldSpriteList;
	public UISprite lockFieldSpriteBase;
}
