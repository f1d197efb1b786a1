// Stand-in for the Unity engine (UnityEngine.U2D): SpriteAtlas, a blank placeholder atlas.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public SpriteAtlas()
        {
        }

        // A blank sprite named as asked.
        public Sprite GetSprite(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            return sprite;
        }
    }
}
