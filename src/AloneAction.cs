/*
 * A DotAction that must finish Init with no parent, so it sits free in the world.
 */
using UnityEngine;

namespace Ire
{
	public class AloneAction : DotAction
	{
		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
			GameCore.Assert(this, transform.parent == null, "transform.parent == null");
		}
	}
}
