using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A firework (with its ParticleSystem) on the finish popup; after a win a random one fires now and then.
public class Rocket : MonoBehaviour
{
	private static List<Rocket> rockets = new List<Rocket>();

	private void Awake()
	{
		rockets.Add(this);
	}

	public static void StartShooting()
	{
		StopShooting();
		CoroutinesManager.Instance.rocketsShooter = Shooting();
		CoroutinesManager.Instance.StartCoroutine(CoroutinesManager.Instance.rocketsShooter);
	}

	public static void StopShooting()
	{
		if (CoroutinesManager.Instance.rocketsShooter != null)
		{
			CoroutinesManager.Instance.StopCoroutine(CoroutinesManager.Instance.rocketsShooter);
		}
	}

	private static IEnumerator Shooting()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
			// Rockets wake only when the popup first shows.
			if (rockets.Count > 0)
			{
				rockets[Random.Range(0, rockets.Count)].GetComponent<ParticleSystem>().Play();
			}
		}
	}
}
