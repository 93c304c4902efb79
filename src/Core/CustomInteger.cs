/*
 * Arbitrary-size integer for scores and crystals, built on BigInteger. It is stored through the
 * string Value and converts implicitly from long. It supports addition, subtraction, float scaling
 * and float division, and it formats with thousand-step suffixes or clamps to a long for the
 * ranking server.
 */
using System;
using System.Numerics;

namespace UnityGame.Core
{
	/// <summary>
	/// ゲームの大きな整数
	/// </summary>
	[Serializable]
	public struct CustomInteger
	{
		#region 定数
		/// <summary>単位</summary>
		private static readonly string[] Units = { "", "K", "M", "B", "T", "Qa", "Qi" };
		#endregion

		private BigInteger _Value;

		/// <summary>保存用の値</summary>
		public string Value
		{
			get { return _Value.ToString(); }
			set { _Value = BigInteger.Parse(value); }
		}

		public static implicit operator CustomInteger(long value) => new CustomInteger { _Value = value };
		public static CustomInteger operator +(CustomInteger a, CustomInteger b) => new CustomInteger { _Value = a._Value + b._Value };
		public static CustomInteger operator -(CustomInteger a, CustomInteger b) => new CustomInteger { _Value = a._Value - b._Value };
		/// <summary>
		/// Scaling goes through double, so the result is truncated toward zero: 7 times 0.5 gives
		/// 3.
		/// </summary>
		public static CustomInteger operator *(CustomInteger a, float ratio) => new CustomInteger { _Value = new BigInteger((double)a._Value * ratio) };
		public static float operator /(CustomInteger a, CustomInteger b) => (float)((double)a._Value / (double)b._Value);

		/// <summary>単位付きの文字列、isDecimal なら小数2桁まで</summary>
		public string ToUnit(bool isDecimal = true)
		{
			var value = (double)_Value;
			var unit = 0;
			while (value >= 1000 && unit < Units.Length - 1)
			{
				value /= 1000;
				unit++;
			}
			// Example: 1,234,567 divides down to 1.234567 with M, then floors to 1.23M, or 1M
			// without decimals; above Qi the number keeps growing before the last suffix.
			value = isDecimal ? Math.Floor(value * 100) / 100 : Math.Floor(value);
			return value.ToString("0.##") + Units[unit];
		}

		/// <summary>ランキングサーバーの long へ</summary>
		public long ToRank()
		{
			return (long)BigInteger.Min(_Value, long.MaxValue);
		}

		/// <summary>ランキングサーバーの long から</summary>
		public static CustomInteger FromRank(long rank)
		{
			return rank;
		}
	}
}
