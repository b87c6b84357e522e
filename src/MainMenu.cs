/*
 * Scene singleton that exposes the main menu's resume and replay objects to other scripts;
 * duplicates go to Technical.SingletonCloneCreated.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	public static MainMenu Instance { get; private set; }
	public GameObject resumeObject;
	public GameObject replayObject;

	private void Awake()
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
}
