// Stand-in for the Firebase Unity SDK's realtime database, holding only what this project calls.
// The whole tree is one JSON file (FIREBASE_DATABASE_FILE, default .run/database.json), read on
// each call and written back on each set; a missing file is an empty tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase.Database
{
	public class FirebaseDatabase
	{
		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
		public DatabaseReference RootReference => new DatabaseReference(new string[0]);
	}

	public class DatabaseReference
	{
		readonly string[] keys;
		internal DatabaseReference(string[] keys) { this.keys = keys; }

		static string FilePath => Environment.GetEnvironmentVariable("FIREBASE_DATABASE_FILE") ?? ".run/database.json";

		public DatabaseReference Child(string path) =>
			new DatabaseReference(keys.Concat(path.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray());

		public Task<DataSnapshot> GetValueAsync()
		{
			// Completes at once from the file, unlike the Firebase SDK, whose task completes only
			// after the server answers; callers waiting on IsCompleted resume at their first
			// check.
			JsonNode node = File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)) : null;
			foreach (string key in keys)
				node = (node as JsonObject)?[key];
			return Task.FromResult(new DataSnapshot(node));
		}

		public Task SetValueAsync(object value) => SetRawJsonValueAsync(JsonSerializer.Serialize(value));

		public Task SetRawJsonValueAsync(string json)
		{
			JsonNode value = JsonNode.Parse(json);
			JsonNode root = File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)) : null;
			if (keys.Length == 0)
				root = value;
			else
			{
				// Objects missing on the way down (or values in their place) become empty objects.
				if (!(root is JsonObject))
					root = new JsonObject();
				JsonObject parent = (JsonObject)root;
				foreach (string key in keys.Take(keys.Length - 1))
					parent = parent[key] as JsonObject ?? (JsonObject)(parent[key] = new JsonObject());
				parent[keys[keys.Length - 1]] = value;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, root?.ToJsonString() ?? "null");
			return Task.CompletedTask;
		}
	}

	public class DataSnapshot
	{
		readonly JsonNode node;
		internal DataSnapshot(JsonNode node) { this.node = node; }

		public bool Exists => node != null;
		public long ChildrenCount => node is JsonObject o ? o.Count : node is JsonArray a ? a.Count : 0;
		public object Value => ToValue(node);
		public string GetRawJsonValue() => node?.ToJsonString();

		static object ToValue(JsonNode node) => node switch
		{
			null => null,
			JsonObject o => o.ToDictionary(p => p.Key, p => ToValue(p.Value)),
			JsonArray a => a.Select(ToValue).ToList(),
			_ => node.GetValueKind() switch
			{
				JsonValueKind.String => node.GetValue<string>(),
				JsonValueKind.True => true,
				JsonValueKind.False => false,
				_ => node.AsValue().TryGetValue(out long l) ? (object)l : node.GetValue<double>()
			}
		};
	}
}
