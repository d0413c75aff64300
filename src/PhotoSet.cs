/*
 * Shows a head portrait and a matching shadow sprite for either a hero record or a monster record.
 * SetData stores the record, loads its atlas object through the data loader and points both
 * sprites at the record's head sprite. Refresh redraws from whatever is stored and prefers the
 * player's live hero entry. The UIPanel is looked up from the transform on Start or Clone, and
 * OnRelease forwards to the optional m_ReleaseFunc only while the component is enabled.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class PhotoSet : MonoBehaviour
{
    public UISprite m_Photo;						// UISprite...
    public UISprite m_Shadow;						// Shadow...
    public delegate void Release();					// Release
    public Release m_ReleaseFunc;
    public Vector3 m_LocalCenter;					// For LocalTransform.Center
    private UIPanel m_Panel;						// Bind Panel
    public Vector3 Center
    {
        get { return m_LocalCenter; }
        set { m_LocalCenter = value; }
    }

    public DB_HERO_DATA m_HeroData;					// 需要的英雄源数据

    public _MONSTERDATA_ m_MonsterData;				// 精灵数据

    /// <summary>
    /// Adds a second PhotoSet to the same game object that shares the two sprite references; the
    /// data, center and release callback are not copied. The panel is bound at once, because Start
    /// has not yet run for the new component.
    /// </summary>
    public PhotoSet Clone()
    {
        PhotoSet Set = gameObject.AddComponent<PhotoSet>();
        Set.m_Photo = m_Photo;
        Set.m_Shadow = m_Shadow;
        Set.CreatePanel();
        return Set;
    }

    /// <summary>
    /// 初始化Panel
    /// </summary>
    private void CreatePanel()
    {
        if (m_Panel == null)
        {
            m_Panel = UIPanel.Find(transform);
        }
    }

    // Use this for initialization
    private void Start()
    {
        CreatePanel();
    }

    public void Refresh()
    {
        DB_HERO_DATA HeroData = null;
        // Monster data is used only when no hero is set. Otherwise the hero is looked up by uniqID
        // in the player's hero table so that the stored copy there wins, and m_HeroData is the
        // fallback.
        if (m_MonsterData != null && m_HeroData == null)
        {
            SetData(m_MonsterData);
        }
        else if (GData.PlayerParams.m_Heros.TryGetValue(m_HeroData.uniqID, out HeroData))	// 获取英雄
        {
            SetData(HeroData);
        }
        else
        {
            SetData(m_HeroData);
        }
    }

    public void SetData(_MONSTERDATA_ monsterdata)
    {
        // 为空跳过
        if (monsterdata == null)
        {
            return;
        }
        m_MonsterData = monsterdata;
        //================== 读取ATLAS==================
        GameObject HeadIcons = GData.dataLoadManager.LoadObject(m_MonsterData.pAtlas);	// 读取头像
        // When the atlas object is missing, the record stays stored but both sprites keep their
        // previous look.
        if (HeadIcons == null)
        {
            return;
        }
        m_Photo.atlas = HeadIcons.GetComponent<UIAtlas>();
        // The sprite name is the record's sprite key with "head" appended, e.g. key "abc" gives
        // "abchead".
        m_Photo.spriteName = m_MonsterData.pSprite + "head";
        m_Photo.MakePixelPerfect();

        m_Shadow.atlas = m_Photo.atlas;			// 为阴影赋值资源
        m_Shadow.spriteName = m_Photo.spriteName;
        m_Shadow.MakePixelPerfect();
    }

    /// <summary>
    /// 为英雄赋值
    /// </summary>
    /// <param name="Hero">英雄至简版数据</param>
    public void SetData(DB_HERO_DATA Hero)
    {
        // 为空跳过
        if (Hero == null)
        {
            return;
        }
        m_HeroData = Hero;
        //================== 读取ATLAS==================
        GameObject HeadIcons = GData.dataLoadManager.LoadObject(m_HeroData.HeroData.pAtlas);	// 读取头像
        if (HeadIcons == null)
        {
            return;
        }
        m_Photo.atlas = HeadIcons.GetComponent<UIAtlas>();
        m_Photo.spriteName = m_HeroData.HeroData.pSprite + "head";
        m_Photo.MakePixelPerfect();

        m_Shadow.atlas = m_Photo.atlas;			// 为阴影赋值资源
        m_Shadow.spriteName = m_Photo.spriteName;
        m_Shadow.MakePixelPerfect();
    }

    /// <summary>
    /// 为英雄赋值，不重绘
    /// </summary>
    /// <param name="Hero">英雄至简版数据</param>
    public void SetHeroData(DB_HERO_DATA Hero)
    {
        // 为空跳过
        if (Hero == null)
        {
            return;
        }
        m_HeroData = Hero;
    }

    /// <summary>
    /// 释放
    /// </summary>
    private void OnRelease()
    {
        // 屏蔽埋伏
        if (!enabled)
        {
            return;
        }
        if (m_ReleaseFunc != null)
        {
            m_ReleaseFunc();
        }
    }

}
