// Stand-in for the Unity engine (UnityEngine) and TextMeshPro (TMPro): what draws and what sounds.
// Engine.Draw shows sprites and texts on the text screen; AudioSource.Play is the speaker.

namespace UnityEngine
{
    // The art is missing: a sprite is a blank placeholder, named for what it shows.
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length { get; init; }
    }

    // The speaker prints a line for each sound and stays busy for the clip's length.
    public class AudioSource : Component
    {
        public AudioClip clip;
        double playingUntil = double.MinValue;

        public bool isPlaying => Engine.now < playingUntil;

        public void Play()
        {
            playingUntil = Engine.now + clip.length;
            Engine.Out.WriteLine($"♪ {clip.name}");
        }
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
