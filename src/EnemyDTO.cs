/*
 * Holds one spawn entry whose values are all set once by the constructor; every property has a
 * private setter, so nothing outside the class can change an entry after it is built. Readers get
 * empty strings rather than null for the drop prefab name and the skill parameters.
 */
using System;

/// <summary>
/// One enemy to spawn. The override values (attack to coin) are -1, or empty for skillPara, to keep
/// the prefab's own value.
/// </summary>
[Serializable]
public class EnemyDTO
{
    private int mstEnemyId;
    private string name;
    private string description;
    private string resistence;
    private float bulletLifeTime;

    /// <summary>
    /// The constructor copies Id and Cost as given and checks neither for range or sign.
    /// </summary>
    public int Id { get; private set; }
    public int Cost { get; private set; }
    /// <summary>
    /// 1-based row of the prefab's attack and HP tables.
    /// </summary>
    public int Level { get; private set; }
    public string DropItemPrefabName { get; private set; }
    public int DropItemProb { get; private set; }
    public string PrefabName { get; private set; }
    public int BulletSpeed { get; private set; }
    public string EffectPrefabName { get; private set; }
    public int Attack { get; private set; }
    public float MoveSpeed { get; private set; }
    public float RotateSpeed { get; private set; }
    public int Hp { get; private set; }
    public float ChargeTime { get; private set; }
    public int AttackProb { get; private set; }
    public int MoveProb { get; private set; }
    public int TauntProb { get; private set; }
    public int SkillProb { get; private set; }
    public string SkillPara { get; private set; }
    public int Coin { get; private set; }

    /// <summary>
    /// Every parameter from bulletLifeTime on is optional. Bullet life defaults to 8, the effect to
    /// "VFX_Transport", skill parameters to empty and each numeric override to -1, so a call with
    /// only the first eleven arguments keeps every prefab stat.
    /// </summary>
    public EnemyDTO(int id, int cost, int mstEnemyId, int level, string dropItemPrefabName, int dropItemProb,
        string name, string prefabName, string description, string resistence, int bulletSpeed,
        float bulletLifeTime = 8f, string effectPrefabName = "VFX_Transport", int attack = -1,
        float moveSpeed = -1, float rotateSpeed = -1, int hp = -1, float chargeTime = -1, int attackProb = -1,
        int moveProb = -1, int tauntProb = -1, int skillProb = -1, string skillPara = "", int coin = -1)
    {
        Id = id;
        Cost = cost;
        this.mstEnemyId = mstEnemyId;
        Level = level;
        // A null drop name becomes empty here, so a check for an empty name covers both cases.
        DropItemPrefabName = dropItemPrefabName ?? string.Empty;
        DropItemProb = dropItemProb;
        this.name = name;
        PrefabName = prefabName;
        this.description = description;
        this.resistence = resistence;
        BulletSpeed = bulletSpeed;
        this.bulletLifeTime = bulletLifeTime;
        EffectPrefabName = effectPrefabName;
        Attack = attack;
        MoveSpeed = moveSpeed;
        RotateSpeed = rotateSpeed;
        Hp = hp;
        ChargeTime = chargeTime;
        AttackProb = attackProb;
        MoveProb = moveProb;
        TauntProb = tauntProb;
        SkillProb = skillProb;
        // For example, null gives "", the same value as the default that keeps the prefab's own
        // skill parameters.
        SkillPara = skillPara ?? string.Empty;
        Coin = coin;
    }
}
