// Stand-in for Unity's UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Video,
// UnityEngine.Playables and UnityEngine.SceneManagement, written for this project, holding only
// what the project calls. Video and timelines do nothing but keep their values.
using System.IO;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public int clickCount;
		public Vector2 delta;
		public GameObject pointerDrag;
	}

	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		// Never raised: nothing plays
#pragma warning disable CS0067
		public event EventHandler loopPointReached;
#pragma warning restore CS0067

		public string url;
		public double time;
		public bool isPrepared, isPlaying;
		public ushort audioTrackCount;

		// Prepared when the url's file exists
		public void Prepare() => isPrepared = File.Exists(url);
		public void Play() => isPlaying = true;
		public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
	}
}

namespace UnityEngine.Playables
{
	public class PlayableDirector : Behaviour
	{
		public void Play() { }
	}
}

namespace UnityEngine.SceneManagement
{
	// Scripts import this namespace without using anything from it
	internal static class SceneManager { }
}
