/*
 * A Buff whose show-end hook is empty, so the inherited handling never runs.
 */
using UnityEngine;

namespace Lanvedex.Game.UI
{
	public class HeartBuff : Buff
	{
		protected override void OnEndShowAnimation()
		{
		}
	}
}
