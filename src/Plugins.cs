using UnityEngine;

namespace UnityGame
{
	/// <summary>
	/// 端末情報
	/// </summary>
	public static class Plugins
	{
		/// <summary>Android の density</summary>
		public static float GetDensity()
		{
			return Screen.dpi / 160f;
		}

		/// <summary>画面スケール、Android では density と同じ</summary>
		public static float GetScreenScale()
		{
			return GetDensity();
		}
	}
}
