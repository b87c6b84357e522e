/*
 * Acts as one shared host for long-running coroutines. Each iterator is kept in a public field, so
 * other components can start and stop that same iterator through this object. Awake registers the
 * first instance and prepares the final-stack series iterator from Card.
 */
using System.Collections;
using UnityEngine;

public class CoroutinesManager : MonoBehaviour
{
    // Instance
    public static CoroutinesManager Instance { get; private set; }


    // Coroutines
    public IEnumerator hintTimer;
    public IEnumerator gameTimer;
    public IEnumerator timeAttackTimer;
    public IEnumerator rocketsShooter;
    public IEnumerator orientationChecker;
    public IEnumerator timerToRefreshFinalStackSeriesCounter;
    public IEnumerator dailyChallengeRefresher;

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Technical.SingletonCloneCreated(this);
        timerToRefreshFinalStackSeriesCounter = Card.TimerToRefreshFinalStackSeriesCounter();
    }
}
