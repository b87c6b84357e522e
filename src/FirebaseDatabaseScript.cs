using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Firebase.Database;
using UnityEngine;

// Singleton that reads and writes the Firebase realtime database through requests that carry
// their results back to the caller.
public class FirebaseDatabaseScript : MonoBehaviour
{
	public static FirebaseDatabaseScript Instance { get; private set; }

	public class ReadRequest<T>
	{
		public string path;
		public string key;
		public T value;
		public long childsCount;

		public ReadRequest(string path, string key)
		{
			this.path = path;
			this.key = key;
		}
	}

	public class WriteRequest<T>
	{
		public string path;
		public T value;
		public bool isJson;

		public WriteRequest(string path, T value, bool isJson)
		{
			this.path = path;
			this.value = value;
			this.isJson = isJson;
		}
	}

	void Awake()
	{
		if (!Instance)
		{
			Instance = this;
		}
		else
		{
			Technical.SingletonCloneCreated(this);
		}
	}

	static DatabaseReference Reference(string path, string key)
	{
		DatabaseReference reference = FirebaseDatabase.DefaultInstance.RootReference.Child(path);
		return string.IsNullOrEmpty(key) ? reference : reference.Child(key);
	}

	// Waits for the reference's value, then hands the snapshot to done.
	static IEnumerator Read(DatabaseReference reference, Action<DataSnapshot> done)
	{
		Task<DataSnapshot> task = reference.GetValueAsync();
		yield return new WaitUntil(() => task.IsCompleted);
		done(task.Result);
	}

	public static IEnumerator ReadValue<T>(ReadRequest<T> request)
	{
		return Read(Reference(request.path, request.key), snapshot => request.value = ConvertValue<T>(snapshot.Value));
	}

	public static IEnumerator ReadValueList<T>(ReadRequest<T> request)
	{
		return Read(Reference(request.path, request.key),
			snapshot => request.value = snapshot.Value is T list ? list : (T)(object)new List<object>());
	}

	// Counts the children of the path; the key is not used.
	public static IEnumerator GetChildCount<T>(ReadRequest<T> request)
	{
		return Read(Reference(request.path, string.Empty), snapshot => request.childsCount = snapshot.ChildrenCount);
	}

	public static void WriteValue<T>(WriteRequest<T> request)
	{
		DatabaseReference reference = Reference(request.path, string.Empty);
		if (request.isJson)
		{
			reference.SetRawJsonValueAsync(request.value.ToString());
		}
		else
		{
			reference.SetValueAsync(request.value);
		}
	}

	// Hands the player's stored result for that date to done, or null when there is none.
	public IEnumerator GetDailyData(DateTime date, Action<GameData.DailyGameResult> done)
	{
		return Read(Reference("users/" + GameData.playerId + "/daily/" + Technical.ConvertDateTimeToDateString(date), string.Empty),
			snapshot => done(snapshot.Exists ? JsonUtility.FromJson<GameData.DailyGameResult>(snapshot.GetRawJsonValue()) : null));
	}

	// A stored value as T: text from any scalar, bool? from a bool, a dictionary from an object,
	// otherwise default(T).
	static T ConvertValue<T>(object value)
	{
		if (value is T same)
		{
			return same;
		}
		if (typeof(T) == typeof(string) && value is IConvertible)
		{
			return (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		if (value != null)
		{
			Debug.Log("Stored value " + value + " is not " + typeof(T));
		}
		return default(T);
	}
}
