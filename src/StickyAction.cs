/*
 * A DotAction that detaches into world space when it has no hold, and otherwise must stay parented
 * for all its dots.
 */
using UnityEngine;

namespace Ire
{
	public class StickyAction : DotAction
	{
		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
			if (hold_TimePerDot == 0f)
			{
				cachedTransform.parent = null;
			}
			else
			{
				GameCore.Assert(this, transform.parent != null, "transform.parent != null");
			}
		}
	}
}
