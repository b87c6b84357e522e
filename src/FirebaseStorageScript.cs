/*
 * Downloads one resource from Firebase storage to its local path as a coroutine, keeping
 * filesDownloading as the count of downloads not yet completed; a failed download is logged but
 * still lowers the count.
 */
using System.Collections;
using System.Threading.Tasks;
using Firebase.Storage;
using UnityEngine;

// Copies resources from Firebase storage to the device, counting the copies in progress.
public static class FirebaseStorageScript
{
	public static int filesDownloading;

	public static IEnumerator DownloadFile(Resources.Resource resource)
	{
		filesDownloading += 1;
		Task task = FirebaseStorage.DefaultInstance.RootReference.Child(resource.pathRelativeFolder + resource.fileName).GetFileAsync(resource.PathLocal);
		yield return new WaitUntil(() => task.IsCompleted);
		filesDownloading -= 1;
		if (task.IsFaulted)
		{
			Debug.LogError("Downloading " + resource.pathRelativeFolder + resource.fileName + " failed: " + task.Exception);
		}
	}
}
