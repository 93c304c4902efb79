using UnityEngine;

namespace UnityGame.App.Action.Shell
{
	/// <summary>
	/// シェルの親依存の回転計算をする
	/// </summary>
	public class ShellParentRotation : MonoBehaviour
	{
	}
}
