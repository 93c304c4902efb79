/*
 * Keeps a reusable stock of hidden copies of one prefab under the manager's own transform. Setup
 * builds a Pooler that instantiates count inactive copies up front. Get hands one out and creates
 * a new one when none is free, and Free hides it and puts it back. IPooler declares a start method
 * whose callback is meant to report when the object is done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.Core
{
	/// <summary>
	/// プールされるオブジェクト
	/// </summary>
	public interface IPooler
	{
		/// <summary>開始する。終わったら onFree を呼ぶ</summary>
		void Activation(UnityAction onFree);
	}

	/// <summary>
	/// プール置き場
	/// </summary>
	public class PoolManager : MonoBehaviour
	{
		/// <summary>prefab の複製を count 個、非表示で持つプールを作る</summary>
		public Pooler Setup(GameObject prefab, int count)
		{
			return new Pooler(prefab, transform, count);
		}
	}

	/// <summary>
	/// プール
	/// </summary>
	public class Pooler
	{
		private readonly GameObject _Prefab;
		private readonly Transform _Parent;
		private readonly List<GameObject> _Free = new List<GameObject>();

		public Pooler(GameObject prefab, Transform parent, int count)
		{
			_Prefab = prefab;
			_Parent = parent;
			for (int i = 0; i < count; i++)
			{
				_Free.Add(Create());
			}
		}

		/// <summary>空きを渡す。なければ作る</summary>
		public GameObject Get(bool active)
		{
			// Takes the last free entry, so the object freed most recently is reused first; with
			// none left it instantiates one more, which joins the pool once it is freed.
			var go = _Free.Count > 0 ? _Free[_Free.Count - 1] : Create();
			_Free.Remove(go);
			go.SetActive(active);
			return go;
		}

		/// <summary>非表示にして戻す</summary>
		public void Free(GameObject go)
		{
			go.SetActive(false);
			// Freeing the same object twice stores it only once, so it cannot sit in the free list
			// twice and be handed to two callers.
			if (!_Free.Contains(go))
			{
				_Free.Add(go);
			}
		}

		private GameObject Create()
		{
			var go = Object.Instantiate(_Prefab, _Parent);
			go.SetActive(false);
			return go;
		}
	}
}
