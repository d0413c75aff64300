/*
 * Rebuilds the world boss ranking list each time the window initialises. It sorts the player's
 * shared rank list by current score, or by previous score when m_IsLast is set, and creates one
 * row per entry, 165 units apart. Each row is added to m_Objs before BaseWnd.Init runs.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;

using System; 
using TELRELIN;




    public class WorldBossRankControl : BaseWnd
    {
        public Transform m_RankGrid;

        public bool m_IsLast = false;      // 是否上届排名

        List<GameObject> m_RankList = new List<GameObject>();

        // 必须继承的函数
        //----------------------------------------------------------------------------
        protected override void Init()
        {
            m_Objs.Clear();

            m_RankList.Clear();

            // 清空
            for (int i = 0; i < m_RankGrid.childCount; i++)
            {
                Destroy(m_RankGrid.GetChild(i).gameObject);
            }
            m_RankGrid.DetachChildren();

            List<DB_WORLDBOSS_DATA> worldboss = GData.PlayerParams.m_WorldBossRanks;

            if (m_IsLast)
            {
                // Sorts the shared list in place, highest first, so its order changes for every
                // other reader too.
                worldboss.Sort((x, y) => y.LastScore.CompareTo(x.LastScore));
            }
            else
            {
                worldboss.Sort((x, y) => y.Score.CompareTo(x.Score));
            }

            UnityEngine.Object down = Resources.Load("THSGUIEx/VestigesWnd/WorldBossRank");
            for (int i = 0; i < worldboss.Count; i++)
            {
                GameObject goBook = Instantiate(down) as GameObject;
                WorldBossRankSet book = goBook.GetComponent<WorldBossRankSet>();

                book.transform.parent = m_RankGrid;
                book.transform.localPosition = new Vector3(0, -165 * i, 0);

                // Tied scores share the rank of the entry above, and the next distinct score takes
                // its position: 900, 900, 800 rank 1, 1, 3. The rank is written back into the
                // shared entry.
                if (m_IsLast)
                    worldboss[i].LastRank = i > 0 && worldboss[i].LastScore == worldboss[i - 1].LastScore ? worldboss[i - 1].LastRank : (uint)(i+ 1);
                else
                    worldboss[i].Rank = i > 0 && worldboss[i].Score == worldboss[i - 1].Score ? worldboss[i - 1].Rank : (uint)(i + 1);

                book.SetData(worldboss[i], m_IsLast);

                m_RankList.Add(goBook);

                m_Objs.Add(goBook.transform);
            }

            base.Init();
        }
    }
