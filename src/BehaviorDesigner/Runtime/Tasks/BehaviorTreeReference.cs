/*
 * BehaviorTreeReference adds no members to BehaviorReference; its attributes give the editor an
 * icon, a description and a help page.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=53")]
    [TaskIcon("BehaviorTreeReferenceIcon.png")]
    [TaskDescription("Behavior Tree Reference allows you to run another behavior tree within the current behavior tree.")]
    public class BehaviorTreeReference : BehaviorReference
    {
    }
}
