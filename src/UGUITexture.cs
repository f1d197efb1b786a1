using UnityEngine;
/// <summary>
/// UGUITexture管理器
/// </summary>
public class UGUITexture{
    /// <summary>
    /// 从Texture目录里获取Texture
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Texture Getexture(string name)
    {
        // This loads from "UI/Texture/", while the flag textures below come from
        // "UI/Textures/Flag/".
        return Resources.Load<Texture>("UI/Texture/" + name);
    }
    /// <summary>
    /// 获取国旗图片
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Texture GetFlagTexture(string name)
    {
        return Resources.Load<Texture>("UI/Textures/Flag/" + name);
    }

    /// <summary>
    /// 获取画笔线段图片
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Texture GetLineTexture(string name)
    {
        return Resources.Load<Texture>("UI/Texture/Line/" + name);
    }
    /// <summary>
    /// 获取画笔图片
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Texture GetPenTexture(string name)
    {
        return Resources.Load<Texture>("UI/Texture/Pen/" + name);
    }
}
