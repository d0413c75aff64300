/*
 * Fills one reward-tier row of the world boss reward list: a rank or percentage caption and up to
 * four reward slots. Slots are filled in a fixed order: reputation, money, points, AP and
 * experience, then items, then hero cards. Each reward takes the next free index until four are
 * used, and unused slots are hidden. Each slot index ties together a count label, an icon sprite
 * and a hero card.
 */
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

using TELRELIN;

public class WorldBossAwardSet : MonoBehaviour
{
    // 组件
    public UILabel m_AwardName;     // 名次

    uint m_AwardID;                 // 数据

    /// <summary>
    /// Number of slots; the three arrays are indexed in parallel by slot.
    /// </summary>
    public const int AWARD_COUNT = 4;
    public UILabel[] m_AwardCount = new UILabel[AWARD_COUNT];               // 具体项的数量
    public UISprite[] m_AwardPic = new UISprite[AWARD_COUNT];
    public HeroSet[] m_AwardHeroSet = new HeroSet[AWARD_COUNT];

    // 设置数据
    public void SetData(uint AwardID)
    {
        // An unknown id leaves the row untouched.
        var WorldBossAward = GData.GetWorldBoss(AwardID);
        if (WorldBossAward == null)
            return;

        m_AwardID = AwardID;

        // Both ranks set and equal give a single-rank caption (3 and 3); an ascending pair gives a
        // range (4 and 10); otherwise the percentage bounds are shown, each divided by 1000. If no
        // branch matches, the label keeps its old text.
        if (WorldBossAward.RankUp != 0 && WorldBossAward.RankDown != 0 && WorldBossAward.RankUp == WorldBossAward.RankDown)
            m_AwardName.text = string.Format(GData.GetData(379).pString, WorldBossAward.RankUp);
        else if (WorldBossAward.RankUp != 0 && WorldBossAward.RankDown != 0 && WorldBossAward.RankUp < WorldBossAward.RankDown)
            m_AwardName.text = string.Format(GData.GetData(380).pString, WorldBossAward.RankUp, WorldBossAward.RankDown);
        else if (WorldBossAward.PercentUP >= 0 && WorldBossAward.PercentDown >= 0)
            m_AwardName.text = string.Format(GData.GetData(381).pString, WorldBossAward.PercentUP / 1000, WorldBossAward.PercentDown / 1000);

        // nCount is the next free slot, and a reward that finds all four taken is dropped. For
        // example, reputation, money and three items fill slots 0-3 and drop the third item and
        // any heroes.
        int nCount = 0;
        if (WorldBossAward.Reputation > 0 && nCount < AWARD_COUNT)
        {
            m_AwardCount[nCount].gameObject.SetActive(true);
            m_AwardCount[nCount].text = WorldBossAward.Reputation.ToString();

            m_AwardHeroSet[nCount].gameObject.SetActive(false);

            // Currency slots show the amount and an icon from the icon3 atlas, with the hero card
            // hidden.
            m_AwardPic[nCount].atlas = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();
            m_AwardPic[nCount].spriteName = "reputation";

            nCount++;
        }
        if (WorldBossAward.Money > 0 && nCount < AWARD_COUNT)
        {
            m_AwardCount[nCount].gameObject.SetActive(true);
            m_AwardCount[nCount].text = WorldBossAward.Money.ToString();

            m_AwardHeroSet[nCount].gameObject.SetActive(false);

            m_AwardPic[nCount].atlas = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();
            m_AwardPic[nCount].spriteName = "money";

            nCount++;
        }
        if (WorldBossAward.Point > 0 && nCount < AWARD_COUNT)
        {
            m_AwardCount[nCount].gameObject.SetActive(true);
            m_AwardCount[nCount].text = WorldBossAward.Point.ToString();

            m_AwardHeroSet[nCount].gameObject.SetActive(false);

            m_AwardPic[nCount].atlas = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();
            m_AwardPic[nCount].spriteName = "point";

            nCount++;
        }
        if (WorldBossAward.AP > 0 && nCount < AWARD_COUNT)
        {
            m_AwardCount[nCount].gameObject.SetActive(true);
            m_AwardCount[nCount].text = WorldBossAward.AP.ToString();

            m_AwardHeroSet[nCount].gameObject.SetActive(false);

            m_AwardPic[nCount].atlas = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();
            m_AwardPic[nCount].spriteName = "ap";

            nCount++;
        }
        if (WorldBossAward.Exp > 0 && nCount < AWARD_COUNT)
        {

            m_AwardCount[nCount].gameObject.SetActive(true);
            m_AwardCount[nCount].text = WorldBossAward.Exp.ToString();

            m_AwardHeroSet[nCount].gameObject.SetActive(false);

            m_AwardPic[nCount].atlas = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();
            m_AwardPic[nCount].spriteName = "exp";

            nCount++;
        }

        // 显示物品的卡片
        if (nCount < AWARD_COUNT)
        {
            // Items show only their own icon; an id with no item data is skipped and uses no slot.
            for (int i = 0; i < WorldBossAward.Item.Length && nCount < AWARD_COUNT; i++)
            {
                TELRELIN.GameData._ITEMDATA_ ItemData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(WorldBossAward.Item[i]);

                if (ItemData != null)
                {
                    m_AwardCount[nCount].gameObject.SetActive(false);

                    m_AwardHeroSet[nCount].gameObject.SetActive(false);

                    m_AwardPic[nCount].atlas = GData.dataLoadManager.LoadObject(ItemData.pAtlas).GetComponent<UIAtlas>();
                    m_AwardPic[nCount].spriteName = ItemData.pSprite;

                    nCount++;
                }
            }
        }

        // This runs before heroes are added, so it turns on icons only for currency and item
        // slots.
        for (int i = 0; i < nCount; i++)
            m_AwardPic[i].gameObject.SetActive(true);

        // 显示卡片
        if (nCount < AWARD_COUNT)
        {
            // Hero and HeroLevel are read in parallel, so HeroLevel needs at least as many entries
            // as Hero. Each card is built at the listed level, with that level's experience from
            // the hero experience table.
            for (int i = 0; i < WorldBossAward.Hero.Length && nCount < AWARD_COUNT; i++)
            {
                m_AwardCount[nCount].gameObject.SetActive(false);

                m_AwardHeroSet[nCount].gameObject.SetActive(true);

                DB_HERO_DATA Hero = DB_HERO_DATA.CreateHero(WorldBossAward.Hero[i], string.Empty);

                Hero.level = WorldBossAward.HeroLevel[i];
                Hero.exp = TELRELIN.GameData._EXPDATA_.g_HeroExp.GetExp(WorldBossAward.HeroLevel[i]);

                m_AwardHeroSet[nCount].SetData(Hero);
                nCount++;
            }
        }

        // Every slot from nCount on has its icon, count and hero card hidden.
        for (int i = nCount; i < AWARD_COUNT; i++)
        {
            m_AwardPic[i].gameObject.SetActive(false);
            m_AwardCount[i].gameObject.SetActive(false);
            m_AwardHeroSet[i].gameObject.SetActive(false);
        }

    }
}
