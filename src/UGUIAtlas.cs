/*
 * Loads each atlas from Resources only on its first request, then caches every sprite by name for
 * later lookups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
/// <summary>
/// UGUI图片资源管理
/// </summary>
public class UGUIAtlas
{
    public enum AtlasType
    {
        Game,
        NationalFlag,
        PhysicsObject
    }

    public class SpriteAtlasInfo
    {
        public SpriteAtlas spriteAtlas;
        public Dictionary<string, Sprite> sprites;
    }
    /// <summary>
    /// One cached entry per atlas type, shared by all callers.
    /// </summary>
    static Dictionary<AtlasType, SpriteAtlasInfo> atlas = new Dictionary<AtlasType, SpriteAtlasInfo>();
    /// <summary>
    /// 通过名称获取图集资源图片
    /// </summary>
    /// <param name="type"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Sprite GetSprite(AtlasType type, string name)
    {
        SpriteAtlasInfo info = null;
        if (atlas.ContainsKey(type))
        {
            info = atlas[type];
        }
        else
        {
            info = new SpriteAtlasInfo();
            atlas[type] = info;
            // The path comes from the enum name, so AtlasType.Game loads "UI/Game".
            info.spriteAtlas = Resources.Load<SpriteAtlas>("UI/" + type.ToString());
            info.sprites = new Dictionary<string, Sprite>();
        }

        if (!info.sprites.ContainsKey(name))
        {
            // SpriteAtlas.GetSprite returns a new copy on each call, so caching reuses one Sprite
            // per name. An unknown name caches null.
            info.sprites[name] = info.spriteAtlas.GetSprite(name);
        }
        return info.sprites[name];
    }
}
