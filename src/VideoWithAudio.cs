/*
 * Plays a video with its first audio track routed to an AudioSource. The source is paused until
 * preparation finishes, then the video and audio start together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class VideoWithAudio : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public AudioSource audioSource;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(PlayWithAudio());
    }
    IEnumerator PlayWithAudio()
    {
        audioSource.Pause();
        videoPlayer.EnableAudioTrack(0, true);
        videoPlayer.SetTargetAudioSource(0, audioSource);
        Debug.Log("ыыы " + videoPlayer.audioTrackCount);
        videoPlayer.Prepare();
        while (!videoPlayer.isPrepared)
        {
            yield return null;
        }
        videoPlayer.Play();
        audioSource.Play();
    }
}
