/*
 * Each Awake stores the newest instance in the static Instance, replacing any earlier one.
 */
using UnityEngine;

namespace UnityGame.Core
{
	/// <summary>
	/// シングルトン
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		/// <summary>インスタンス</summary>
		public static T Instance { get; private set; }

		protected virtual void Awake()
		{
			Instance = this as T;
		}
	}
}
