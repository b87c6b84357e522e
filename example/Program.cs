// The host: does what Unity's player does for this game and no more. It builds the scene
// (Scene.cs), runs its frames and turns standard input, one command a line, into a user's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;

public static class Program
{
	public static void Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// The connection check asks a server on this machine unless a setting names another.
		if (Environment.GetEnvironmentVariable("CONNECTION_CHECK_URL") == null)
			Environment.SetEnvironmentVariable("CONNECTION_CHECK_URL", ConnectionCheckServer.Start());
		Scene.Build();
		Engine.Wait(1f);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				Run(Tokens(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			Engine.Frame();
		}
	}

	static void Run(List<string> words)
	{
		if (words.Count == 0) return;
		switch (words[0])
		{
			case "call": Call(words[1], words.Skip(2).ToArray()); break;
			case "click":
				GameObject clicked = Find(words[1]);
				int count = words.Count > 2 ? int.Parse(words[2]) : 1;
				// A double tap reaches the handlers as a first and a second click.
				for (int c = 1; c <= count; c++)
				{
					foreach (var handler in clicked.GetComponents<IPointerClickHandler>())
						handler.OnPointerClick(new PointerEventData { clickCount = c, pointerDrag = clicked });
					foreach (Component component in clicked.GetComponents<Component>())
						if (Scene.buttons.TryGetValue(component.GetType(), out var press)) press(component);
				}
				break;
			case "drag": Drag(Find(words[1]), Find(words[2])); break;
			case "set":
				Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2]);
				Scene.sliderChanged[words[1]]();
				break;
			case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1])); break;
			case "device": Engine.TurnDevice(Enum.Parse<DeviceOrientation>(words[1])); break;
			case "wait": Engine.Wait(float.Parse(words[1])); break;
			case "screen":
				foreach (GameObject root in words.Count > 1 ? new[] { Find(words[1]) } : Engine.Roots.ToArray())
					Print(root, 0);
				// An empty line ends the picture.
				Console.WriteLine();
				break;
			default: Console.WriteLine("error: unknown command " + words[0]); break;
		}
	}

	// A button's call: the public method on the scene's instance of the type (an active one first), or the static one.
	static void Call(string target, string[] args)
	{
		string[] parts = target.Split('.');
		Type type = typeof(Game).Assembly.GetType(parts[0]) ?? throw new Exception("no type " + parts[0]);
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.First(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
		object instance = method.IsStatic ? null : All().OrderBy(g => g.activeInHierarchy)
			.Select(g => g.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType)).LastOrDefault(c => c) ?? throw new Exception("no " + type.Name);
		object[] values = method.GetParameters()
			.Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType))
			.ToArray();
		method.Invoke(instance, values);
	}

	// As Unity's event system: begin, one move onto the target, the drop on the target, then the end.
	static void Drag(GameObject dragged, GameObject target)
	{
		var data = new PointerEventData { pointerDrag = dragged };
		foreach (var handler in dragged.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(data);
		data.delta = (target.GetComponent<RectTransform>().anchoredPosition - dragged.GetComponent<RectTransform>().anchoredPosition)
			* Constants.SCREEN_SCALE_FACTOR;
		foreach (var handler in dragged.GetComponents<IDragHandler>()) handler.OnDrag(data);
		foreach (var handler in target.GetComponents<IDropHandler>()) handler.OnDrop(data);
		foreach (var handler in dragged.GetComponents<IEndDragHandler>()) handler.OnEndDrag(data);
	}

	// The scene's objects, the prefabs left out.
	static IEnumerable<GameObject> All()
	{
		foreach (GameObject root in Engine.Roots.Where(r => r != Scene.prefabs))
			foreach (GameObject g in Tree(root))
				yield return g;
	}

	static IEnumerable<GameObject> Tree(GameObject g)
	{
		yield return g;
		for (int i = 0; i < g.transform.childCount; i++)
			foreach (GameObject child in Tree(g.transform.GetChild(i).gameObject))
				yield return child;
	}

	// The active object of that name that was drawn last, as a tap would reach it; NAME@N is the Nth of them.
	static GameObject Find(string name)
	{
		string[] parts = name.Split('@');
		var found = All().Where(g => g.activeInHierarchy && g.name == parts[0]).ToList();
		int index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : found.Count - 1;
		return index >= 0 && index < found.Count ? found[index] : throw new Exception("no active object " + name);
	}

	static void Print(GameObject g, int depth)
	{
		if (!g.activeInHierarchy) return;
		string line = new string(' ', depth * 2) + g.name;
		Text text = g.GetComponent<Text>();
		if (text && text.enabled) line += " \"" + text.text?.Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
		Image image = g.GetComponent<Image>();
		if (image && image.enabled && image.sprite) line += " [" + image.sprite.name + "]";
		Slider slider = g.GetComponent<Slider>();
		if (slider) line += " value=" + slider.value;
		AudioSource audio = g.GetComponent<AudioSource>();
		if (audio && audio.isPlaying) line += " playing " + (audio.clip ? audio.clip.name : "");
		ParticleSystem particles = g.GetComponent<ParticleSystem>();
		if (particles && particles.isPlaying) line += " playing";
		Console.WriteLine(line + " " + g.GetComponent<RectTransform>().anchoredPosition);
		for (int i = 0; i < g.transform.childCount; i++)
			Print(g.transform.GetChild(i).gameObject, depth + 1);
	}

	// Words split at spaces; a name with spaces goes in double quotes.
	static List<string> Tokens(string line)
	{
		var words = new List<string>();
		for (int i = 0; i < line.Length; i++)
		{
			if (line[i] == ' ') continue;
			int end = line[i] == '"' ? line.IndexOf('"', i + 1) : line.IndexOf(' ', i);
			if (end < 0) end = line.Length;
			words.Add(line.Substring(line[i] == '"' ? i + 1 : i, end - (line[i] == '"' ? i + 1 : i)));
			i = end;
		}
		return words;
	}
}
