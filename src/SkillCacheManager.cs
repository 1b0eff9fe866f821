/*
 * Keeps five lists of pooled MuzzleEffect objects, one per gun type, and hands out a free one on
 * request. Each getter returns the first entry whose GameObject is inactive. When every entry is
 * active, the getter deactivates the first entry and returns that instead, so slot 0 is the one
 * reused. An empty list makes the [0] fallback throw ArgumentOutOfRangeException.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillCacheManager : Singleton<SkillCacheManager>
{
    /// <summary>
    /// 枪口火花
    /// </summary>
   public List<MuzzleEffect> handGunMuzzleCache = new List<MuzzleEffect>();
    /// <summary>
    /// AK枪口火花
    /// </summary>
    public List<MuzzleEffect> akGunMuzzleCache = new List<MuzzleEffect>();
    /// <summary>
    /// 霰射枪口火花
    /// </summary>
    public List<MuzzleEffect> shotGunMuzzleCache = new List<MuzzleEffect>();
    /// <summary>
    /// 冲锋枪枪口火花
    /// </summary>
    public List<MuzzleEffect> uizMuzzleCache = new List<MuzzleEffect>();
    /// <summary>
    /// 狙击枪枪口火花
    /// </summary>
    public List<MuzzleEffect> sniperMuzzleCache = new List<MuzzleEffect>();


    void Start()
    {

    }

    public MuzzleEffect GetHandGunMuzzleEffect()
    {

        foreach (MuzzleEffect item in this.handGunMuzzleCache)
        {

            // activeSelf ignores the parent's state, so an entry that is itself active counts as
            // busy even under an inactive parent.
            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }
        // Deactivating the reused entry gives the caller the same inactive state as a free entry
        // from the loop, so both paths can be handled alike.
        this.handGunMuzzleCache[0].gameObject.SetActive(false);

        return this.handGunMuzzleCache[0];
    }

    public MuzzleEffect GetAKGunMuzzleEffect()
    {

        foreach (MuzzleEffect item in this.akGunMuzzleCache)
        {

            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }
        this.akGunMuzzleCache[0].gameObject.SetActive(false);

        return this.akGunMuzzleCache[0];
    }

    public MuzzleEffect GetShotGunMuzzleEffect()
    {

        foreach (MuzzleEffect item in this.shotGunMuzzleCache)
        {

            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }
        this.shotGunMuzzleCache[0].gameObject.SetActive(false);

        return this.shotGunMuzzleCache[0];

    }

    public MuzzleEffect GetUZIGunMuzzleEffect()
    {

        foreach (MuzzleEffect item in this.uizMuzzleCache)
        {
            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }
        this.uizMuzzleCache[0].gameObject.SetActive(false);

        return this.uizMuzzleCache[0];
    }

    public MuzzleEffect GetSniperGunMuzzleEffect()
    {

        foreach (MuzzleEffect item in this.sniperMuzzleCache)
        {

            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }
        this.sniperMuzzleCache[0].gameObject.SetActive(false);

        return this.sniperMuzzleCache[0];
    }

    void Update()
    {

    }
}
