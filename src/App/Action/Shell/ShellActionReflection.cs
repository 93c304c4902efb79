/*
 * Moves a shell in a straight line and bounces it inside a box inset two units from the play-area
 * bounds. It also dies on a SpecialAttack game event while active, and that subscription is
 * disposed with the GameObject.
 */
using UnityEngine;
using UnityGame.Core;
using UniRx;

namespace UnityGame.App.Action.Shell
{
	/// <summary>
	/// シェルの弾
	/// </summary>
	public class ShellActionReflection : ShellActionBase
	{
		private void Start()
		{
			GameController.Instance.StreamEvent
				.Where(_ => gameObject.activeSelf)
				.Where(x => x == GameEvent.SpecialAttack)
				.Subscribe(_ => Dead())
				.AddTo(gameObject);
		}

		/// <summary>
		/// 行動開始
		/// </summary>
		protected override void StartAction()
		{
			base.StartAction();
			var dir = _ShellParam.Direction;
			var radius = GetComponentInChildren<CircleCollider2D>().radius;
			_Update = () =>
			{
				transform.position += dir * _ShellParam.Data.Speed * Time.deltaTime;
				var min = _WorldMinPos.Value + new Vector2(2, 2);
				var max = _WorldMaxPos.Value + new Vector2(-2, -2);
				// dir is a local copy, so flips persist between frames without touching
				// _ShellParam. The outward-sign test stops a second flip while the collider still
				// overlaps the wall.
				if ((transform.position.x + radius >= max.x && dir.x > 0) || (transform.position.x - radius <= min.x && dir.x < 0))
				{
					dir.x = -dir.x;
				}
				if ((transform.position.y + radius >= max.y && dir.y > 0) || (transform.position.y - radius <= min.y && dir.y < 0))
				{
					dir.y = -dir.y;
				}
			};
		}
	}

}
