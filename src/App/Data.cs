/*
 * Settings assets for a play. DataGame holds the multiplier GameController applies to a play's
 * crystals to get the present, and DataGacha lists purchasable items, each with its type, product
 * code and amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityGame.App
{
	/// <summary>
	/// ゲームの設定
	/// </summary>
	public class DataGame : ScriptableObject
	{
		/// <summary>結晶プレゼントの倍率</summary>
		public float PresentCoinRatio = 2;
	}

	/// <summary>課金アイテムの種類</summary>
	public enum PurchaseItemType
	{
		GachaTicket,
		EnhancementAll,
	}

	/// <summary>
	/// 課金アイテム
	/// </summary>
	[Serializable]
	public class PurchaseData
	{
		public PurchaseItemType Type;
		public string ProductCode;
		public int Num;
	}

	/// <summary>
	/// ガチャ・課金の設定
	/// </summary>
	public class DataGacha : ScriptableObject
	{
		public List<PurchaseData> PurchaseList = new List<PurchaseData>();
	}
}
