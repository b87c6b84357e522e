// Stand-in for the Firebase Unity SDK's storage, holding only what this project calls.
// Files are copied from the folder FIREBASE_STORAGE_FOLDER (default stubs/storage).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
	public class FirebaseStorage
	{
		public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();
		public StorageReference RootReference => new StorageReference("");
	}

	public class StorageReference
	{
		readonly string path;
		internal StorageReference(string path) { this.path = path; }

		public StorageReference Child(string path) => new StorageReference((this.path + "/" + path).Trim('/'));

		// Completes at once; faults when the file is missing.
		public Task GetFileAsync(string destinationFilePath)
		{
			try
			{
				string folder = Environment.GetEnvironmentVariable("FIREBASE_STORAGE_FOLDER") ?? "stubs/storage";
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destinationFilePath)));
				File.Copy(Path.Combine(folder, path), destinationFilePath, true);
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(e);
			}
		}
	}
}
