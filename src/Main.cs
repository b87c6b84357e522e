/*
 * Unity behaviour whose Start and Update are empty, so it does nothing.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
	void Start()
	{
		
	}


	void Update()
	{

	}
}
