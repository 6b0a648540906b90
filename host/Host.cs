// The start: does Unity's part and no more. It builds each scene's root objects (Scenes), runs the frame loop and
// stands in for the touch screen and the display with typed lines: tap, type, wait, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Host
{
	public static void Main(string[] args)
	{
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.SceneBuilder = Scenes.Build;
		Engine.SceneContent = Scenes.SetInspectorValues;
		Application.LoadLevel("Splash");
		Engine.Frame();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			Run(line);
		}
	}

	// One typed command; answers a line that says what went wrong, if anything did.
	public static void Run(string line)
	{
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "wait":
				Engine.Run(rest.Length > 0 ? float.Parse(rest, CultureInfo.InvariantCulture) : 1f);
				break;
			case "show":
				Console.Write(Show());
				break;
			case "tap":
				GameObject go = Find(rest);
				AutoSpriteControlBase[] controls = go == null ? new AutoSpriteControlBase[0] : go.GetComponents<AutoSpriteControlBase>();
				if (controls.Length == 0) { Console.WriteLine("no control at " + rest); return; }
				try
				{
					foreach (AutoSpriteControlBase control in controls) control.Tap();
				}
				catch (Exception e) { Console.WriteLine("Exception: " + e); } // as Unity logs an input handler's
				Engine.Frame();
				break;
			case "type":
				// The path may hold spaces: the longest start of the line that names a text field is the path.
				for (int end = rest.Length; end > 0; end = rest.LastIndexOf(' ', end - 1))
				{
					GameObject fieldObject = Find(rest.Substring(0, end));
					UITextField field = fieldObject == null ? null : fieldObject.GetComponent<UITextField>();
					if (field == null) continue;
					field.Type(rest.Substring(end).Trim());
					Engine.Frame();
					return;
				}
				Console.WriteLine("no text field at " + rest);
				break;
			case "back":
				// the phone's back key, which Unity reports as Escape
				Engine.PressKey(KeyCode.Escape);
				Engine.Frame();
				break;
			case "touch":
				// a touch of the screen anywhere, which Unity reports as mouse button 0 going down
				Engine.TouchScreen();
				Engine.Frame();
				break;
			default:
				Console.WriteLine("commands: tap <path>, type <path> <text>, back, touch, wait <seconds>, show, quit");
				break;
		}
	}

	// An object by its path from a scene root, without making placeholders. A name matches the first active object
	// of that name; "name#n" is the n-th (from 0) of several siblings of that name, as `show` prints them.
	public static GameObject Find(string path)
	{
		List<Transform> nodes = new List<Transform>();
		foreach (GameObject root in Engine.Roots) nodes.Add(root.transform);
		Transform found = null;
		foreach (string name in path.Split('/'))
		{
			string[] parts = name.Split('#');
			List<Transform> named = nodes.FindAll(t => t.name == parts[0]);
			found = parts.Length > 1 ? named.ElementAtOrDefault(int.Parse(parts[1])) : named.Find(t => t.gameObject.activeInHierarchy) ?? named.Find(t => true);
			if (found == null) return null;
			nodes = new List<Transform>();
			foreach (Transform child in found) nodes.Add(child);
		}
		return found.gameObject;
	}

	// The display: for the active objects, each text, each bar's value and each enabled button's path.
	public static string Show()
	{
		StringBuilder text = new StringBuilder("[" + Application.loadedLevelName + "]\n");
		foreach (GameObject root in Engine.Roots)
			if (root.activeInHierarchy) Show(root.transform, root.name, text);
		return text.ToString();
	}

	// An energy meter shows its full slots on the GUI layer: "lit/slots".
	static string Lit(Transform slots)
	{
		int lit = 0, gui = LayerMask.NameToLayer("GUI");
		foreach (Transform slot in slots)
			if (slot.gameObject.layer == gui) lit++;
		return lit + "/" + slots.childCount;
	}

	static void Show(Transform node, string path, StringBuilder text)
	{
		string mark = node.gameObject.IsPlaceholder ? " (placeholder)" : "";
		foreach (Component c in node.GetComponents<Component>())
		{
			if (c is SpriteText && ((SpriteText)c).Text != "") text.AppendLine(path + mark + ": \"" + ((SpriteText)c).Text + "\"");
			else if (c is UITextField) text.AppendLine(path + mark + ": field \"" + ((UITextField)c).Text + "\"");
			else if (c is UIProgressBar) text.AppendLine(path + mark + ": bar " + ((UIProgressBar)c).Value.ToString("0.00"));
			else if (c is AutoSpriteControlBase && ((AutoSpriteControlBase)c).controlIsEnabled) text.AppendLine(path + mark + ": button");
			if (c is EnergyMeter) text.AppendLine(path + mark + ": energy " + Lit(((EnergyMeter)c).GetEnergyBarPosition()));
		}
		Dictionary<string, int> count = new Dictionary<string, int>(), seen = new Dictionary<string, int>();
		foreach (Transform child in node) count[child.name] = count.ContainsKey(child.name) ? count[child.name] + 1 : 1;
		foreach (Transform child in node)
		{
			int index = seen.ContainsKey(child.name) ? seen[child.name] : 0;
			seen[child.name] = index + 1;
			string name = count[child.name] > 1 ? child.name + "#" + index : child.name;
			if (child.gameObject.activeSelf) Show(child, path + "/" + name, text);
		}
	}
}
