// Stand-in for Unity's timeline player (UnityEngine.Playables): only what src/ uses.
// No timeline runs: Play and Stop show nothing; duration is what the scene gives it.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public double duration;
        public void Play() { }
        public void Stop() { }
    }
}
