/*
 * Shows one hero as a card and routes touch input on that card to handlers supplied by the caller.
 * SetData loads the shared icon atlas on first use, then fills the sprites, the stars and the
 * level or stat label, and works out the filter flags that SetColor turns into a tint. Refresh
 * looks the hero up again by uniqID in the player's hero table and passes the result to SetData.
 * Each frame, LateUpdate hides the card and switches off its collider when the panel reports the
 * frame out of view, and it runs the flicker of the value label and the mark message. A long press
 * switches off the collider and the drag content while the press handler runs; a release turns
 * both back on, and a drag or a click turns the collider back on.
 */
using TELRELIN;
using UnityEngine;
using System.Collections;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class HeroSet : MonoBehaviour
{
    // 英雄圖像
    public UISprite m_Photo;
    // 英雄屬性
    public UISprite m_Element;
    // 英雄星級
    public UISprite[] m_Stars = new UISprite[6];
    // 英雄星級-新
    public UISprite m_Star;
    // 英雄已鎖記號
    public UISprite m_Lock;
    // 英雄外框
    public UISprite m_Frame1;
    // 英雄外框
    public UISprite m_Frame3;
    // 英雄數據
    public DB_HERO_DATA m_HeroData;
    // 數值資訊
    public UILabel m_Value;
    // 標記訊息
    public UILabel m_MarkMsg;
    // Box Collider
    public BoxCollider m_BoxCollider;
    // 拖拉面板
    public UIDragPanelContents m_DragContent;
    // 按壓等待時間
    public float m_PressWaitTime = 1.5f;
    // 是否啟用效果
    public bool m_OpenEffect = false;
    // 數值閃爍速度
    public float m_FlickerSpeed = 5;
    // 標記訊息閃爍時間間隔
    public float m_MarkMsgFlickerSpacing = 3;
    // 內部算顯示
    public bool m_NoInner = false;

    // 英雄數值
    private string m_EffectString1 = string.Empty;
    /// <summary>
    /// Paired with m_EffectString1: SetValueEffect fills the first with the level text and this one
    /// with the stat chosen by the HeroOrder setting, and LateUpdate swaps the label between the
    /// two.
    /// </summary>
    private string m_EffectString2 = string.Empty;
    // 是否啟用數值特效
    private bool m_IsEffect = false;
    // 全域對齊
    public Vector3 m_LocalCenter;

    public Vector3 Center { get { return m_LocalCenter; } set { m_LocalCenter = value; } }

    /// <summary>
    /// Static, so every card shares one clock: each Awake resets it, and any card whose fade ends
    /// restarts it, so all mark messages flicker in step.
    /// </summary>
    private static float m_MarkStartTime = 0;

    // 選取時的數字
    [HideInInspector]
    public int m_SelectNumber = 0;

    // 英雄圖片集
    private static UIAtlas m_HeroAtlas;
    // 面板
    private UIPanel m_Panel;
    // 標記過了
    private bool m_Mark = false;
    // 按鈕標記
    private bool m_ClickMark = false;
    // 選取標記
    private bool m_SelectMark = false;

    // 點選時
    public Click m_ClickFunc;
    // 長按按壓
    public Press m_PressFunc;
    // 框選篩選
    public Filter m_FilterFunc;
    // 點選篩選
    public ClickFilter m_ClickFilterFunc;
    // 拖動時
    public Drag m_DragFunc;
    // 放開時
    public Release m_ReleaseFunc;

    // 點選Delegate
    public delegate void Click(DB_HERO_DATA Hero, HeroSet NowHero);
    // 長按Delegate
    public delegate void Press(DB_HERO_DATA Hero, HeroSet NowHero);
    // 框選篩選Delegate
    public delegate bool Filter(DB_HERO_DATA Hero, HeroSet Heroset);
    // 框選篩選Delegate
    public delegate bool ClickFilter(DB_HERO_DATA Hero, HeroSet Heroset);
    // 拖動Delegate
    public delegate void Drag(Vector2 Delta);
    // 放開Delegate
    public delegate void Release();

    /// <summary>
    /// Clone自己
    /// </summary>
    public HeroSet Clone()
    {
        // Adds a second HeroSet to the same GameObject instead of making a new object; widget
        // references and the m_Stars array instance are shared, so both components drive the same
        // sprites, while hero data, delegates, m_NoInner and m_LocalCenter are not copied.
        HeroSet NewHeroSet = gameObject.AddComponent<HeroSet>();
        NewHeroSet.m_Photo = m_Photo;
        NewHeroSet.m_Stars = m_Stars;
        NewHeroSet.m_Star = m_Star;
        NewHeroSet.m_Element = m_Element;
        NewHeroSet.m_Lock = m_Lock;
        NewHeroSet.m_Frame1 = m_Frame1;
        NewHeroSet.m_Frame3 = m_Frame3;
        NewHeroSet.m_Value = m_Value;
        NewHeroSet.m_MarkMsg = m_MarkMsg;
        NewHeroSet.m_BoxCollider = m_BoxCollider;
        NewHeroSet.m_DragContent = m_DragContent;
        NewHeroSet.m_PressWaitTime = m_PressWaitTime;
        NewHeroSet.m_OpenEffect = m_OpenEffect;
        NewHeroSet.m_FlickerSpeed = m_FlickerSpeed;
        NewHeroSet.m_MarkMsgFlickerSpacing = m_MarkMsgFlickerSpacing;
        // Disabled, so Unity skips its LateUpdate, and its input handlers, which check
        // base.enabled, do not call any callbacks.
        NewHeroSet.enabled = false;
        return NewHeroSet;
    }

    private void Awake()
    {
        // Starting the clock one spacing in the past lets the check in LateUpdate pass at once;
        // with spacing 3 at realtime 10 the start is 7, and 10 - 7 >= 3, so the mark message
        // flickers without a first wait.
        m_MarkStartTime = Time.realtimeSinceStartup - m_MarkMsgFlickerSpacing;
    }

    private void LateUpdate()
    {
        // Only applies when the panel clips by visibility; m_Frame1 acts as the probe, and its 0/1
        // visibility becomes the alpha of every other part.
        if (m_Frame1 != null && m_Panel != null && m_Panel.CheckVisibility)
        {
            m_Frame1.alpha = 1;
            // 取得可視化
            float Alpha = m_Panel.IsVisible(m_Frame1) ? 1 : 0;

            if (m_Photo != null)
                m_Photo.alpha = Alpha;
            if (m_Element != null)
                m_Element.alpha = Alpha;
            if (m_Lock != null)
                m_Lock.alpha = Alpha;
            foreach (UISprite Star in m_Stars)
            {
                if (Star != null)
                    Star.alpha = Alpha;
            }

            if (gameObject.collider != null)
            {
                // A card out of view loses its collider so it cannot be touched, and the early
                // return skips both flicker effects for that frame.
                gameObject.collider.enabled = Alpha > 0;
                if (!gameObject.collider.enabled)
                    return;
            }
        }

        if (m_OpenEffect && m_IsEffect)
        {
            // The phase is the time since the shared GlobalTime, taken modulo m_FlickerSpeed, and
            // mapped to an angle from 0 to 2π. With speed 5 the first 2.5 s have a positive sine
            // and show white level text, and the next 2.5 s show the green stat. The alpha is
            // |sin|, so at phase 1.25 the angle is π/2 and the alpha is 1.
            if (Mathf.Sin((Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime) % m_FlickerSpeed / (m_FlickerSpeed * 0.5f) * Mathf.PI) > 0)
            {
                m_Value.color = new Color(1, 1, 1, Mathf.Abs(Mathf.Sin((Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime) % m_FlickerSpeed / (m_FlickerSpeed * 0.5f) * Mathf.PI)));
                m_Value.text = m_EffectString1;
            }
            else
            {
                m_Value.color = new Color(0, 1, 0, Mathf.Abs(Mathf.Sin((Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime) % m_FlickerSpeed / (m_FlickerSpeed * 0.5f) * Mathf.PI)));
                m_Value.text = m_EffectString2;
            }
        }
        // Selected cards are skipped, so they keep the orange number that SetSelect gives them; an
        // empty mark text does not flicker either.
        if (m_OpenEffect && !m_SelectMark && m_MarkMsg != null && m_MarkMsg.text != string.Empty)
        {
            // Cycle: the message sits near-invisible for one spacing, fades in and out while the
            // sine is positive (half a period, 2.5 s at speed 5), and then goes dim again and
            // restarts the shared clock; with the defaults that is 3 s hidden and 2.5 s shown.
            if (Time.realtimeSinceStartup - m_MarkStartTime >= m_MarkMsgFlickerSpacing)
            {
                if (Mathf.Sin((Time.realtimeSinceStartup - (m_MarkStartTime + m_MarkMsgFlickerSpacing)) % m_FlickerSpeed / (m_FlickerSpeed * 0.5f) * Mathf.PI) > 0)
                    m_MarkMsg.color = new Color(1, 1, 1, Mathf.Abs(Mathf.Sin((Time.realtimeSinceStartup - (m_MarkStartTime + m_MarkMsgFlickerSpacing)) % m_FlickerSpeed / (m_FlickerSpeed * 0.5f) * Mathf.PI)));
                else
                {
                    m_MarkMsg.color = new Color(1, 1, 1, 0.01f);
                    m_MarkStartTime = Time.realtimeSinceStartup;
                }
            }
            else
                m_MarkMsg.color = new Color(1, 1, 1, 0.01f);
        }
    }

    /// <summary>
    /// 重新重新整理英雄卡片資料
    /// </summary>
    public void Refresh()
    {
        // When the uniqID is no longer in the player's hero table, the card keeps its old content.
        if (m_HeroData != null)
        {
            DB_HERO_DATA Hero = null;
            if (GData.PlayerParams.m_Heros.TryGetValue(m_HeroData.uniqID, out Hero))
            {
                SetData(Hero);
            }
        }
    }

    /// <summary>
    /// 重置英雄卡片資料
    /// </summary>
    public void ResetData(DB_HERO_DATA Hero)
    {
        // 設定英雄數據
        m_HeroData = Hero;
    }

    /// <summary>
    /// 設定英雄卡片資料
    /// </summary>
    public void SetData(DB_HERO_DATA Hero)
    {
        // A null hero leaves the card unchanged.
        if (Hero == null)
            return;
        // 設定英雄數據
        m_HeroData = Hero;

        // 讀取英雄圖集
        if (m_HeroAtlas == null)
            m_HeroAtlas = GData.dataLoadManager.LoadObject("Data/icon1/icon1").GetComponent<UIAtlas>();

        // 畫框1
        if (m_Frame1 != null)
        {
            // Every widget here uses the static atlas, which is loaded once and shared by all
            // cards.
            m_Frame1.atlas = m_HeroAtlas;
            m_Frame1.spriteName = "1092";
            m_Frame1.MakePixelPerfect();
        }

        // 設定英雄外框
        if (m_Frame3 != null)
        {
            m_Frame3.atlas = m_HeroAtlas;
            m_Frame3.spriteName = "0094";
            m_Frame3.MakePixelPerfect();
            // SetData configures Frame3 but always leaves it inactive.
            m_Frame3.gameObject.SetActive(false);
        }

        // 英雄的鎖
        if (m_Lock != null)
        {
            m_Lock.atlas = m_HeroAtlas;
            m_Lock.spriteName = "0033";
            m_Lock.MakePixelPerfect();
            // The lock shows when the PlayerPrefs key made from uniqID plus "_HeroLock" holds any
            // nonzero value; a key that is missing reads as 0, which hides the lock.
            m_Lock.gameObject.SetActive(PlayerPrefs.GetInt(Hero.uniqID + "_HeroLock", 0) != 0);
        }

        // 英雄圖片
        if (m_Photo != null)
        {
            m_Photo.atlas = m_HeroAtlas;
            UIAtlas.Sprite Data = m_HeroAtlas.GetSprite(m_HeroData.HeroData.pSprite);
            if (Data != null)
            {
                // Edits the atlas's own sprite entry, so every card that shows this sprite gets
                // the same crop. The inner rect starts at outer.xMin - round(paddingLeft * width)
                // + 30, but never left of outer.xMin, and is 100 wide. Example: xMin 200 with
                // padding 0 gives 230 to 330; padding 0.1 with width 300 gives 200, the clamp
                // value.
                Data.inner.xMin = Mathf.Max(Data.outer.xMin, Data.outer.xMin - Mathf.RoundToInt(Data.paddingLeft * Data.outer.width) + 30);
                Data.inner.xMax = Data.inner.xMin + 100;
            }

            // With m_NoInner set, the sprite keeps whatever type it already has, so the crop above
            // has no effect.
            if(!m_NoInner)
                m_Photo.type = UISprite.Type.Inner;
            m_Photo.spriteName = m_HeroData.HeroData.pSprite;
            m_Photo.MakePixelPerfect();
        }

        // 套用英雄元素
        if (m_Element != null)
        {
            m_Element.atlas = m_HeroAtlas;
            m_Element.spriteName = TELRELIN.GameData._HERODATA_.GetElement(m_HeroData.HeroData.Element);
            m_Element.MakePixelPerfect();
        }

        // 英雄的星數
        SetStar(m_HeroData.HeroData.Rank);

        // 英雄的等級/數值
        if (m_Value != null)
        {
            // SetValueEffect writes m_Value without a null check, so it is only called when the
            // label exists.
            SetValueEffect();
        }

        // 設定標記
        m_Mark = m_FilterFunc != null ? m_FilterFunc.Invoke(m_HeroData, this) : false;
        // The click filter only runs when the main filter did not mark the hero, so right after
        // SetData at most one of m_Mark and m_ClickMark is true.
        m_ClickMark = (!m_Mark && m_ClickFilterFunc != null) ? m_ClickFilterFunc.Invoke(m_HeroData, this) : false;

        // 設定顏色
        SetColor();
    }

    /// <summary>
    /// 設定數值顯示效果
    /// </summary>
    private void SetValueEffect()
    {
        if (m_OpenEffect)
        {
            // The order setting defaults to GET, which has no case here, so it takes the default
            // path and gets a static level label.
            switch (PlayerPrefs.GetInt("HeroOrder", (int)TELRELIN.Data.PlayerParams.OrderType.GET))
            {
                case (int)TELRELIN.Data.PlayerParams.OrderType.HP:
                    // In the stat cases the label's text and color are written every frame by
                    // LateUpdate, which overrides the tint that SetColor later gives m_Value.
                    m_IsEffect = true;
                    // A level at or above the limit shows "LV MAX"; otherwise a level of 30 shows
                    // "LV.30".
                    if (m_HeroData.level >= m_HeroData.GetLevelLimit())
                        m_EffectString1 = "LV MAX";
                    else
                        m_EffectString1 = "LV." + m_HeroData.level;
                    m_EffectString2 = m_HeroData.Attr.nMaxHP + "";
                    break;
                case (int)TELRELIN.Data.PlayerParams.OrderType.ATK:
                    m_IsEffect = true;
                    if (m_HeroData.level >= m_HeroData.GetLevelLimit())
                        m_EffectString1 = "LV MAX";
                    else
                        m_EffectString1 = "LV." + m_HeroData.level;
                    m_EffectString2 = m_HeroData.Attr.nATK + "";
                    break;
                case (int)TELRELIN.Data.PlayerParams.OrderType.RESUME:
                    m_IsEffect = true;
                    if (m_HeroData.level >= m_HeroData.GetLevelLimit())
                        m_EffectString1 = "LV MAX";
                    else
                        m_EffectString1 = "LV." + m_HeroData.level;
                    m_EffectString2 = m_HeroData.Attr.nResume + "";
                    break;
                case (int)TELRELIN.Data.PlayerParams.OrderType.DEF:
                    m_IsEffect = true;
                    if (m_HeroData.level >= m_HeroData.GetLevelLimit())
                        m_EffectString1 = "LV MAX";
                    else
                        m_EffectString1 = "LV." + m_HeroData.level;
                    m_EffectString2 = m_HeroData.Attr.nDEF + "";
                    break;
                case (int)TELRELIN.Data.PlayerParams.OrderType.COST:
                    m_IsEffect = true;
                    if (m_HeroData.level >= m_HeroData.GetLevelLimit())
                        m_EffectString1 = "LV MAX";
                    else
                        m_EffectString1 = "LV." + m_HeroData.level;
                    m_EffectString2 = m_HeroData.HeroData.uCost + "";
                    break;
                default:
                    // A static label: turning the effect off stops LateUpdate's swapping, and the
                    // text and color are set here once.
                    m_IsEffect = false;
                    if (m_HeroData.level >= m_HeroData.GetLevelLimit())
                        m_Value.text = "LV MAX";
                    else
                        m_Value.text = "LV." + m_HeroData.level;
                    m_Value.color = new Color(1, 1, 1, 1);
                    break;
            }
        }
        else
        {
            // With effects off, the label shows the same static level text as the default case
            // above.
            m_IsEffect = false;
            if (m_HeroData.level >= m_HeroData.GetLevelLimit())
                m_Value.text = "LV MAX";
            else
                m_Value.text = "LV." + m_HeroData.level;
            m_Value.color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// 設定數量標記
    /// </summary>
    public void SetSelect()
    {
        // Marked or disabled cards keep their mark text. Otherwise a selected card shows its
        // number and an unselected card shows nothing; the orange color stays because LateUpdate
        // skips selected cards.
        if (!m_Mark && base.enabled)
        {
            if (m_MarkMsg != null)
            {
                m_MarkMsg.text = m_SelectMark ? m_SelectNumber.ToString() : string.Empty;
                m_MarkMsg.color = new Color32(255, 185, 0, 255);
                SetColor();
            }
        }
    }

    /// <summary>
    /// 設定可選取標記
    /// </summary>
    public void SetSelect(bool IsSelect, int Number)
    {
        // The flag is stored even when the display is skipped. The number goes back to 0 on
        // deselect, and SetMark reads 0 as not selected.
        m_SelectMark = IsSelect;
        if (IsSelect)
            m_SelectNumber = Number;
        else
            m_SelectNumber = 0;
        SetSelect();
    }

    /// <summary>
    /// 設定星級
    /// </summary>
    public void SetStar(byte Rank)
    {
        // Rank 3 with six slots shows slots 0 to 2; rank 0 shows none, and any rank at or above
        // the slot count shows all. The atlas is loaded here too, so SetStar works when it is
        // called before SetData.
        for (int i = 0; i < m_Stars.Length; i++)
        {
            if (m_Stars[i] != null)
            {
                if (m_HeroAtlas == null)
                    m_HeroAtlas = GData.dataLoadManager.LoadObject("Data/icon1/icon1").GetComponent<UIAtlas>();
                m_Stars[i].atlas = m_HeroAtlas;
                m_Stars[i].spriteName = "0078";
                m_Stars[i].gameObject.SetActive(i < Rank);
            }
        }
    }

    /// <summary>
    /// 設定標記
    /// </summary>
    public void SetMark(int Number, int Limit)
    {
        // Once Number reaches Limit, unmarked cards with no selection number are grayed out and
        // their mark text cleared; with Limit 5, Number 5 grays them, and a later Number 4 runs
        // the filter again to restore them. A disabled card is still marked at the limit but is
        // neither recolored nor re-filtered below it.
        if (Number >= Limit)
        {
            if (!m_Mark && m_SelectNumber == 0)
            {
                m_Mark = true;
                if (base.enabled && m_MarkMsg != null)
                    m_MarkMsg.text = string.Empty;
            }
        }
        else
        {
            if (base.enabled)
                m_Mark = m_FilterFunc != null ? m_FilterFunc.Invoke(m_HeroData, this) : false;
        }

        if (base.enabled)
            SetColor();
    }

    /// <summary>
    /// 設定顏色
    /// </summary>
    private void SetColor()
    {
        Color NewColor;
        // The first flag that holds sets the tint: m_Mark gives dark gray (76), m_SelectMark gives
        // darker gray (56), m_ClickMark gives light gray (176), and none gives white; m_MarkMsg is
        // not tinted.
        if (m_Mark)
            NewColor = new Color32(76, 76, 76, 255);
        else if (m_SelectMark)
            NewColor = new Color32(56, 56, 56, 255);
        else if (m_ClickMark)
            NewColor = new Color32(176, 176, 176, 255);
        else
            NewColor = Color.white;

        if (m_Frame1 != null)
            m_Frame1.color = NewColor;

        if (m_Frame3 != null)
            m_Frame3.color = NewColor;

        if (m_Photo != null)
            m_Photo.color = NewColor;

        if (m_Lock != null)
            m_Lock.color = NewColor;

        if (m_Value != null)
            m_Value.color = NewColor;

        if (m_Element != null)
            m_Element.color = NewColor;

        foreach (UISprite Star in m_Stars)
        {
            if (Star != null)
                Star.color = NewColor;
        }
    }

    /// <summary>
    /// 拖拉
    /// </summary>
    private void OnDrag(Vector2 Delta)
    {
        if (!base.enabled)
            return;
        if (m_DragFunc != null)
        {
            // While a finished long press has switched off the drag content, drags are not
            // forwarded until OnRelease turns it back on.
            if (m_DragContent == null || (m_DragContent != null && m_DragContent.enabled))
                m_DragFunc(Delta);
        }

        // Stopping the coroutines cancels a pending long press, so dragging before m_PressWaitTime
        // stops the press handler from firing.
        StopAllCoroutines();
        if (m_BoxCollider != null)
            m_BoxCollider.enabled = true;
    }

    /// <summary>
    /// 按鍵點選
    /// </summary>
    private void OnClick()
    {
        // Clicks are ignored on marked or disabled cards and on cards with no data or handler, and
        // also while the box collider is off; the collider is then turned back on in every case.
        if (!m_Mark && m_ClickFunc != null && m_HeroData != null && base.enabled)
        {
            if (m_BoxCollider == null || (m_BoxCollider != null && m_BoxCollider.enabled))
                m_ClickFunc(m_HeroData, this);
        }
        if (m_BoxCollider != null)
            m_BoxCollider.enabled = true;
    }

    /// <summary>
    /// 放開
    /// </summary>
    private void OnRelease()
    {
        if (!base.enabled)
            return;

        if (m_ReleaseFunc != null)
        {
            if (m_BoxCollider == null || (m_BoxCollider != null && m_BoxCollider.enabled))
                m_ReleaseFunc();
        }

        // Releasing before the wait ends cancels the long press, and turning the drag content back
        // on undoes the lock that a finished long press left.
        StopAllCoroutines();
        if (m_BoxCollider != null)
            m_BoxCollider.enabled = true;

        if (m_DragContent != null)
            m_DragContent.enabled = true;
    }

    /// <summary>
    /// 按鍵事件
    /// </summary>
    private IEnumerator OnPress(bool IsPress)
    {
        // Only a press-down starts the wait; m_PressWaitTime counts real seconds (1.5 by default)
        // and ignores time scale. After the handler the collider comes back on, but the drag
        // content stays off until OnRelease.
        if (m_PressFunc != null && IsPress && base.enabled && m_HeroData != null)
        {
            float StartTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - StartTime < m_PressWaitTime)
            {
                yield return null;
            }

            if (m_BoxCollider != null)
                m_BoxCollider.enabled = false;
            if (m_DragContent != null)
                m_DragContent.enabled = false;
            m_PressFunc(m_HeroData, this);
            if (m_BoxCollider != null)
                m_BoxCollider.enabled = true;
        }
    }
}
