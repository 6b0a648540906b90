// The start: does Unity's part and no more. It builds each scene's root objects (Scenes), runs the frame loop and
// stands in for the touch screen and the display with typed lines: tap, type, press, wait, show, quit. It starts the
// scene named on its command line (Splash by default).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public static void Main(string[] args)
	{
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.SceneBuilder = Scenes.Build;
		Engine.SceneContent = Scenes.SetInspectorValues;
		Application.LoadLevel(args.Length > 0 ? args[0] : "Splash");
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
				Selectable[] uiControls = go == null ? new Selectable[0] : go.GetComponents<Selectable>(); // uGUI
				if (controls.Length == 0 && uiControls.Length == 0) { Console.WriteLine("no control at " + rest); return; }
				try
				{
					foreach (AutoSpriteControlBase control in controls) control.Tap();
					foreach (Selectable control in uiControls) control.OnPointerClick();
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
					InputField input = field != null || fieldObject == null ? null : fieldObject.GetComponent<InputField>(); // uGUI
					if (field == null && input == null) continue;
					if (field != null) field.Type(rest.Substring(end).Trim());
					else input.text = rest.Substring(end).Trim();
					Engine.Frame();
					return;
				}
				Console.WriteLine("no text field at " + rest);
				break;
			case "press":
				// a button that OnGUI draws, by its label
				if (!Engine.GuiButtons.Contains(rest)) { Console.WriteLine("no button labelled " + rest); return; }
				Engine.PressButton(rest);
				Engine.Frame();
				break;
			case "back":
				// the phone's back key, which Unity reports as Escape
				Engine.PressKey(KeyCode.Escape);
				Engine.Frame();
				break;
			case "touch":
				// a touch of the screen anywhere, which Unity reports as mouse button 0 going down
				Engine.PressMouseButton();
				Engine.Frame();
				break;
			case "drag":
			case "pinch":
				// From the screen's middle: one finger moved by (dx, dy) pixels, or two fingers 400 apart sideways whose
				// distance changes by that much, in even steps over that many frames.
				float[] n = Array.ConvertAll(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
				if (n.Length != (command == "drag" ? 3 : 2)) goto default;
				float x = Screen.width / 2f, y = Screen.height / 2f;
				if (command == "drag") Fingers(new[] { x, y, n[0], n[1] }, (int)n[2]);
				else Fingers(new[] { x - 200f, y, -n[0] / 2f, 0f, x + 200f, y, n[0] / 2f, 0f }, (int)n[1]);
				break;
			default:
				Console.WriteLine("commands: tap <path>, type <path> <text>, press <label>, back, touch, drag <dx> <dy> <frames>, pinch <change> <frames>, wait <seconds>, show, quit");
				break;
		}
	}

	// Fingers (x, y, dx, dy each) touch down, move by (dx, dy) in even steps over the frames and lift: a frame each.
	static void Fingers(float[] f, int frames)
	{
		frames = Math.Max(frames, 1);
		for (int frame = 0; frame <= frames + 1; frame++)
		{
			Touch[] fingers = new Touch[f.Length / 4];
			for (int i = 0; i < fingers.Length; i++)
			{
				float dx = f[4 * i + 2] / frames, dy = f[4 * i + 3] / frames;
				int moved = Math.Min(frame, frames);
				fingers[i].position = new Vector2(f[4 * i] + dx * moved, f[4 * i + 1] + dy * moved);
				fingers[i].phase = frame == 0 ? TouchPhase.Began : frame > frames ? TouchPhase.Ended : TouchPhase.Moved;
				if (fingers[i].phase == TouchPhase.Moved) fingers[i].deltaPosition = new Vector2(dx, dy);
			}
			Engine.TouchScreen(fingers);
			Engine.Frame();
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

	// The display: for the active objects, each text, each bar's value, each enabled button's path and each playing sound.
	public static string Show()
	{
		StringBuilder text = new StringBuilder("[" + Application.loadedLevelName + "]\n");
		foreach (GameObject root in Engine.Roots)
			if (root.activeInHierarchy) Show(root.transform, root.name, text);
		foreach (string label in Engine.GuiButtons) text.AppendLine("GUI \"" + label + "\": button");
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
			else if (c is InputField) text.AppendLine(path + mark + ": field \"" + ((InputField)c).text + "\"");
			else if (c is Toggle) text.AppendLine(path + mark + ": toggle " + (((Toggle)c).isOn ? "on" : "off"));
			else if (c is Button && ((Button)c).interactable) text.AppendLine(path + mark + ": button");
			else if (c is UIProgressBar) text.AppendLine(path + mark + ": bar " + ((UIProgressBar)c).Value.ToString("0.00"));
			else if (c is AutoSpriteControlBase && ((AutoSpriteControlBase)c).controlIsEnabled) text.AppendLine(path + mark + ": button");
			if (c is EnergyMeter) text.AppendLine(path + mark + ": energy " + Lit(((EnergyMeter)c).GetEnergyBarPosition()));
			if (c is RotateGarageObject || c is RobotRotation) text.AppendLine(path + mark + ": turn " + node.rotation.eulerAngles.y.ToString("0.0"));
			if (c is Camera && (node.name == "GarageCamera" || node.name == "RobotShopCamera")) text.AppendLine(path + mark + ": field of view " + ((Camera)c).fieldOfView.ToString("0.0"));
			if (c is AudioSource && ((AudioSource)c).isPlaying) text.AppendLine(path + mark + ": audio \"" + ((AudioSource)c).clip.name + "\" " + ((AudioSource)c).volume.ToString("0.00"));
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
