// Stand-in for CoroutineScheduler (CoroutineFramework): coroutines stepped by hand, each once per UpdateAllCoroutines(frame, time) call; a yielded null waits for the next call, an int until that frame, a float until that time, a WaitForSeconds or CustomYieldInstruction while it lasts, an IEnumerator until it has run to its end.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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
		public Stack<IEnumerator> fibers = new Stack<IEnumerator>();
		public int waitForFrame = -1;
		public float waitForTime = -1;
		public CustomYieldInstruction waitFor;
	}

	List<Node> nodes = new List<Node>();

	public object StartCoroutine(IEnumerator fiber)
	{
		Node node = new Node();
		node.fibers.Push(fiber);
		nodes.Add(node);
		return node;
	}

	public void UpdateAllCoroutines(int frame, float time)
	{
		foreach (Node node in nodes.ToArray())
		{
			if (frame < node.waitForFrame || time < node.waitForTime || (node.waitFor != null && node.waitFor.keepWaiting))
			{
				continue;
			}
			node.waitForFrame = -1;
			node.waitForTime = -1;
			node.waitFor = null;
			if (!Step(node, time))
			{
				nodes.Remove(node);
			}
		}
	}

	static bool Step(Node node, float time)
	{
		while (node.fibers.Count > 0)
		{
			IEnumerator fiber = node.fibers.Peek();
			if (!fiber.MoveNext())
			{
				node.fibers.Pop();
				continue;
			}
			object current = fiber.Current;
			if (current is IEnumerator)
			{
				node.fibers.Push((IEnumerator)current);
				continue;
			}
			if (current is int)
			{
				node.waitForFrame = (int)current;
			}
			else if (current is float)
			{
				node.waitForTime = (float)current;
			}
			else if (current is WaitForSeconds)
			{
				node.waitForTime = time + ((WaitForSeconds)current).seconds;
			}
			else if (current is CustomYieldInstruction)
			{
				node.waitFor = (CustomYieldInstruction)current;
			}
			return true;
		}
		return false;
	}
}
