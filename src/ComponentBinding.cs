using System;
using UnityEngine;

namespace Ire
{
	// Inspector pair of a Trigger: the public method named here is called on the component by
	// reflection when the trigger fires.
	[Serializable]
	public class ComponentBinding
	{
		public Component component;
		public string method = string.Empty;
	}
}
