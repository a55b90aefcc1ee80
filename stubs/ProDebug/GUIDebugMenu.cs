// Stand-in for ProDebug's GUI debug menu (GUIDebugMenu and its entries): keeps the entry tree with parents; nothing is drawn. Stand-in only: Find(path) looks an entry up, Select(entry[, value]) does what a user's pick does, Dump() prints the tree.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GUIDebugMenuItemDefinition
{
	public readonly string Name;
	public readonly GUIDebugMenuEntrySubmenu Parent;
	public readonly Action<object> Setter;
	public readonly Func<object, object> Getter;
	public readonly Action<object> Callback;
	public readonly object MinValue;
	public readonly object MaxValue;

	GUIDebugMenuItemDefinition(string name, GUIDebugMenuEntrySubmenu parent, Action<object> setter, Func<object, object> getter, Action<object> callback, object minValue, object maxValue)
	{
		Name = name;
		Parent = parent;
		Setter = setter;
		Getter = getter;
		Callback = callback;
		MinValue = minValue;
		MaxValue = maxValue;
	}

	public static GUIDebugMenuItemDefinition CreateForSubmenu(string name, GUIDebugMenu menu, GUIDebugMenuEntrySubmenu parent)
	{
		return new GUIDebugMenuItemDefinition(name, parent, null, null, null, null, null);
	}

	public static GUIDebugMenuItemDefinition CreateForString(string name, GUIDebugMenu menu, GUIDebugMenuEntrySubmenu parent, Action<object> setter, Func<object, object> getter)
	{
		return new GUIDebugMenuItemDefinition(name, parent, setter, getter, null, null, null);
	}

	public static GUIDebugMenuItemDefinition CreateForData(string name, GUIDebugMenu menu, GUIDebugMenuEntrySubmenu parent, Action<object> setter, Func<object, object> getter, object minValue, object maxValue)
	{
		return new GUIDebugMenuItemDefinition(name, parent, setter, getter, null, minValue, maxValue);
	}

	public static GUIDebugMenuItemDefinition CreateForEnum(string name, GUIDebugMenu menu, GUIDebugMenuEntrySubmenu parent, Action<object> setter, Func<object, object> getter)
	{
		return new GUIDebugMenuItemDefinition(name, parent, setter, getter, null, null, null);
	}

	public static GUIDebugMenuItemDefinition CreateForCallback(string name, GUIDebugMenu menu, GUIDebugMenuEntrySubmenu parent, Action<object> callback)
	{
		return new GUIDebugMenuItemDefinition(name, parent, null, null, callback, null, null);
	}

	internal static GUIDebugMenuItemDefinition CreateForRange(string name, GUIDebugMenuEntrySubmenu parent, Action<object> setter, Func<object, object> getter, float minValue, float maxValue)
	{
		return new GUIDebugMenuItemDefinition(name, parent, setter, getter, null, minValue, maxValue);
	}
}

public class GUIDebugMenuEntry
{
	internal readonly GUIDebugMenuItemDefinition definition;
	internal GUIDebugMenuEntrySubmenu parent;

	public GUIDebugMenuEntry(GUIDebugMenuItemDefinition definition)
	{
		this.definition = definition;
		parent = definition.Parent;
	}

	public string Name
	{
		get { return definition.Name; }
	}

	public GUIDebugMenuEntrySubmenu GetParentMenuItem()
	{
		return parent;
	}

	// The value an editing entry shows; null for submenus and callbacks.
	public object Value
	{
		get { return (definition.Getter != null) ? definition.Getter(this) : null; }
	}

	internal virtual object Clamp(object value)
	{
		return value;
	}
}

public class GUIDebugMenuEntrySubmenu : GUIDebugMenuEntry
{
	readonly List<GUIDebugMenuEntry> entries = new List<GUIDebugMenuEntry>();

	public GUIDebugMenuEntrySubmenu(GUIDebugMenuItemDefinition definition) : base(definition)
	{
	}

	public IList<GUIDebugMenuEntry> Entries
	{
		get { return entries.AsReadOnly(); }
	}

	public void AddEntry(GUIDebugMenuEntry entry)
	{
		entry.parent = this;
		entries.Add(entry);
	}

	public void RemoveEntry(GUIDebugMenuEntry entry)
	{
		if (entries.Remove(entry))
			entry.parent = null;
	}
}

public class GUIDebugMenuItemCallback : GUIDebugMenuEntry
{
	public GUIDebugMenuItemCallback(GUIDebugMenuItemDefinition definition) : base(definition)
	{
	}
}

// Data entries keep a picked value inside their [min, max] range.
public class GUIDebugMenuEntryValueType<T> : GUIDebugMenuEntry
{
	public GUIDebugMenuEntryValueType(GUIDebugMenuItemDefinition definition) : base(definition)
	{
	}

	internal override object Clamp(object value)
	{
		IComparable comparable = value as IComparable;
		if (comparable != null && definition.MinValue is T && comparable.CompareTo(definition.MinValue) < 0)
			return definition.MinValue;
		if (comparable != null && definition.MaxValue is T && comparable.CompareTo(definition.MaxValue) > 0)
			return definition.MaxValue;
		return value;
	}
}

public class GUIDebugMenuEntryVector : GUIDebugMenuEntry
{
	GUIDebugMenuEntryVector(GUIDebugMenuItemDefinition definition) : base(definition)
	{
	}

	/// <summary>
	/// The components argument is not kept: Clamp always casts the value to Vector3 and clamps x, y
	/// and z to the one [min, max] range.
	/// </summary>
	public static GUIDebugMenuEntryVector Create(string name, GUIDebugMenu menu, GUIDebugMenuEntrySubmenu parent, int components, float minValue, float maxValue, Action<object> setter, Func<object, object> getter)
	{
		return new GUIDebugMenuEntryVector(GUIDebugMenuItemDefinition.CreateForRange(name, parent, setter, getter, minValue, maxValue));
	}

	internal override object Clamp(object value)
	{
		Vector3 v = (Vector3)value;
		float min = (float)definition.MinValue;
		float max = (float)definition.MaxValue;
		return new Vector3(Mathf.Clamp(v.x, min, max), Mathf.Clamp(v.y, min, max), Mathf.Clamp(v.z, min, max));
	}
}

public class GUIDebugMenuEntryColor : GUIDebugMenuEntry
{
	GUIDebugMenuEntryColor(GUIDebugMenuItemDefinition definition) : base(definition)
	{
	}

	public static GUIDebugMenuEntryColor Create(string name, GUIDebugMenu menu, GUIDebugMenuEntrySubmenu parent, Action<object> setter, Func<object, object> getter)
	{
		return new GUIDebugMenuEntryColor(GUIDebugMenuItemDefinition.CreateForString(name, menu, parent, setter, getter));
	}
}

public class GUIDebugMenuEntryColor32 : GUIDebugMenuEntry
{
	GUIDebugMenuEntryColor32(GUIDebugMenuItemDefinition definition) : base(definition)
	{
	}

	public static GUIDebugMenuEntryColor32 Create(string name, GUIDebugMenu menu, GUIDebugMenuEntrySubmenu parent, Action<object> setter, Func<object, object> getter)
	{
		return new GUIDebugMenuEntryColor32(GUIDebugMenuItemDefinition.CreateForString(name, menu, parent, setter, getter));
	}
}

public class GUIDebugMenu : MonoBehaviour
{
	public enum eMenuLocation
	{
		Left,
		Right
	}

	GUIDebugMenuEntrySubmenu rootMenu;

	/// <summary>
	/// These two settings are only stored; this class has no OnGUI, so Unity draws nothing for it
	/// and neither setting changes anything here.
	/// </summary>
	public bool MenuToggleButton { get; set; }
	public eMenuLocation Location { get; set; }

	public GUIDebugMenuEntrySubmenu GetRootMenu()
	{
		if (null == rootMenu)
			rootMenu = new GUIDebugMenuEntrySubmenu(GUIDebugMenuItemDefinition.CreateForSubmenu("Debug Menu", this, null));
		return rootMenu;
	}

	// Stand-in only: the entry at a '/'-separated path of names below the root, or null.
	public GUIDebugMenuEntry Find(string path)
	{
		GUIDebugMenuEntry entry = GetRootMenu();
		foreach (string name in path.Split('/'))
		{
			GUIDebugMenuEntrySubmenu submenu = entry as GUIDebugMenuEntrySubmenu;
			entry = null;
			if (submenu != null)
				foreach (GUIDebugMenuEntry child in submenu.Entries)
					if (entry == null && child.Name == name)
						entry = child;
			if (entry == null)
				return null;
		}
		return entry;
	}

	// Stand-in only: a user's pick. A callback entry runs with the entry itself; an editing entry commits the value it shows. Returns the value the entry shows afterwards.
	public object Select(GUIDebugMenuEntry entry)
	{
		return Select(entry, entry.Value);
	}

	// Stand-in only: a user's edit of an entry: the value (kept in the entry's range) goes to its setter.
	public object Select(GUIDebugMenuEntry entry, object value)
	{
		try
		{
			if (entry.definition.Callback != null)
				entry.definition.Callback(entry);
			else if (entry.definition.Setter != null)
				entry.definition.Setter(entry.Clamp(value));
		}
		catch (Exception e)
		{
			// The menu runs inside OnGUI, where a thrown exception is logged and reported.
			Debug.LogException(e);
		}
		return entry.Value;
	}

	// Stand-in only: the tree as text, one entry per line: "+ submenu", "> callback", "name = value".
	public string Dump()
	{
		StringBuilder text = new StringBuilder();
		Dump(GetRootMenu(), 0, text);
		return text.ToString();
	}

	static void Dump(GUIDebugMenuEntry entry, int depth, StringBuilder text)
	{
		text.Append(' ', depth * 2);
		GUIDebugMenuEntrySubmenu submenu = entry as GUIDebugMenuEntrySubmenu;
		if (submenu != null)
			text.Append("+ ").Append(entry.Name).Append('\n');
		else if (entry.definition.Callback != null)
			text.Append("> ").Append(entry.Name).Append('\n');
		else
			text.Append(entry.Name).Append(" = ").Append(entry.Value).Append('\n');
		if (submenu != null)
			foreach (GUIDebugMenuEntry child in submenu.Entries)
				Dump(child, depth + 1, text);
	}
}
