/*
 * Shows the raid boss action points as three icons plus a countdown. OnEnable hides the object
 * unless the raid boss activity is active at server time, and looks up the boss by m_pInviteId.
 * Update then recolors the icons and refreshes the timer every frame.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class RaidBossAP : MonoBehaviour
{
    public UILabel m_RaidBossApRemain;
    public DB_RAID_BOSS_DATA m_RaidBossData;
    public UISprite[] m_RaidBossAp = new UISprite[3];

    private void OnEnable()
    {
        DB_ACTIVITY_DATA activity = GData.PlayerParams.GetRaidBossActivity();
        if (activity != null && activity.IsActive(GData.ServerTime))
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
        if (!GData.PlayerParams.m_RaidBosses.TryGetValue(GData.PlayerParams.m_pInviteId, out m_RaidBossData))
        {
            m_RaidBossData = null;
        }
    }

    private void Update()
    {
        // Without boss data all three icons are lit and the countdown shows zero. Icon i is white
        // when i < ap, so an ap of 2 lights the first two.
        int ap = m_RaidBossData == null ? 3 : m_RaidBossData.GetAP(GData.ServerTime);
        for (int i = 0; i < m_RaidBossAp.Length; i++)
        {
            if (i < ap)
            {
                m_RaidBossAp[i].color = Color.white;
            }
            else
            {
                m_RaidBossAp[i].color = Color.black;
            }
        }
        int remain = m_RaidBossData == null ? 0 : m_RaidBossData.GetAPRemain(GData.ServerTime);
        // remain is split into a quotient and a remainder by 60; for example, 125 gives 2 and 5.
        m_RaidBossApRemain.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(233u).pString, remain / 60, remain % 60);
    }
}
