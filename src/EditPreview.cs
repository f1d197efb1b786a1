/*
 * Plays an edited level as a preview. SuperOnStart rebuilds the level objects listed in the json
 * field under a shared parent, spawns a randomly picked weapon skin, and creates a touch panel
 * whose move and fire events aim and fire that weapon. Each shot plays a muzzle effect, launches a
 * pooled bullet from the muzzle toward the sight target, and ejects a cartridge with a physics
 * push. json and IsSave are read in SuperOnStart, so they must be set before it runs. OnDestroy
 * removes the panel, the target, the shared parent and the weapon.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class EditPreview : EffectWidget
{
    public ED_Void EventEndPreviwe;
    public bool IsSave;
    Button Btn_EndPreview;
    GameObject uEditParent;

    Transform Tran_Weapon;
    Transform Tran_WeaponRot;

    /// <summary>
    /// Slots 0 to 2 hold the numbered muzzle effects and slot 3 holds the "_god" one. OnTouchFire
    /// indexes this array by speed grade, so a grade outside 0 to 3 throws.
    /// </summary>
    ParticleSystem[] Lis_MuzzleEffect = new ParticleSystem[4];
    SkinTemplate SkinTemp;

    EditTouchPanel sEditTouchPanel;

    GameObject Obj_SightTager;
    Animator An_Weapon;

    GameObject Obj_Gunsight;
    GameObject Obj_Muzzle;
    public string json = "";
    protected override void SuperOnAwake()
    {
        // Rebuilt level objects and fired bullets are parented here, so destroying it in OnDestroy
        // removes them all at once.
        uEditParent = new GameObject();
        Btn_EndPreview = gameObject.FindComponent<Button>("Btn_EndPreview");
        Btn_EndPreview.onClick.AddListener(delegate {
            if (EventEndPreviwe != null)
            {
                EventEndPreviwe();
            }
        });
    }
    protected override void SuperOnStart()
    {
        // The button is hidden when the preview is opened with IsSave set, which leaves no way to
        // raise EventEndPreviwe from it.
        Btn_EndPreview.gameObject.SetActive(!IsSave);
        InitOject();

        Obj_SightTager = new GameObject("Tager");

        Tran_Weapon = new GameObject("Weapon").transform;
        Tran_Weapon.position = GameSetting.Instance.WeaponPos_Start;
        // The weapon root must exist first because the pooled model is created under it.
        UpdateWeaponModel();

        sEditTouchPanel = PanelManager.Create<EditTouchPanel>("UI/Prefabs/TouchPanel", gameObject, delegate (EditTouchPanel panel)
        {
            panel.SkinTemp = SkinTemp;
            panel.Tager = Obj_SightTager.transform;
            panel.ED_OnTouchFire += OnTouchFire;
            panel.ED_OnTouchMove += OnTouchMove;
        });
    }
    public void UpdateWeaponModel()
    {
        // The int overload of Random.Range excludes its maximum, so a template id from 1001 to
        // 1010 is chosen.
        SkinTemp = SkinTemplate.Tem(Random.Range(1001, 1011));
        Obj_Gunsight = Singleton<PoolManager>.Instance.CreatePool(SkinTemp.WeaponModel, PoolType.Weapon, Tran_Weapon);

        Lis_MuzzleEffect[0] = MTUtils.FindComponent<ParticleSystem>(Obj_Gunsight, "muzzle_" + SkinTemp.WeaponModel + "_0");
        Lis_MuzzleEffect[1] = MTUtils.FindComponent<ParticleSystem>(Obj_Gunsight, "muzzle_" + SkinTemp.WeaponModel + "_1");
        Lis_MuzzleEffect[2] = MTUtils.FindComponent<ParticleSystem>(Obj_Gunsight, "muzzle_" + SkinTemp.WeaponModel + "_2");
        Lis_MuzzleEffect[3] = MTUtils.FindComponent<ParticleSystem>(Obj_Gunsight, "muzzle_" + SkinTemp.WeaponModel + "_god");

        Obj_Muzzle = MTUtils.FindGameObjectByName(Obj_Gunsight, "muzzle");
        Obj_Gunsight.transform.localScale = Vector3.one * 20;

        An_Weapon = Obj_Gunsight.GetComponent<Animator>();

    }
    void OnTouchFire(int speedGrade)
    {
        Lis_MuzzleEffect[speedGrade].Play();
        An_Weapon.Play(SkinTemp.WeaponModel);

        // The weapon model's world rotation is read once so the bullet can copy it and the
        // cartridge can take it turned 90 degrees about x.
        Vector3 eulerAngles = Obj_Gunsight.transform.rotation.eulerAngles;

        GameObject sObject_Bullet = Singleton<PoolManager>.Instance.CreatePool(SkinTemp.BulletModel, PoolType.Bullet, uEditParent.transform);
        sObject_Bullet.transform.position = Obj_Muzzle.transform.position;
        sObject_Bullet.transform.rotation = Quaternion.Euler(eulerAngles);
        Warhead warhead = sObject_Bullet.GetComponent<Warhead>();
        warhead.SkinTemp = SkinTemp;
        // Velocity is the unit vector from muzzle to sight target times BulletSpeed. With the
        // target straight ahead and BulletSpeed 50, the velocity is 50 along that line whatever
        // the distance.
        warhead.ResetFier(speedGrade, Vector3.Normalize(Obj_SightTager.transform.position - Obj_Muzzle.transform.position) * SkinTemp.BulletSpeed);


        // With no parent, cartridges are not under uEditParent and are not removed by OnDestroy.
        GameObject sObject_Cartridge = Singleton<PoolManager>.Instance.CreatePool("cartridge", PoolType.Bullet, null);
        sObject_Cartridge.transform.position = Obj_Gunsight.transform.position;
        eulerAngles.x += 90;
        sObject_Cartridge.transform.rotation = Quaternion.Euler(eulerAngles);
        sObject_Cartridge.GetComponent<Rigidbody>().AddForce(SKTools.V3RotateAround(Obj_Gunsight.transform.right, 60, Obj_Gunsight.transform.forward) * 20);
    }


    void OnTouchMove(Vector3 pos)
    {
        // Turning the weapon root turns the model and muzzle with it, and so the point bullets
        // start from, toward the touch position.
        Tran_Weapon.transform.LookAt(pos);
    }

    private void InitOject()
    {
        // With an empty json string the preview shows no level objects.
        if (json != "")
        {
            JsonData jd = JsonMapper.ToObject(json);
            // Expects a "root" array whose entries each carry a "name". Entries with other names
            // are skipped, and each matching entry is handed whole to the spawned object as its
            // line data.
            foreach (JsonData item in jd["root"])
            {
                switch (item["name"].ToString())
                {
                    case "Edit_Boss":
                        GameObject sbossPrefab = Singleton<PoolManager>.Instance.CreatePool("Entities/Prefabs/Object/Object_Boss", uEditParent.transform);
                        ObjectBoss sObjectBoss = sbossPrefab.GetComponent<ObjectBoss>();
                        sObjectBoss.Json_LineData = item;
                        break;
                    case "Edit_Obstacle":
                        GameObject sObstaclePrefab = Singleton<PoolManager>.Instance.CreatePool("Entities/Prefabs/Object/Object_Obstacle", uEditParent.transform);
                        ObjectObstacle sObjectObstacle = sObstaclePrefab.GetComponent<ObjectObstacle>();
                        sObjectObstacle.Json_LineData = item;
                        break;
                    case "Edit_Target":
                        GameObject sTargetPrefab = Singleton<PoolManager>.Instance.CreatePool("Entities/Prefabs/Object/Object_Target", uEditParent.transform);
                        ObjectTarget sObjectTarget = sTargetPrefab.GetComponent<ObjectTarget>();
                        sObjectTarget.Json_LineData = item;
                        break;
                    case "Edit_GoldTarget":
                        GameObject sgoldTargetPrefab = Singleton<PoolManager>.Instance.CreatePool("Entities/Prefabs/Object/Object_GoldTarget", uEditParent.transform);
                        ObjectGoldTarget sObjectgoldTarget = sgoldTargetPrefab.GetComponent<ObjectGoldTarget>();
                        sObjectgoldTarget.Json_LineData = item;
                        break;
                }
            }
        }
    }

    private void OnDestroy()
    {
        // These objects are all made in SuperOnStart, which must have run before destruction.
        Destroy(sEditTouchPanel.gameObject);
        Destroy(Obj_SightTager);
        Destroy(uEditParent);
        Destroy(Tran_Weapon.gameObject);
    }
}
