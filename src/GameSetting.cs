/*
 * Holds the tunable game values as one ScriptableObject asset. The asset is loaded from Resources
 * by the name GameSetting on the first access to Instance and then cached in a static field. Other
 * code reads the fields directly: Warhead takes its ring radii, its gold rewards per ring and
 * object layer, and its pierce limits per speed grade from here.
 */
using System.Collections.Generic;
using UnityEngine;

#region 数据模型
[CreateAssetMenu(menuName = "Game Config/Game Setting")]
public class GameSetting : ScriptableObject
{
    /// <summary>
    /// Resources.Load returns null when no asset of that name and type exists. The cache then stays
    /// null, and each access tries to load again.
    /// </summary>
    public static GameSetting Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = Resources.Load<GameSetting>("GameSetting");
            return _Instance;
        }
    }
    private static GameSetting _Instance;
    [Header("是否是测试模式")]
    public bool IsEdit;
    [Header("相机移动速度单位")]
    public float CameraMoveSpeed = 60;
    [Header("相机位置")]
    public Vector3 CameraPos_Start = new Vector3(0,3.25f,-6);
    [Header("武器位置")]
    public Vector3 WeaponPos_Start = new Vector3(0, 1, 0);

    [Header("子弹时间")]
    public float BulletTimeScale = 0.3f;//慢镜头的速度效果
    public float SpeedTimeScale = 1.5f;//加速
    public float Speed = 3;//速度
    [Header("一环")]
    public float One_Ring =0.3f;

    [Header("二环")]
    public float Two_Ring = 0.8f;

    [Header("三环")]
    public float Three_Ring = 1.3f;

    [Header("四环")]
    public float Four_Ring = 1.3f;

    [Header("镜头")]
    public float CamareMaxAngle = 10;//摄像机最大旋转角度
    public float CamareSmoothFactor = 3;//摄像机转动速度
    public int CamareMaxfieldOfView = 40;//摄像机视角变换
    public int CamareToMaxTime = 3;//摄像机转动到最大值的时间(s)
    [Header("boss奖励")]
    public int Boss_Gold_One_Ring = 3;//一环奖励
    public int Boss_Gold_Two_Ring = 2;//奖励
    public int Boss_Gold_Three_Ring = 1;//奖励
    public int Boss_Gold_Four_Ring;

    [Header("Gold奖励")]
    public int Gold_Gold_One_Ring = 8;//一环奖励
    public int Gold_Gold_Two_Ring = 7;//奖励
    public int Gold_Gold_Three_Ring = 6;//奖励
    public int Gold_Gold_Four_Ring = 5;//奖励

    [Header("Target奖励")]
    public int Target_Gold_One_Ring = 2;//一环奖励
    public int Target_Gold_Two_Ring = 1;//奖励
    public int Target_Gold_Three_Ring;
    public int Target_Gold_Four_Ring;

    [Header("蓄力")]
    public List<FocoEnergiaInfo> FocoEnergiaInfos;
    [Header("地图数")]
    public int MapCount;
    [System.Serializable]
    public class FocoEnergiaInfo
    {
        [Header("穿透Boss数")]
        public int HitBoss = 2;
        [Header("穿透障碍数")]
        public int HitObstacle = 2;
    }
    [Header("烟雾颜色")]
    public List<Color> FogColor = new List<Color>();
    [Header("灯光颜色")]
    public List<Color> LightColor = new List<Color>();
    [Header("背景颜色")]
    public List<Color> BackGroudColor = new List<Color>();
}
#endregion
