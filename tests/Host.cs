using System.Diagnostics;
using System.Text.RegularExpressions;

// Runs the start (example/) as a user would: one player's files and database in a fresh folder,
// commands on standard input, the screen read back from standard output.
public sealed class Host : IDisposable
{
	public static readonly string Repo = FindRepo();
	public readonly string Folder;
	Process process;
	public string Errors = "";

	public Host(string folder = null, string connectionUrl = null)
	{
		Folder = folder ?? Directory.CreateTempSubdirectory("klondike").FullName;
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
		{
			WorkingDirectory = Repo,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		info.Environment["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(Folder, "player");
		info.Environment["FIREBASE_DATABASE_FILE"] = Path.Combine(Folder, "database.json");
		if (connectionUrl != null) info.Environment["CONNECTION_CHECK_URL"] = connectionUrl;
		else info.Environment.Remove("CONNECTION_CHECK_URL");
		process = Process.Start(info);
		process.ErrorDataReceived += (_, e) => { lock (this) Errors += e.Data + "\n"; };
		process.BeginErrorReadLine();
	}

	// Offline: the connection check asks a port where nothing listens.
	public static Host Offline(string folder = null) => new Host(folder, "http://127.0.0.1:9/");

	public void Send(params string[] commands)
	{
		foreach (string command in commands) process.StandardInput.WriteLine(command);
	}

	// The screen under that object, one line an object.
	public List<string> Screen(string name = "")
	{
		Send("screen " + (name.Contains(' ') ? "\"" + name + "\"" : name));
		var lines = new List<string>();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != "")
		{
			if (line == null || line.StartsWith("error:")) throw new Exception(line ?? "the host ended: " + Errors);
			lines.Add(line);
		}
		return lines;
	}

	public string Text(string name) => Regex.Match(Screen(name)[0], "\"(.*)\"").Groups[1].Value;

	public string Database => File.Exists(Path.Combine(Folder, "database.json")) ? File.ReadAllText(Path.Combine(Folder, "database.json")) : "";

	public string Param(string name)
	{
		string path = Path.Combine(Folder, "player", name + ".txt");
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	// The cards on the board, once they have stopped sliding: each stack's cards bottom first, and which are open.
	public Dictionary<string, List<(string name, bool open)>> Board()
	{
		Send("wait 0.2");
		var stacks = new Dictionary<string, List<(string name, bool open)>>();
		var positions = new Dictionary<(float, float), string>();
		List<string> lines = Screen("Board");
		for (int i = 1; i < lines.Count; i++)
		{
			Match m = Regex.Match(lines[i], @"^  (\w+|\w+ \w+) \((-?[\d.]+), (-?[\d.]+)\)$");
			if (!m.Success) continue;
			(float x, float y) at = (float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value));
			string name = m.Groups[1].Value;
			if (!name.Contains(' '))
			{
				positions[at] = name;
				stacks[name] = new List<(string, bool)>();
				continue;
			}
			// A tableau card lies below its column; the waste fans out beside its pile.
			string stack = positions.GetValueOrDefault(at)
				?? positions.Where(p => p.Key.Item1 == at.x && p.Value.StartsWith("CardsStack")).Select(p => p.Value).FirstOrDefault()
				?? "OpenedStack";
			stacks[stack].Add((name, i + 1 == lines.Count || !lines[i + 1].StartsWith("    Back")));
		}
		return stacks;
	}

	// Plays a deal that the foundations alone can take (a winning deal of complexity 0 in draw 1):
	// double taps every top card that fits a foundation, else taps the stock.
	public void PlayToFoundations()
	{
		for (int step = 0; step < 600; step++)
		{
			var board = Board();
			var foundations = board.Where(s => s.Key.StartsWith("FinalStack")).Select(s => s.Value).ToList();
			if (foundations.All(f => f.Count == 13)) return;
			var tops = board.Where(s => s.Key.StartsWith("CardsStack") || s.Key == "OpenedStack")
				.Where(s => s.Value.Count > 0).Select(s => s.Value[^1].name);
			string fits = tops.FirstOrDefault(card => foundations.Any(f => f.Count == Rank(card) && (f.Count == 0 || f[0].name.Split(' ')[1] == card.Split(' ')[1])));
			Send(fits != null ? "click \"" + fits + "\" 2" : "click ClosedStack");
		}
		throw new Exception("the deal was not won");
	}

	public static int Rank(string card) => Array.IndexOf(new[] { "Ace", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King" }, card.Split(' ')[0]);

	// Ends the input and waits for the host to finish.
	public void Dispose()
	{
		process.StandardInput.Close();
		process.StandardOutput.ReadToEnd();
		process.WaitForExit();
	}

	static string FindRepo()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}
}
