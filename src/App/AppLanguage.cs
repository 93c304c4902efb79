/*
 * Reports the app language as Simplified Chinese whatever the device setting is.
 */
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App
{
	/// <summary>
	/// 言語
	/// </summary>
	public static class AppLanguage
	{
		public static SystemLanguage Language
		{
			get
			{
				return SystemLanguage.ChineseSimplified;
			}
		}
	}

}
