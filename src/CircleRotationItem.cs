/*
 * Data for one rotating item: its sprite, panel, front highlight sprite and index.
 */
using System;

/// <summary>
/// CircleRotationで回す項目
/// </summary>
[Serializable]
public class CircleRotationItem
{
	public UISprite sprite;
	public UIPanel panel;
	// 前に来た時に明るくする
	public UISprite frontDisp;
	public int index;
}
