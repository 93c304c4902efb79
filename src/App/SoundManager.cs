/*
 * Plays sound effects through the single AudioSource on this object; the clip is picked by the Se
 * value's position in _ListSe, so the list must follow the enum's order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App
{
	/// <summary>
	/// サウンド管理
	/// </summary>
	public class SoundManager : Singleton<SoundManager>
	{
		public enum Se
		{
			Decide,
		}

		/// <summary>Se の順のクリップ</summary>
		[SerializeField] private List<AudioClip> _ListSe = new List<AudioClip>();

		public void PlaySe(Se se)
		{
			var source = GetComponent<AudioSource>();
			source.clip = _ListSe[(int)se];
			source.Play();
		}
	}
}
