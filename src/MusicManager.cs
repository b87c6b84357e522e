/*
 * Singleton that plays sound effects through a single AudioSource; PlaySFX swaps the clip and
 * restarts it, so a new effect cuts off the one already playing.
 */
using UnityEngine;

// Plays sound effects.
public class MusicManager : MonoBehaviour
{
    // Instance
    public static MusicManager Instance { get; private set; }

    public enum Sfx { CoinsShower, GameLost }

    public AudioSource audioSource;
    // Indexed by Sfx
    public AudioClip[] sfxClips;

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Technical.SingletonCloneCreated(this);
    }

    public void PlaySFX(Sfx sfx)
    {
        audioSource.clip = sfxClips[(int)sfx];
        audioSource.Play();
    }
}
