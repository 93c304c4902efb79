/*
 * Converts sizes between a 1080×1920 portrait reference layout and the device screen, and
 * classifies the current screen. Width and height scale independently by each screen dimension
 * over the matching reference dimension, while the aspect helpers compare the real width/height
 * ratio with 1080/1920. Native sizes divide pixel dimensions by a density that is fetched from
 * Plugins once and cached in a static field. The screen scale is cached the same way, and neither
 * cache is ever cleared.
 */
using UnityEngine;

namespace UnityGame
{
	/// <summary>
	/// レート計算
	/// </summary>
	public class AdUtility
	{
		#region 静的メソッド

		/// <summary>
		/// 幅のスケーリング
		/// </summary>
		public static int ScalingWidth(int w)
		{
			// On a 720-wide screen the rate is 720/1080 ≈ 0.667, so ScalingWidth(300) gives 200;
			// the int cast truncates toward zero.
			float rate = Screen.width / 1080f;
			return (int)(rate * w);
		}

		/// <summary>
		/// 高さのスケーリング
		/// </summary>
		public static int ScalingHeight(int h)
		{
			float rate = Screen.height / 1920f;
			return (int)(rate * h);
		}

		/// <summary>
		/// Nativeサイズを取得 幅
		/// </summary>
		public static int GetNativeWidth()
		{
			// With a width of 1080 and a density of 3 this returns 360.
			return (int)(Screen.width / GetDensity());
		}

		/// <summary>
		/// Nativeサイズを取得 高さ
		/// </summary>
		public static int GetNativeHeight()
		{
			return (int)(Screen.height / GetDensity());
		}

		/// <summary>
		/// アスペクト比算出
		/// </summary>
		public static float ScalingAspect()
		{
			// (横/縦)
			float baseAspect = 1080 / 1920f;
			float current = (float)(Screen.width) / Screen.height;
			// The result is below 1 when the screen is narrower than 9:16; for example, 1080×2160
			// gives 0.5/0.5625 ≈ 0.889.
			return current / baseAspect;
		}

		/// <summary>
		/// アスペクト比算出
		/// (縦/横)
		/// </summary>
		public static float ScalingAspect2()
		{
			// (横/縦)
			float baseAspect = 1080 / 1920f;
			float current = (float)(Screen.width) / Screen.height;
			// This is the reciprocal of ScalingAspect, so the same 1080×2160 screen gives 1.125.
			return baseAspect / current;
		}

		#region 画面サイズの違い
		/// <summary>
		/// 端末独自のDensityを取得
		/// </summary>
		public static float GetDensity()
		{
			// Plugins is queried only on the first call, and later calls reuse the stored value.
			if (!_Density.HasValue)
			{
				_Density = Plugins.GetDensity();
			}
			return _Density.Value;
		}
		private static float? _Density;

		/// <summary>
		/// 画面スケールを取得
		/// </summary>
		public static float GetScreenScale()
		{
			if (!_ScreenScale.HasValue)
			{
				_ScreenScale = Plugins.GetScreenScale();
			}
			return _ScreenScale.Value;
		}
		private static float? _ScreenScale;
		#endregion

		#region 画面サイズ取得
		/// <summary>
		/// 画面がiPhone5か判断
		/// </summary>
		/// <returns></returns>
		public static bool IsIphone5()
		{
			return Screen.width == 640 && Screen.height == 1136;
		}

		/// <summary>
		/// 画面がiPhone4か判断
		/// </summary>
		/// <returns></returns>
		public static bool IsIphone4()
		{
			return Screen.width == 640 && Screen.height == 960;
		}

		/// <summary>
		/// 画面が縦長か判断
		/// </summary>
		/// <returns></returns>
		public static bool IsVerticallyLong()
		{
			// Ratios of 1:2 or taller count, and 1080×2160 gives exactly 0.5 and returns true.
			return (float)(Screen.width) / Screen.height <= 0.5f;
		}
		#endregion

		#region セーフエリアマージン

		public const float SafeAreaMarginHeader = 132f;

		public const float SafeAreaMarginFooter = 102f;

		#endregion

		#endregion
	}

}
