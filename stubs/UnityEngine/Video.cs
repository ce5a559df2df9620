// Stand-in for UnityEngine.Video, not Unity itself: a clip is a blank placeholder with a name and a
// length, and a player plays it from Play until that length has passed or Stop is called.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }

        public double length { get; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        double playEnd;

        public VideoClip clip { get; set; }

        public bool isPlaying => PlayerLoop.unscaledTime < playEnd;

        public void Play()
        {
            if (clip != null) playEnd = PlayerLoop.unscaledTime + clip.length;
        }

        public void Stop() => playEnd = 0;
    }
}
