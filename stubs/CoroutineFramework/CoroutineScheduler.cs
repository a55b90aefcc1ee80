// Stand-in for CoroutineScheduler (CoroutineFramework): coroutines stepped by hand, each once per UpdateAllCoroutines(frame, time) call; a yielded null waits for the next call, an int until that frame.
using System.Collections;
using System.Collections.Generic;

// The game names both namespaces in its usings; the scheduler itself is global. These internal
// markers make the namespaces exist in the library.
namespace CoroutineFramework
{
	internal static class NamespaceMarker
	{
	}
}

namespace Tattler
{
	internal static class NamespaceMarker
	{
	}
}

public class CoroutineScheduler
{
	class Node
	{
		public IEnumerator fiber;
		public int waitForFrame = -1;
	}

	List<Node> nodes = new List<Node>();

	public void StartCoroutine(IEnumerator fiber)
	{
		nodes.Add(new Node { fiber = fiber });
	}

	// The time is not needed: the game's coroutines yield frame numbers only.
	public void UpdateAllCoroutines(int frame, float time)
	{
		foreach (Node node in nodes.ToArray())
		{
			if (frame < node.waitForFrame)
			{
				continue;
			}
			if (node.fiber.MoveNext())
			{
				node.waitForFrame = (node.fiber.Current as int?) ?? -1;
			}
			else
			{
				nodes.Remove(node);
			}
		}
	}
}
