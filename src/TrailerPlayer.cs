using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Plays the trailer through the VideoPlayer on its object and raises OnMovieComplete at its end.
/// </summary>
[RequireComponent(typeof(VideoPlayer))]
public class TrailerPlayer : MonoBehaviour
{
    public delegate void EventHandler();
    public event EventHandler OnMovieComplete;

    private VideoPlayer videoPlayer;

    void Awake()
    {
        videoPlayer = GetComponent<VideoPlayer>();
        videoPlayer.loopPointReached += onLoopPointReached;
    }

    public void Play()
    {
        videoPlayer.Play();
    }

    public void Stop()
    {
        videoPlayer.Stop();
    }

    private void onLoopPointReached(VideoPlayer source)
    {
        if (OnMovieComplete != null)
            OnMovieComplete();
    }
}
