// Stand-in for UnityEngine.Sprite, Texture, AudioClip and Font (Unity engine): blank art assets, known by name only.
namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture : Object { }
    public class AudioClip : Object { }
    public class Font : Object { }
}
