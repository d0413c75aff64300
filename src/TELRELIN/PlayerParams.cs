/*
 * Keeps the client's copy of one player's state, as received from the game server, and derives
 * values from it. LoadSelfData fills most fields at once by calling LoadResources, the friend,
 * activity-log, hero-book and mail loaders; other Load and Set methods replace single collections
 * as later messages arrive. Energy is never stored as a count: it is worked out from a time anchor
 * and the Unity clock, and it is refilled on level-up. Award eligibility comes from CalAward and
 * IsGetAward, which combine game-data tables with the per-type counters in m_AwardRecords and the
 * claim times in m_Awards. The list getters sort copies of the collections using orders saved in
 * PlayerPrefs.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.Data;

namespace	TELRELIN
{
	namespace	Data
	{
		public class PlayerParams
		{
			/// <summary>
			/// Bit flags from the server; IsTuturial tests one bit of this value.
			/// </summary>
			public uint m_uFlag;
			public string m_pMessage = string.Empty;
            public bool m_IsInvite = false;

			public byte m_cType;
			public string m_pName = string.Empty;
			/// <summary>
			/// Defaults to 1 so level-based table lookups have a valid key before LoadResources
			/// runs.
			/// </summary>
			public byte m_cLevel = 1;
			public long m_lGuildID;
			public long m_lLoginID;
			public long m_lLeader;
			public long m_lExp;
			/// <summary>
			/// Exp needed for the current level, set by SetLevel from the player exp table.
			/// </summary>
			public long m_lExpLowerBoundary;
			/// <summary>
			/// Exp needed for the next level, set together with the lower boundary in SetLevel.
			/// </summary>
			public long m_lExpHigherBoundary;
			public long m_lCreateTime;
			public byte m_cPointBetTimes;
			public long m_lgovernment;
            public long m_lFriendNumber;
            public byte m_cServant;
            public int m_nHeroLimit;
            public int m_nItemLimit;
            public int m_nFriendLimitEx;

            public uint m_InviteNumber;
            public string m_pInviteId = string.Empty;

            public DB_PVP_DATA m_PVP;
            public bool m_hasPVPEnemyData = false;
            public long m_WorldBossUpdateTime = 0;

			/// <summary>
			/// Captures Time.realtimeSinceStartup when this instance is constructed.
			/// </summary>
			public float m_GlobalTime = Time.realtimeSinceStartup;
			/// <summary>
			/// One slot per team, sized by the team-count limit from the game data.
			/// </summary>
			public long[] m_Team = new long[(int)LIMITDATA._MAX_TEAM_COUNT];
			public SortedList<long, DB_HERO_DATA> m_Heros = new SortedList<long, DB_HERO_DATA>();
			public SortedList<long, DB_ITEM_DATA> m_Items = new SortedList<long, DB_ITEM_DATA>();
			public SortedList<long, long> m_Equipings = new SortedList<long, long>();

			/// <summary>
			/// Stage records keyed by point id; a record with count above zero marks that point as
			/// cleared, which PointIsOpen and IsNewChapter rely on.
			/// </summary>
			public SortedList<uint, DB_POINT_RECORD> m_PointRecords = new SortedList<uint, DB_POINT_RECORD>();
			public SortedList<long, long> m_HeroItems = new SortedList<long, long>();

			public List<DB_ACTIVITY_DATA> m_Activities = new List<DB_ACTIVITY_DATA>();
            /// <summary>
            /// Starts as an empty array rather than null, so it can be iterated before any enemy
            /// data arrives.
            /// </summary>
            public DB_PVP_DATA[] m_PVPEnemy = new DB_PVP_DATA[]{};
            public DB_HERO_DATA[] m_PVPEnemyHeros = new DB_HERO_DATA[]{};

            public DB_PVP_DATA[] m_PVPDefend = new DB_PVP_DATA[]{};
            public DB_HERO_DATA[] m_PVPDefendHeros = new DB_HERO_DATA[]{};

            public DB_WORLDBOSS_DATA m_WorldBoss = new DB_WORLDBOSS_DATA();
			public SortedList<string, DB_RAID_BOSS_DATA> m_RaidBosses = new SortedList<string, DB_RAID_BOSS_DATA>();

            /// <summary>
            /// Keyed by friend id; LoadFriend and RequestMate keep one entry per id.
            /// </summary>
            public SortedList<string, M2C_DB_FRIEND_DATA> m_Friends = new SortedList<string, M2C_DB_FRIEND_DATA>();
			public List<short> m_NightFeeling = new List<short>();

            /// <summary>
            /// Filled only by SetStanger, which caps it at five entries and rebuilds it on every
            /// call.
            /// </summary>
            public Dictionary<string, M2C_DB_FRIEND_DATA> m_Stranger = new Dictionary<string, M2C_DB_FRIEND_DATA>();
            public Dictionary<long, DB_HERO_DATA> m_FriendHeros = new Dictionary<long, DB_HERO_DATA>();
            public Dictionary<long, DB_HERO_DATA> m_StrangerHeros = new Dictionary<long, DB_HERO_DATA>();
            public List<string> m_BattleFriendCold = new List<string>();

            public SortedList<uint, DB_HEROBOOK_DATA> m_HeroBookList = new SortedList<uint, DB_HEROBOOK_DATA>();
            /// <summary>
            /// Keyed by mail UniqID; AddMail replaces an existing entry that has the same id.
            /// </summary>
            public SortedList<long, M2C_DB_MAIL_DATA> m_Mails = new SortedList<long, M2C_DB_MAIL_DATA>();
            /// <summary>
            /// Claimed awards keyed by award id; lFinishTime holds the DateTime ticks of the claim,
            /// which the daily checks compare against today's date.
            /// </summary>
            public SortedList<uint, M2C_DB_AWARD_DATA> m_Awards = new SortedList<uint, M2C_DB_AWARD_DATA>();
            /// <summary>
            /// Progress counters keyed by the award-type byte, maintained by IncAwardCount and read
            /// through GetAwardCount.
            /// </summary>
            public SortedList<byte, DB_AWARD_RECORD> m_AwardRecords = new SortedList<byte, DB_AWARD_RECORD>();
            public List<DB_ACTIVITYAWARD_DATA> m_ActivityAwardList = new List<DB_ACTIVITYAWARD_DATA>();
            /// <summary>
            /// Awards to show as available, rebuilt from the award table by CalAward.
            /// </summary>
            public List<_AWARDDATA_> m_GetAwards = new List<_AWARDDATA_>();
            public List<DB_WORLDBOSS_DATA> m_WorldBossRanks = new List<DB_WORLDBOSS_DATA>();
            public SortedList<long, M2C_DB_GOVERNMENT_DATA> m_GovernmentList = new SortedList<long, M2C_DB_GOVERNMENT_DATA>();

            /// <summary>
            /// Keyed by InviteID; after AddCheckFriendList, InviteLoginTime holds elapsed ticks
            /// rather than a login timestamp.
            /// </summary>
            public Dictionary<string, M2C_DB_CHECKFRIEND_DATA> m_CheckFriendList = new Dictionary<string, M2C_DB_CHECKFRIEND_DATA>();
			/// <summary>
			/// Keyed by activity id times 65535 plus battle id, built in LoadActivityLogData.
			/// </summary>
			public SortedDictionary<uint, M2C_ACTIVITYLOG_DATA> m_ActivityLogList = new SortedDictionary<uint, M2C_ACTIVITYLOG_DATA>();

            /// <summary>
            /// Anchor time in seconds on the realtimeSinceStartup clock. Current energy is the time
            /// elapsed since this anchor divided into 600-second units, so moving the anchor
            /// earlier grants energy.
            /// </summary>
            private float m_fEnergy = Time.realtimeSinceStartup;
            /// <summary>
            /// Paid points; DecPoints spends these before m_lFreePoints.
            /// </summary>
            private long m_lPoints;
            private long m_lFreePoints;
            /// <summary>
            /// Running total of paid points, raised only by AddPoints or set by the server; the
            /// POINT_BUY award compares against it.
            /// </summary>
            private long m_lTotalPoints;
            private long m_lTotalFreePoints;
            public long m_lMoney;
            public long m_lTicket;
            private long m_lReputation;

			/// <summary>
			/// Turns elapsed seconds into resource units at factory units per hour, clamped to the
			/// range 0..limit. With factory 6 and 3000 s elapsed, (3000 * 6) / 3600 = 5; if the
			/// anchor lies in the future, the negative result clamps to 0.
			/// </summary>
			private long GetResource(float f, int factory, long limit, float time)
			{
				long add = (long)((time - f) * factory / 3600.0f);
				if(add > limit)
				{
					add = limit;
				}
				else if(add < 0)
				{
					add = 0;
				}
				return	add;
			}
			/// <summary>
			/// Returns a new anchor that grants add units on top of the current amount; a negative
			/// add moves the anchor later and so spends units.
			/// </summary>
			private long AddResource(float f, long add, int factory, long limit)
			{
				// How much the anchor currently represents, before any clamp; used only to detect
				// overflow past the limit.
				long have = (long)((Time.realtimeSinceStartup - f) * factory / 3600.0f);
				if(have > limit)
				{
					// When the stored amount is above the limit, the anchor is first reset to
					// exactly the limit. With limit 50 and factory 6, it moves to now minus 30000
					// s, so extra time above the cap is not carried forward.
					f = Time.realtimeSinceStartup + limit * -3600.0f / factory;
				}
				// Each unit is 3600 / factory seconds, so adding 3 units at factory 6 moves the
				// anchor 1800 s earlier; with 3000 s already elapsed, energy goes from 5 to 8.
				f += -add * 3600.0f / factory;
				return	(long)f;
			}
			/// <summary>
			/// Seconds until the next energy unit, or 0 once energy has reached the limit.
			/// </summary>
			public long GetResumeTime()
			{
				long have = GetEnergy();
                // Counts the part of the elapsed time not yet turned into a unit: after 3250 s
                // elapsed, 3250 % 600 = 250, so 350 s remain until the next unit.
                long add = (long)(600.0f - ((Time.realtimeSinceStartup - m_fEnergy) % 600.0f));
				if(have >= GetEnergyLimit())
				{
					add = 0;
				}
				return	add;
			}
			public long GetEnergy()
			{
				// Factory 6 means six units per hour, one every 600 seconds, which matches the 600
				// used in GetResumeTime.
				return	GetResource(m_fEnergy,6,GetEnergyLimit(),Time.realtimeSinceStartup);
			}
			public int GetEnergyLimit()
			{
				// The energy cap comes from the energy-limit table at the current level.
				return	(int)_EXPDATA_.g_EnergyLimit.GetExp(m_cLevel);
			}
			public void AddEnergy(long lAdd)
			{
				// The anchor moves by lAdd units, after first being clamped to the current level's
				// limit if it was above it.
				m_fEnergy = AddResource(m_fEnergy,lAdd,6,GetEnergyLimit());
			}

			public void SetPoints(long lPoints)
			{
				m_lPoints = lPoints;
			}
			public long GetPoint()
			{
				return	m_lPoints;
			}
			/// <summary>
			/// Raises both the balance and the running total; zero or negative amounts are ignored,
			/// so this call never lowers either value.
			/// </summary>
			public void AddPoints(long lPoints)
			{
				if(lPoints > 0)
				{
					m_lPoints += lPoints;
					m_lTotalPoints += lPoints;
				}
			}
			public void SetTotalPoints(long lTotalPoints)
			{
				m_lTotalPoints = lTotalPoints;
			}
			public long GetTotalPoints()
			{
				return m_lTotalPoints;
			}
			public void SetFreePoints(long lPoints)
			{
				m_lFreePoints = lPoints;
			}
			public long GetFreePoint()
			{
				return	m_lFreePoints;
			}
			/// <summary>
			/// Same rule as AddPoints but for the free balance and its total.
			/// </summary>
			public void AddFreePoints(long lPoints)
			{
				if(lPoints > 0)
				{
					m_lFreePoints += lPoints;
					m_lTotalFreePoints += lPoints;
				}
			}
			public long GetTotalFreePoints()
			{
				return m_lTotalFreePoints;
			}
			public void SetTotalFreePoints(long lTotalFreePoints)
			{
				m_lTotalFreePoints = lTotalFreePoints;
			}
			/// <summary>
			/// Spends paid points first and takes any remainder from free points. With 5 paid, 10
			/// free and a cost of 8, paid falls to -3, that shortfall is taken from free (leaving
			/// 7), and paid is reset to 0. A cost of zero or less, or one above the combined
			/// balance, changes nothing and reports nothing.
			/// </summary>
			public void DecPoints(long lPoints)
			{
				if(lPoints > 0 && lPoints <= m_lPoints + m_lFreePoints)
				{
					m_lPoints -= lPoints;
					// A negative paid balance here is the part of the cost that paid points could
					// not cover.
					if(m_lPoints < 0)
					{
						m_lFreePoints += m_lPoints;
						m_lPoints = 0;
					}
				}
			}
			/// <summary>
			/// Compares against paid plus free together, the same sum that DecPoints accepts.
			/// </summary>
			public bool PointIsEnough(long Need)
			{
				long Point = GetPoint() + GetFreePoint();
				return Point >= Need;
			}
			public void SetReputation(long lReputation)
			{
				m_lReputation = lReputation;
			}
			public void AddReputation(long lReputation)
			{
				m_lReputation += lReputation;
			}
			public long GetReputation()
			{
				return	m_lReputation;
			}
			/// <summary>
			/// Number of draws that reputation covers, clamped to 2..10. With reputation 700 and a
			/// per-draw price of 100, 700 / 100 = 7; values of 2 or less give 2 and 10 or more give
			/// 10.
			/// </summary>
			public int GetFreeDrawTimes()
			{
				long lReputation = GetReputation();
				// Price row 1 of the price table supplies the reputation cost per draw.
				int nTimes = (int)(lReputation / _GAMEDATA_<uint,_PRICEDATA_>.GetData(1).Reputation);
				if(nTimes >= 10)
					return	10;
				else if(nTimes <= 2)
					return	2;
				return	nTimes;
			}
			/// <summary>
			/// Same clamping as GetFreeDrawTimes, but dividing paid plus free points by the point
			/// price in price row 2.
			/// </summary>
			public int GetPointDrawTimes()
			{
				long nPoint = GetPoint() + GetFreePoint();
				int nTimes = (int)(nPoint / _GAMEDATA_<uint,_PRICEDATA_>.GetData(2).Point);
				if(nTimes >= 10)
					return	10;
				else if(nTimes <= 2)
					return	2;
				return	nTimes;
			}
            /// <summary>
            /// Updates the level and both exp boundaries; code that changes m_cLevel needs this
            /// call to keep the boundaries consistent with it.
            /// </summary>
            public void SetLevel(byte cLevel)
            {
                m_cLevel = cLevel;

                m_lExpLowerBoundary = _EXPDATA_.g_PlayerExp.GetExp(cLevel);
                m_lExpHigherBoundary = _EXPDATA_.g_PlayerExp.GetExp((byte)(cLevel + 1));
            }
			/// <summary>
			/// Adds exp, which may be negative, and adjusts the level. Every branch that raises the
			/// level also refills energy by a full energy limit.
			/// </summary>
			public void AddExp(long lExp)
			{
				m_lExp += lExp;
				// Exp below zero resets to zero at level 1.
				if(m_lExp < 0)
				{
					m_lExp = 0;
                    m_cLevel = 1;
				}
                else if (m_lExp >= _EXPDATA_.g_PlayerExp.GetMaxExp())
                {
                    // Exp is capped at the table maximum, and the level is set to the maximum
                    // level.
                    m_lExp = _EXPDATA_.g_PlayerExp.GetMaxExp();
                    m_cLevel = _EXPDATA_.g_PlayerExp.GetMaxLevel();
                }
                else if (lExp < 0)
                {
                    // A loss of exp recomputes the level from the table, so it can drop by several
                    // levels.
                    m_cLevel = _EXPDATA_.g_PlayerExp.FindLevel(m_lExp);
                }
                else if (m_lExp >= _EXPDATA_.g_PlayerExp.GetExp((byte)(m_cLevel + 2)))
                {
                    // A gain that reaches two or more levels above the current one looks the level
                    // up directly. GetEnergyLimit is read after m_cLevel changes, so the refill
                    // uses the new level's cap.
                    m_cLevel = _EXPDATA_.g_PlayerExp.FindLevel(m_lExp);
                    AddEnergy(GetEnergyLimit());
                    SetLevel(m_cLevel);
                }
                else if (m_lExp >= _EXPDATA_.g_PlayerExp.GetExp((byte)(m_cLevel + 1)))
                {
                    // A single level-up. For example, at level 3 with 900 exp, gaining 300 gives
                    // 1200; if level 4 needs 1000 and level 5 needs 2000, only this branch matches
                    // and the level becomes 4.
                    ++m_cLevel;
                    AddEnergy(GetEnergyLimit());
                    SetLevel(m_cLevel);
                }
			}
			public void SetExp(long lExp)
			{
				m_lExp = lExp;
			}
			/// <summary>
			/// Largest government id in the list, or 0 when the list is empty.
			/// </summary>
			public long GetGovernmentMaxID()
			{
				long LeaderID = 0;
				foreach(M2C_DB_GOVERNMENT_DATA Data in m_GovernmentList.Values)
				{
					if(Data.id > LeaderID)
					{
						LeaderID = Data.id;
					}
				}
				
				return LeaderID;
			}
            public int GetHeroLimit()
            {
                return _GAMEDATA_<uint, _PRICEDATA_>.GetData((uint)_PriceType._HEROBAGLIMIT).nParam[(int)_PriceParam._HEROBAGLIMIT_LIMIT];
            }
            public int GetMaxItemLimit()
            {
                return _GAMEDATA_<uint, _PRICEDATA_>.GetData((uint)_PriceType._ITEMBAGLIMIT).nParam[(int)_PriceParam._ITEMBAGLIMIT_LIMIT];
            }
            public int GetMaxFriendLimitEx()
            {
                return _GAMEDATA_<uint, _PRICEDATA_>.GetData((uint)_PriceType._FRIENDLISTLIMIT).nParam[(int)_PriceParam._FRIENDLISTLIMIT_LIMIT];
            }
            /// <summary>
            /// Clears the list and then adds the entries, so the result holds only the given data.
            /// </summary>
            public void LoadCheckFriendList(M2C_DB_CHECKFRIEND_DATA[] data)
            {
                m_CheckFriendList.Clear();
                AddCheckFriendList(data);
            }
			/// <summary>
			/// Upserts entries by InviteID and rewrites each one's InviteLoginTime on the passed-in
			/// object itself.
			/// </summary>
			public void AddCheckFriendList(M2C_DB_CHECKFRIEND_DATA[] data)
			{
				for(int i=0; i<data.Length; ++i)
				{
					if(data[i].InviteLoginTime != 0)
					{
						// A nonzero login time becomes the ticks elapsed between it and the local
						// clock, in 100-ns DateTime ticks; zero stays zero.
						data[i].InviteLoginTime = System.DateTime.Now.Ticks - data[i].InviteLoginTime;
					}
					// Removing first lets a repeated InviteID replace the stored entry instead of
					// making Add throw.
					m_CheckFriendList.Remove(data[i].InviteID);
					m_CheckFriendList.Add(data[i].InviteID,data[i]);
				}
			}
			/// <summary>
			/// Level-based friend cap from the table plus the extra slots sent by the server.
			/// </summary>
			public long GetFriendLimit()
			{
				return	_EXPDATA_.g_FriendLimit.GetExp(m_cLevel) + m_nFriendLimitEx;
			}
			/// <summary>
			/// Replaces the friend list; SortedList.Add throws if two entries in the array share a
			/// pFriendID.
			/// </summary>
			public void LoadFriend(M2C_DB_FRIEND_DATA[] Friends)
			{
				m_Friends.Clear();
				
				for(int i=0; i<Friends.Length; ++i)
					m_Friends.Add(Friends[i].pFriendID,Friends[i]);
			}
			/// <summary>
			/// Copies the login payload into the fields and then runs the loaders. Points are
			/// assigned directly, not through AddPoints, so the server's totals are kept exactly as
			/// sent.
			/// </summary>
			public void LoadSelfData(M2C_SelfData data)
			{
				
				m_lLoginID = data.login_id;
				m_pName = data.pName;

				m_lPoints = data.lPoints;
				m_lFreePoints = data.lFreePoints;
				m_lTotalPoints = data.lTotalPoints;
				m_lTotalFreePoints = data.lTotalFreePoints;

				m_cType = data.cType;
				m_uFlag = data.uFlag;
                m_cServant = data.cServant;
                m_nHeroLimit = data.HeroLimit;
                m_nItemLimit = data.ItemLimit;
                m_nFriendLimitEx = data.FriendLimitEx;
				
				m_pMessage = data.pMessage;
				m_lCreateTime = data.lCreateTime;
				m_cPointBetTimes = data.cPointBetTimes;
				m_lgovernment = data.lgovernment;

                m_pInviteId = data.pInviteId;
                m_lFriendNumber = data.lFriendNumber;
                m_lLeader = data.lLeader;
                m_InviteNumber = data.InviteNumber;

                m_IsInvite = data.IsInvite;

                m_WorldBoss = data.WorldBoss;

				// LoadResources runs SetLevel, so the exp boundaries and energy cap match the
				// loaded level before anything reads them.
				LoadResources(data.ResourcesData);
				LoadNightFeeling(data.NightFeeling);
				
				LoadFriend(data.FriendList);
				LoadCheckFriendList(data.CheckCFriendList);
				
				LoadActivityLogData(data.ActivityLogData);
				
				LoadHeroBook(data.HeroBook);

				LoadMail(data.MailData);
			}
			/// <summary>
			/// Restores level, exp, currencies and the energy anchor from a resources block.
			/// </summary>
			public void LoadResources(M2C_Resources resources)
			{
				SetLevel(resources.level);
				m_lExp = resources.exp;
				m_lMoney = resources.money;
				m_lTicket = resources.ticket;
				m_lReputation = resources.reputation;
				// resources.energy is taken as seconds already elapsed on the anchor; 1200 here
				// places the anchor 1200 s in the past, which GetEnergy reads as 2 units.
				m_fEnergy = Time.realtimeSinceStartup - resources.energy;
			}
			/// <summary>
			/// Builds the inverse of LoadResources: energy is written back as the seconds elapsed
			/// since the anchor, so a load followed by a get returns the same energy value.
			/// </summary>
			public M2C_Resources GetResources()
			{
				M2C_Resources	res = new M2C_Resources();
				res.level = m_cLevel;
				res.exp = m_lExp;
                res.money = m_lMoney;
				res.reputation = m_lReputation;
				res.energy = Time.realtimeSinceStartup - m_fEnergy;
				return	res;
			}
            /// <summary>
            /// Writes all four point values through GData.PlayerParams rather than through this
            /// instance.
            /// </summary>
            public void LoadPoints(M2C_UpdatePoint protocol)
            {
                GData.PlayerParams.SetPoints(protocol.lPoint);
                GData.PlayerParams.SetTotalPoints(protocol.lTotalPoint);
                GData.PlayerParams.SetFreePoints(protocol.lFreePoint);
                GData.PlayerParams.SetTotalFreePoints(protocol.lTotalFreePoint);
            }
			/// <summary>
			/// Replaces the stored values with the given array.
			/// </summary>
			public void LoadNightFeeling(short[] night_feeling)
			{
				m_NightFeeling.Clear();
				m_NightFeeling.AddRange(night_feeling);
			}
			/// <summary>
			/// group is 1-based: group 1 reads element 0. Group 0, or a group beyond the stored
			/// count, returns 0; with two stored values, group 3 gives 0.
			/// </summary>
			public short GetNightFeeling(byte group)
			{
                if(group == 0)
                    return 0;
                if(group <= m_NightFeeling.Count)
                    return m_NightFeeling[group - 1];
                return 0;
			}
			/// <summary>
			/// Cost cap taken from the cost-limit table at the current level.
			/// </summary>
			public uint CostLimit()
			{
				return (uint)_EXPDATA_.g_CostLimit.GetExp(m_cLevel);
			}
			/// <summary>
			/// Replaces the list, keyed by government id; a duplicate id in the array throws from
			/// SortedList.Add.
			/// </summary>
			public void LoadGovernment(M2C_DB_GOVERNMENT_DATA[] GovernmentData)
			{
				m_GovernmentList.Clear();
				for(int i = 0;i < GovernmentData.Length;i++)
				{
					m_GovernmentList.Add(GovernmentData[i].id,GovernmentData[i]);
				}
			}
			public void LoadActivity(DB_ACTIVITY_DATA[] activities)
			{
				m_Activities.Clear();
				m_Activities.AddRange(activities);
			}
            /// <summary>
            /// First activity of the raid-boss type in load order, or null. Unlike GetWorldBoss, it
            /// does not check whether the activity is active.
            /// </summary>
            public DB_ACTIVITY_DATA GetRaidBossActivity()
            {
                foreach(var item in m_Activities)
                {
                    if(item.type == (byte)_ActivityType._RAIDBOSS)
                        return item;
                }
                return null;
            }
			/// <summary>
			/// Clears and refills the point records on GData.PlayerParams, keyed by point id.
			/// </summary>
			public void LoadPointRecords(DB_POINT_RECORD[] point_records)
			{
				GData.PlayerParams.m_PointRecords.Clear();
				foreach(DB_POINT_RECORD rec in point_records)
				{
                    GData.PlayerParams.m_PointRecords.Add(rec.point, rec);
				}
			}


			/// <summary>
			/// Adds the friend only if the id is not already present, so an existing entry is kept
			/// unchanged.
			/// </summary>
			public void AddFriend(M2C_DB_FRIEND_DATA FriendData)
			{
				if(!m_Friends.ContainsKey(FriendData.pFriendID))
				{
					m_Friends.Add(FriendData.pFriendID, FriendData);
				}
			}

			/// <summary>
			/// Replaces the claimed-award list, keyed by award id.
			/// </summary>
			public void GetAward(M2C_DB_AWARD_DATA[] data)
			{
				m_Awards.Clear();
				
				for(int i=0; i<data.Length; ++i)
					m_Awards.Add(data[i].uAwardID,data[i]);
			}

			/// <summary>
			/// Merges into the existing log without clearing it, keeping the best score for each
			/// activity and battle pair.
			/// </summary>
			public void LoadActivityLogData(M2C_ACTIVITYLOG_DATA[] dbData)
			{
				M2C_ACTIVITYLOG_DATA baseData = null;
				int key = 0;
				foreach( M2C_ACTIVITYLOG_DATA data in dbData)
				{
					// With activity 2 and battle 7, the key is 2 * 65535 + 7 = 131077.
					key = data.nActivityID * 65535 + data.nBattleID;
					if(!m_ActivityLogList.TryGetValue((uint)key, out baseData))
					{
						m_ActivityLogList.Add((uint)key,data);
					}
					else if(data.cScore > baseData.cScore) 
					{
						// The stored object is updated in place, so only the score changes and the
						// rest of the first-seen entry is kept.
						baseData.cScore = data.cScore;
					}
                }
			}
            /// <summary>
            /// Replaces the activity-award list with the given entries in their original order.
            /// </summary>
            public void GetActivityAward(DB_ACTIVITYAWARD_DATA[] data)
            {
                m_ActivityAwardList.Clear();

                for (int i = 0; i < data.Length; ++i)
                    m_ActivityAwardList.Add(data[i]);
            }
            /// <summary>
            /// Rebuilds the stranger list from the parallel arrays in the message, indexed together
            /// by position.
            /// </summary>
            public void SetStanger(M2C_RequestMate Protocol)
            {
                // Takes at most five entries. The count follows HeroData's length, so cType,
                // pName, pInviteID, cLevel and lLoginTime must each be at least that long.
                int count = Protocol.HeroData.Length > 5 ? 5 : Protocol.HeroData.Length;

                m_Stranger.Clear();
                m_StrangerHeros.Clear();
                for (int i = 0; i < count; i++)
                {
                    M2C_DB_FRIEND_DATA FriendData = new M2C_DB_FRIEND_DATA();

                    FriendData.pUserID = string.Empty;
                    FriendData.pUserName = string.Empty;

                    FriendData.Type = Protocol.cType[i];
                    FriendData.pFriendName = Protocol.pName[i];
                    FriendData.pFriendID = Protocol.pInviteID[i];
                    FriendData.cLevel = Protocol.cLevel[i];
                    FriendData.Leader = Protocol.HeroData[i];
                    FriendData.lLoginTime = Protocol.lLoginTime[i];

                    // Each stranger's leader hero is indexed by its uniqID; two strangers with the
                    // same leader uniqID, or the same friend id, make Add throw.
                    m_StrangerHeros.Add(FriendData.Leader.uniqID, FriendData.Leader);

                    m_Stranger.Add(FriendData.pFriendID, FriendData);
                }
            }

			/// <summary>
			/// Returns friends who are not in cooldown at the server time, followed by every
			/// stranger, sorted by the saved friend order.
			/// </summary>
			public List<M2C_DB_FRIEND_DATA> GetMate()
			{
				List<M2C_DB_FRIEND_DATA> FriendList = new List<M2C_DB_FRIEND_DATA>();
                foreach (M2C_DB_FRIEND_DATA item in m_Friends.Values)
                {
					if(!item.IsColding(GData.ServerTime.Ticks))	//好友未冷却掉
						FriendList.Add(item);
				}

                // Strangers are added without the cooldown check.
                foreach (M2C_DB_FRIEND_DATA item in m_Stranger.Values)
                {
                    FriendList.Add(item);
                }

                    // The saved order defaults to 1 (GET). An order value that matches no case
                    // leaves the list in insertion order: friends in key order, then strangers.
                    OrderType order = (OrderType)PlayerPrefs.GetInt("FriendOrder", 1);
                    int AscOrDesc = 0;

                switch (order)
                {
                    case OrderType.GET:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderGet", 0);

                        // For each order, a saved direction of 0 sorts descending (y compared with
                        // x) and any other value sorts ascending. For GET this puts the most
                        // recent lLoginTime first.
                        if(AscOrDesc == 0)
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return y.lLoginTime.CompareTo(x.lLoginTime); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.lLoginTime.CompareTo(y.lLoginTime); });
                        break;

                    case OrderType.RANK:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderRank", 0);

                        if(AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.HeroData.Rank.CompareTo(x.Leader.HeroData.Rank); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.HeroData.Rank.CompareTo(y.Leader.HeroData.Rank); });
                        break;

                    case OrderType.LV:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderLV", 0);

                        if(AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.level.CompareTo(x.Leader.level); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.level.CompareTo(y.Leader.level); });
                        break;

                    case OrderType.HP:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderHP", 0);

                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.Attr.nMaxHP.CompareTo(x.Leader.Attr.nMaxHP); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.Attr.nMaxHP.CompareTo(y.Leader.Attr.nMaxHP); });
                        break;

                    case OrderType.ATK:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderATK", 0);

                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.Attr.nATK.CompareTo(x.Leader.Attr.nATK); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.Attr.nATK.CompareTo(y.Leader.Attr.nATK); });
                        break;

                    case OrderType.RESUME:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderResume", 0);

                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.Attr.nResume.CompareTo(x.Leader.Attr.nResume); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.Attr.nResume.CompareTo(y.Leader.Attr.nResume); });
                        break;

                    case OrderType.ELEMENT:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderElement", 0);

                        // Element is the one field sorted the other way: a saved 0 gives ascending
                        // element values.
                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return x.Leader.HeroData.Element.CompareTo(y.Leader.HeroData.Element); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return y.Leader.HeroData.Element.CompareTo(x.Leader.HeroData.Element); });
                        break;

                    case OrderType.DEF:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderDef", 0);

                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.Attr.nDEF.CompareTo(x.Leader.Attr.nDEF); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.Attr.nDEF.CompareTo(y.Leader.Attr.nDEF); });
                        break;

                    case OrderType.COST:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderCost", 0);
                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.HeroData.uCost.CompareTo(x.Leader.HeroData.uCost); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.HeroData.uCost.CompareTo(y.Leader.HeroData.uCost); });
                        break;

                    default:
                        break;
                }

				
				return FriendList;
			}
            /// <summary>
            /// Applies a friend update: listed friends are inserted or replaced, then listed ids
            /// are removed.
            /// </summary>
            public void RequestMate(M2C_RequestMate Protocol)
            {
                foreach (var item in Protocol.Friends)
                {
                    if (m_Friends.ContainsKey(item.pFriendID))
                    {
                        m_Friends.Remove(item.pFriendID);
                    }

                    m_Friends.Add(item.pFriendID, item);
                }

                // Removal runs after insertion, so an id that appears in both lists ends up
                // removed.
                foreach (var item in Protocol.DelFriends)
                {
                    if (m_Friends.ContainsKey(item))
                    {
                        m_Friends.Remove(item);
                    }
                }
            }

			/// <summary>
			/// Replaces the hero book, keyed by hero id; PointIsOpen checks membership against
			/// these keys.
			/// </summary>
			public void LoadHeroBook(DB_HEROBOOK_DATA[] data)
			{
				m_HeroBookList.Clear();
				for(int i=0;i<data.Length;i++)
				{
					m_HeroBookList.Add(data[i].hero,data[i]);
				}
			}
            /// <summary>
            /// Ids of maps that MapIsOpen accepts, limited to ids below 10001, in the order GetMaps
            /// returns them.
            /// </summary>
            public uint[] GetOpenMaps()
            {
                List<uint> OpenList = new List<uint>();
                List<uint> AllMaps = _POINTDATA_.GetMaps();
                foreach (var map in AllMaps)
                {
                    if (MapIsOpen(map))
                    {
                        if (map < 10001)
                        {
                            OpenList.Add(map);
                        }
                    }
                }
                return OpenList.ToArray();
            }
            /// <summary>
            /// A map counts as open as soon as any of its points either has a record or passes
            /// PointIsOpen.
            /// </summary>
            public bool MapIsOpen(uint MapID)
            {
                List<_POINTDATA_> list = _POINTDATA_.GetMapData(MapID);
                foreach (var data in list)
                {
                    if (m_PointRecords.ContainsKey(data.id))
                    {
                        return true;
                    }
                    if (PointIsOpen(data))
                    {
                        return true;
                    }
                }
                return false;
            }
			/// <summary>
			/// A point is open only when it is valid, its predecessor point (if any) has been
			/// cleared, and every hero listed in OpenHero is in the hero book.
			/// </summary>
			public bool PointIsOpen(_POINTDATA_ Point)
			{
                if (!Point.Valid)
                {
                    return false;
                }

                // Before of 0 means the point has no predecessor; otherwise the predecessor needs
                // a record with count above zero.
                if (Point.Before > 0)
                {
                    DB_POINT_RECORD rec = null;
                    if (!m_PointRecords.TryGetValue(Point.Before, out rec))
                        return false;
                    if (rec.count <= 0)
                        return false;
                }
				
				// An empty OpenHero array skips this loop and leaves the result true.
				List<uint> HeroBookIDList = m_HeroBookList.Keys.ToList();
				foreach(uint HeroID in Point.OpenHero)
				{
					if(!HeroBookIDList.Exists(x=> x.Equals(HeroID)))
					{
						return false;
					}
				}
				return	true;
			}
            /// <summary>
            /// Clears the mail list and then upserts the given mails through AddMail.
            /// </summary>
            public void LoadMail(M2C_DB_MAIL_DATA[] Mails)
            {
                m_Mails.Clear();

                AddMail(Mails);
            }
			/// <summary>
			/// Walks the point table by increasing index and returns the group of the last point,
			/// in that order, that is open, lies below both group starts, has no hero requirement
			/// and has not been cleared; returns 0 if no point matches.
			/// </summary>
			public uint GetNowPoint()
			{
                uint CurPointGroup = 0;
                uint i = 0;
                while (true)
                {
                    _POINTDATA_ Point = _POINTDATA_.GetData(i);
                    // Missing indexes are skipped, so gaps in the table do not end the walk.
                    if (Point == null)
                    {
                        ++i;
                        continue;
                    }

                    // The loop ends only when it reaches a point whose id is at or past the
                    // dungeon group start.
                    if (Point.id >= (uint)_MapGroup.MAPGROUP_DUNGEON_START)
                        break;

                    if (!PointIsOpen(Point))
                    {
                        ++i;
                        continue;
                    }

                    // Open points at or above the normal group start are passed over but do not
                    // end the walk.
                    if (Point.id >= (uint)_MapGroup.MAPGROUP_NORMAL_START)
                    {
                        ++i;
                        continue;
                    }

                    DB_POINT_RECORD Rec = new DB_POINT_RECORD();
                    if (m_PointRecords.TryGetValue(Point.id, out Rec))
                    {
                        // A record with count 0, or no record at all, marks the point as not yet
                        // cleared; points with an OpenHero requirement are excluded in both cases.
                        if (Rec.count <= 0 && Point.OpenHero.Length <= 0)
                        {
                            CurPointGroup = Point.Group;
                        }
                    }
                    else if (Point.OpenHero.Length <= 0)
                    {
                        CurPointGroup = Point.Group;
                    }

                    ++i;
                }
                return CurPointGroup;
			}
            /// <summary>
            /// Upserts by UniqID: any stored mail with the same id is removed before the new one is
            /// added.
            /// </summary>
            public void AddMail(M2C_DB_MAIL_DATA[] Mails)
            {
                foreach (M2C_DB_MAIL_DATA Data in Mails)
                {
                    m_Mails.Remove(Data.UniqID);
                    m_Mails.Add(Data.UniqID, Data);
                }
            }
            /// <summary>
            /// Returns a copy of the mail list, newest SendTime first.
            /// </summary>
            public List<M2C_DB_MAIL_DATA> GetMail()
            {
                List<M2C_DB_MAIL_DATA> list = m_Mails.Values.ToList();
                list.Sort((x, y) => { return y.SendTime.CompareTo(x.SendTime); });

                return list;
            }
			/// <summary>
			/// Null when the leader id does not match any owned hero.
			/// </summary>
			public DB_HERO_DATA GetLeader()
            {
                if (m_Heros.ContainsKey(m_lLeader))
                {
                    return m_Heros[m_lLeader];
                }
                return null;
            }
            /// <summary>
            /// Bumps the counter for an award type and stamps it with the local time. A new type
            /// starts at 1; for a daily type, a record last updated on an earlier local day
            /// restarts at 1 instead of incrementing.
            /// </summary>
            public DB_AWARD_RECORD IncAwardCount(byte AwardType, bool IsEveryDay)
            {
                DB_AWARD_RECORD Rec;
                if (!m_AwardRecords.TryGetValue(AwardType, out Rec))
                {
                    Rec = new DB_AWARD_RECORD();
                    Rec.AwardType = AwardType;
                    Rec.Count = 1;
                    m_AwardRecords.Add(AwardType, Rec);
                }
                else
                {
                    // Non-daily types keep counting across days here, although GetAwardCount still
                    // reads any record not updated today as 0.
                    if (new DateTime(Rec.UpdateTime).Date != DateTime.Today && IsEveryDay)
                    {
                        Rec.Count = 1;
                    }
                    else
                    {
                        Rec.Count += 1;
                    }
                }
                // The stamp is set on every path, which is what GetAwardCount's same-day test
                // relies on.
                Rec.UpdateTime = DateTime.Now.Ticks;
                
                return Rec;
            }
            /// <summary>
            /// Today's count for an award type: 0 when there is no record or the record was last
            /// updated before today's local date.
            /// </summary>
            public int GetAwardCount(byte AwardType)
            {
                DB_AWARD_RECORD Rec;
                if (!m_AwardRecords.TryGetValue(AwardType, out Rec))
                {
                    return 0;    
                }
                if (new DateTime(Rec.UpdateTime).Date != DateTime.Today)
                {
                    return 0;
                }
                else
                {
                    return Rec.Count;
                }
            }
            /// <summary>
            /// Rebuilds m_GetAwards by walking the award table by index until GetByIndex returns
            /// null. It reads the claim data through GData.PlayerParams.
            /// </summary>
            public void CalAward()
            {
                //计算奖励，获取可领取的列表
                m_GetAwards.Clear();
                int i = 0;

                while (true)
                {
                    // Returns null past the last entry, which is the only way this loop ends.
                    _AWARDDATA_ Award = _AWARDDATA_.GetByIndex(i);

                    if (Award == null)
                        break;

                    // Achievement-count awards are listed only when today's achievement count
                    // equals Finval exactly, and only if they have never been claimed or were last
                    // claimed on another day.
                    if (Award.FinType == _AWARDDATA_.AwardFinType.FIN_ACH_COUNT)
                    {
                        int nCount = GData.PlayerParams.GetAwardCount((byte)_AwardType.AWARD_ACH_COMPLETED);
                        if (Award.Finval == nCount)
                        {
                            if (GData.PlayerParams.m_Awards.ContainsKey(Award.id))
                            {
                                if (new System.DateTime(GData.PlayerParams.m_Awards[Award.id].lFinishTime).Date != System.DateTime.Today)
                                {
                                    m_GetAwards.Add(Award);
                                }
                            }
                            if (!GData.PlayerParams.m_Awards.ContainsKey(Award.id))
                            {
                                m_GetAwards.Add(Award);
                            }
                        }
                    }
                    else
                    {
                        if (Award.Type == _AWARDDATA_.AwardType.EVERYDAY)
                        {
                            // A daily award with a predecessor is listed only if the predecessor
                            // was claimed today.
                            if (Award.Before != 0)
                            {
                                if (!GData.PlayerParams.m_Awards.ContainsKey(Award.Before))
                                {
                                    ++i;
                                    continue;
                                }
                                else
                                {
                                    DateTime d2 = new DateTime(GData.PlayerParams.m_Awards[Award.Before].lFinishTime);
                                    if (d2.Date != System.DateTime.Today)
                                    {
                                        ++i;
                                        continue;
                                    }
                                }
                            }
                            // Daily awards are listed when never claimed or last claimed on an
                            // earlier day.
                            if (GData.PlayerParams.m_Awards.ContainsKey(Award.id))
                            {
                                DateTime d = new DateTime(GData.PlayerParams.m_Awards[Award.id].lFinishTime);
                                if (d.Date != System.DateTime.Today)
                                {
                                    m_GetAwards.Add(Award);
                                    ++i;
                                    continue;
                                }
                            }
                            else
                            {
                                m_GetAwards.Add(Award);
                                ++i;
                                continue;
                            }
                        }
                        else if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                        {
                            // A one-time award is listed once, and only until it is claimed; with
                            // a predecessor, the predecessor must have been claimed at some time,
                            // on any day.
                            if (!GData.PlayerParams.m_Awards.ContainsKey(Award.id))
                            {
                                if (Award.Before != 0)
                                {
                                    if (GData.PlayerParams.m_Awards.ContainsKey(Award.Before))
                                    {
                                        m_GetAwards.Add(Award);
                                        ++i;
                                        continue;
                                    }
                                }
                                else
                                {
                                    m_GetAwards.Add(Award);
                                    ++i;
                                    continue;
                                }
                            }
                        }
                    }
                    ++i;
                }
            }

            /// <summary>
            /// Ids of every award in the table that IsGetAward reports as claimable in fast mode,
            /// which skips the predecessor checks.
            /// </summary>
            public List<uint> FastGetAward()
            {
                List<uint> List = new List<uint>();

                int i = 0;
                while (true)
                {
                    _AWARDDATA_ Award = _AWARDDATA_.GetByIndex(i);

                    if (Award == null)
                        break;

                    if (IsGetAward(Award.id, true))
                    {
                        List.Add(Award.id);
                    }

                    ++i;
                }
                return List;
            }
			/// <summary>
			/// Every pending activity award id, with no eligibility filter.
			/// </summary>
			public List<uint> FastGetActivityAward()
            {
                List<uint> IDList = new List<uint>();
                foreach (DB_ACTIVITYAWARD_DATA data in m_ActivityAwardList)
                {
					IDList.Add(data.UniqID);
                }
                
                return IDList;
            }
            /// <summary>
            /// Activity awards count in full; the awards in m_GetAwards count only if they are
            /// claimable right now, so CalAward must have run for this total to be current.
            /// </summary>
            public int GetAllAwardCount()
            {
                int Cnt =  m_ActivityAwardList.Count;

                foreach (_AWARDDATA_ item in m_GetAwards)
                {
                    if (IsGetAward(item.id,false))
                    {
                        ++Cnt;
                    }
                }
                return Cnt;
            }
			/// <summary>
			/// The activity-award type returns the whole activity list's size; any other type
			/// counts the claimable entries in m_GetAwards with that type.
			/// </summary>
			public int GetAwardCountByFinType(byte FinType)
			{
				if(FinType == (int)_AWARDDATA_.AwardFinType.ACTIVITY_AWARD)
				{
					return	m_ActivityAwardList.Count;
				}
				return m_GetAwards.FindAll(x => (int)x.FinType == FinType && IsGetAward(x.id, false)).Count;
			}
			/// <summary>
			/// Entries of m_GetAwards with the given type, whether or not they are claimable yet.
			/// </summary>
			public List<_AWARDDATA_> GetShowAwardByFinType(byte FinType)
			{
				return m_GetAwards.FindAll(x => (int)x.FinType == FinType);
			}
            /// <summary>
            /// Reports whether an award can be claimed now. It first applies the shared claim
            /// rules, then the goal test for the award's FinType. IsFast skips the predecessor
            /// requirements, both the generic one and the same-day ones inside the daily cases.
            /// </summary>
            public bool IsGetAward(uint AwardID, bool IsFast)
            {
                _AWARDDATA_ Award = _GAMEDATA_<uint, _AWARDDATA_>.GetData(AwardID);
                if (Award == null)
                    return false;

                //检查是否领取过
                if (Award.Type == _AWARDDATA_.AwardType.ONCE && m_Awards.ContainsKey(AwardID))
                    return false;

                // Any award already claimed on the server's current date is not claimable again
                // that day.
                if (m_Awards.ContainsKey(AwardID))
                {
                    if (new DateTime(m_Awards[AwardID].lFinishTime).Date == GData.ServerTime.Date)
                        return false;
                }

                // In normal mode an award whose predecessor was never claimed is refused.
                if(!IsFast)
				{
					if(Award.Before != 0 && !m_Awards.ContainsKey(Award.Before))
					{
						return false;
					}
				}

                int nCount = 0;
                DB_AWARD_RECORD Rec = new DB_AWARD_RECORD();
                // Most cases compare a counter or stat against Finval with >=; FIN_ACH_COUNT needs
                // exact equality, and some cases use Finterm as a second parameter.
                switch (Award.FinType)
                {
                    case _AWARDDATA_.AwardFinType.LOGIN_COUNT:
                        nCount = GetAwardCount((byte)_AwardType.AWARD_LOGIN);
                        if (nCount >= Award.Finval)
                            return true;
                        return false;

                    case _AWARDDATA_.AwardFinType.FIN_ONLINE_COUNT:
                        nCount = GetAwardCount((byte)_AwardType.AWARD_ONLINE);
                        if (nCount >= Award.Finval)
                            return true;
                        return false;

                    case _AWARDDATA_.AwardFinType.FIN_ACH_COUNT:
                        if (m_AwardRecords.TryGetValue((byte)_AwardType.AWARD_ACH_COMPLETED, out Rec)
                            && Rec.Count == Award.Finval)
                            return true;
                        return false;

                    // A positive Finval requires that many invites; a Finval of 0 or less just
                    // reports m_IsInvite.
                    case _AWARDDATA_.AwardFinType.INVITE:
                        if (Award.Finval > 0)
                        {
                            if (m_InviteNumber >= Award.Finval)
                                return true;
                            return false;
                        }
                        else
                        {
                            return m_IsInvite;
                        }

                    case _AWARDDATA_.AwardFinType.POINT_BUY:
                        if (m_lTotalPoints >= Award.Finval)
                            return true;
                        return false;

                    // For paired counters, daily awards read the per-day counter and one-time
                    // awards read the accumulated counter; both go through GetAwardCount, so each
                    // returns 0 unless it was updated today.
                    case _AWARDDATA_.AwardFinType.KEEP_LOGIN:
                        if (Award.Type == _AWARDDATA_.AwardType.EVERYDAY)
                        {
                            if (!IsFast && Award.Before != 0)
                            {
                                if (new DateTime(m_Awards[Award.Before].lFinishTime).Date != System.DateTime.Today)
                                    return false;
                            }
                            nCount = GetAwardCount((byte)_AwardType.AWARD_CONTINUE_DAY);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        else if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                        {
                            nCount = GetAwardCount((byte)_AwardType.AWARD_CONTINUE_ACC);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        return false;

                    case _AWARDDATA_.AwardFinType.REPUTATION_DRAW:
                        if (Award.Type == _AWARDDATA_.AwardType.EVERYDAY)
                        {
                            if (!IsFast && Award.Before != 0)
                            {
                                if (new DateTime(m_Awards[Award.Before].lFinishTime).Date != System.DateTime.Today)
                                    return false;
                            }
                            nCount = GetAwardCount((byte)_AwardType.AWARD_DRAW_TIMES_DAY);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        else if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                        {
                            nCount = GetAwardCount((byte)_AwardType.AWARD_DRAW_TIMES_ACC);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        return false;

                    case _AWARDDATA_.AwardFinType.POINT_DRAW:
                        if (Award.Type == _AWARDDATA_.AwardType.EVERYDAY)
                        {
                            if (!IsFast && Award.Before != 0)
                            {
                                if (new DateTime(m_Awards[Award.Before].lFinishTime).Date != System.DateTime.Today)
                                    return false;
                            }
                            nCount = GetAwardCount((byte)_AwardType.AWARD_GOLD_DRAW_TIMES_DAY);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        else if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                        {
                            nCount = GetAwardCount((byte)_AwardType.AWARD_GOLD_DRAW_TIMES_ACC);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        return false;

                    case _AWARDDATA_.AwardFinType.BATTLE_COUNT:
                        if (Award.Type == _AWARDDATA_.AwardType.EVERYDAY)
                        {
                            if (!IsFast && Award.Before != 0)
                            {
                                if (new DateTime(m_Awards[Award.Before].lFinishTime).Date != System.DateTime.Today)
                                    return false;
                            }
                            nCount = GetAwardCount((byte)_AwardType.AWARD_GO_BATTLE_DAY);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        else if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                        {
                            nCount = GetAwardCount((byte)_AwardType.AWARD_GO_BATTLE_ACC);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        return false;

                    case _AWARDDATA_.AwardFinType.PLAYER_LEVEL:
                        if (m_cLevel >= Award.Finval)
                            return true;
                        return false;

                    // Finval is used as a point id here: the award is met once that point is valid
                    // and open.
                    case _AWARDDATA_.AwardFinType.FIN_PASS_PH:
                        _POINTDATA_ Point = _GAMEDATA_<uint, _POINTDATA_>.GetData((uint)Award.Finval);

                        if (Point == null || !Point.Valid)
                            return false;


                        return PointIsOpen(Point);

                    // Finterm is a point id and Finval a required number of clears from that
                    // point's record.
                    case _AWARDDATA_.AwardFinType.FIN_GO_BATTLE_AL_COUNT:
                        if (Award.Type == _AWARDDATA_.AwardType.EVERYDAY)
                        {
                            if (!IsFast && Award.Before != 0)
                            {
                                if (new DateTime(m_Awards[Award.Before].lFinishTime).Date != System.DateTime.Today)
                                    return false;
                            }
                            DB_POINT_RECORD Res = new DB_POINT_RECORD();
                            if (m_PointRecords.TryGetValue(Award.Finterm, out Res))
                            {
                                UnityEngine.Debug.Log(Res.point + ", " + Res.count);
                                // The daily variant counts only if the record was updated today
                                // and the point's DayClear value is nonzero.
                                if (new DateTime(Res.update_time).Date == System.DateTime.Now.Date && _POINTDATA_.GetData(Res.point).DayClear != 0)
                                {
                                    return Res.count >= Award.Finval;
                                }
                            }
                            return false;
                        }
                        else if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                        {
                            // The one-time variant uses the record's count with no date check.
                            DB_POINT_RECORD Res = new DB_POINT_RECORD();
                            if (!m_PointRecords.TryGetValue(Award.Finterm, out Res))
                                return false;
                            return Res.count >= Award.Finval;
                        }
                        return false;

                    case _AWARDDATA_.AwardFinType.FRIEND_COUNT:
                        if(m_Friends.Count >= Award.Finval)
                            return true;
                        return false;

                    case _AWARDDATA_.AwardFinType.FIN_HERO_BOOK:
                        if (Award.Type == _AWARDDATA_.AwardType.EVERYDAY)
                        {
                            if (!IsFast && Award.Before != 0)
                            {
                                if (new DateTime(m_Awards[Award.Before].lFinishTime).Date != System.DateTime.Today)
                                    return false;
                            }
                            nCount = GetAwardCount((byte)_AwardType.AWARD_HERO_BOOK_DAY);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        else if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                        {
                            nCount = GetAwardCount((byte)_AwardType.AWARD_HERO_BOOK_ACC);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        return false;

                    case _AWARDDATA_.AwardFinType.FIN_CHANGE_POWER:
                        if (Award.Type == _AWARDDATA_.AwardType.EVERYDAY)
                        {
                            if (!IsFast && Award.Before != 0)
                            {
                                if (new DateTime(m_Awards[Award.Before].lFinishTime).Date != System.DateTime.Today)
                                    return false;
                            }
                            nCount = GetAwardCount((byte)_AwardType.AWARD_SWITCH_TEAM_DAY);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        else if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                        {
                            nCount = GetAwardCount((byte)_AwardType.AWARD_SWITCH_TEAM_ACC);
                            if (nCount >= Award.Finval)
                                return true;
                            return false;
                        }
                        return false;

						// Counts owned heroes whose rank equals Finterm exactly.
						case _AWARDDATA_.AwardFinType.HERO_RANK:
							nCount = m_Heros.Values.ToList().FindAll(x=>x.HeroData.Rank == Award.Finterm).Count;
							if(nCount >= Award.Finval)
							    return true;
							return false;




						// These four cases count heroes whose stat is at least Finterm and need
						// Finval of them. For example, Finterm 500 and Finval 3 need three heroes
						// with max HP of 500 or more.
						case _AWARDDATA_.AwardFinType.HERO_HP:
							nCount = m_Heros.Values.ToList().FindAll(x => x.Attr.nMaxHP >= Award.Finterm).Count;
							if(nCount >= Award.Finval)
							    return true;
							return false;
						case _AWARDDATA_.AwardFinType.HERO_ATK:
							nCount = m_Heros.Values.ToList().FindAll(x=>x.Attr.nATK >= Award.Finterm).Count;
							if(nCount >= Award.Finval)
							    return true;
							return false;
						case _AWARDDATA_.AwardFinType.HERO_RESUME:
							nCount = m_Heros.Values.ToList().FindAll(x=>x.Attr.nResume >= Award.Finterm).Count;
							if(nCount >= Award.Finval)
							    return true;
							return false;
						case _AWARDDATA_.AwardFinType.HERO_DEF:
							nCount = m_Heros.Values.ToList().FindAll(x=>x.Attr.nDEF >= Award.Finterm).Count;
							if(nCount >= Award.Finval)
							    return true;
							return false;


						// Met once the number of owned heroes reaches Finval.
						case _AWARDDATA_.AwardFinType.FIN_HERO_LIMIT:
							if(m_Heros.Count >= Award.Finval)
							    return true;
							return false;

						case _AWARDDATA_.AwardFinType.FIN_RAIDBOSS_COUNT:
							nCount = GetAwardCount((byte)_AwardType.AWARD_RAIDBOSS_BATTLE);
							if(nCount >= Award.Finval)
								return true;
							return false;
						case _AWARDDATA_.AwardFinType.FIN_WORLDBOSS_COUNT:
							nCount = GetAwardCount((byte)_AwardType.AWARD_WORLDBOSS_BATTLE);
							if(nCount >= Award.Finval)
								return true;
							return false;
						case _AWARDDATA_.AwardFinType.PVP_BATTLE:
							nCount = GetAwardCount((byte)_AwardType.AWARD_OUTLANDSALLY_BATTLE);
							if(nCount >= Award.Finval)
								return true;
							return false;
						case _AWARDDATA_.AwardFinType.FIN_PVP_WIN:
							nCount = GetAwardCount((byte)_AwardType.AWARD_OUTLANDSALLY_WIN);
							if(nCount >= Award.Finval)
								return true;
							return false;
						case _AWARDDATA_.AwardFinType.FIN_PVP_LOSS:
							nCount = GetAwardCount((byte)_AwardType.AWARD_OUTLANDSALLY_LOSS);
							if(nCount >= Award.Finval)
								return true;
							return false;

						case _AWARDDATA_.AwardFinType.PVP_RANK:
							return false;


						// Claimable when there is no sign record for today and the server hour
						// lies in the window from Finterm up to but not including Finval. With
						// Finterm 12 and Finval 14, hours 12 and 13 qualify.
						case _AWARDDATA_.AwardFinType.FIN_SIGN:
							DB_AWARD_RECORD SignRec1 = new DB_AWARD_RECORD();
							bool NotSign = false;
							if(!m_AwardRecords.TryGetValue((byte)_AwardType.AWARD_NORMAL_SIGN, out SignRec1))
							{
								NotSign = true;
							}
							else if(new System.DateTime(SignRec1.UpdateTime).Date != System.DateTime.Today)
							{
								NotSign = true;
							}
							if(NotSign && GData.ServerTime.Hour >= Award.Finterm && GData.ServerTime.Hour < Award.Finval)
							{
								return true;
							}
							return false;



						case _AWARDDATA_.AwardFinType.FIN_DONATE_COUNT:
							nCount = GetAwardCount((byte)_AwardType.AWARD_RAPE_DAY);
							return nCount >= Award.Finval;



						case _AWARDDATA_.AwardFinType.FIN_CUT_FLAG:
							nCount = GetAwardCount((byte)_AwardType.AWARD_BUILD_DONE);
							return nCount >= Award.Finval;



						// Met when an unsign record exists and its local date is no more than 30
						// days before today.
						case _AWARDDATA_.AwardFinType.FIN_CONTINUE_UNSIGN:
							DB_AWARD_RECORD SignRec2 = new DB_AWARD_RECORD();
							if(m_AwardRecords.TryGetValue((byte)_AwardType.AWARD_NORMAL_UNSIGN, out SignRec2))
							{
								return (DateTime.Now.Date - new DateTime(SignRec2.UpdateTime).Date).TotalDays <= 30d;
							}
							else
								return false;

                    default:
                        return false;
                }
            }
            /// <summary>
            /// Returns the hero count minus the server limit: positive means over the limit, 0
            /// means exactly full, negative means free slots (48 heroes with limit 50 gives -2).
            /// </summary>
            public int IsHeroFull()
            {
                return m_Heros.Count - m_nHeroLimit;
            }

            /// <summary>
            /// Same sign convention as IsHeroFull, applied to items.
            /// </summary>
            public int IsItemFull()
            {
                return m_Items.Count - m_nItemLimit;
            }
			/// <summary>
			/// Pending friend checks, highest UniqID first.
			/// </summary>
			public List<M2C_DB_CHECKFRIEND_DATA> GetCheckFriendList()
			{
				List<M2C_DB_CHECKFRIEND_DATA> FriendList = new List<M2C_DB_CHECKFRIEND_DATA>(m_CheckFriendList.Values);
				FriendList.Sort(
				delegate (M2C_DB_CHECKFRIEND_DATA x, M2C_DB_CHECKFRIEND_DATA y)
				{
					return	y.UniqID.CompareTo(x.UniqID);
				}
				);
				
				return	FriendList;
			}
			/// <summary>
			/// Uses the saved friend order, defaulting to GET.
			/// </summary>
			public List<M2C_DB_FRIEND_DATA> GetFriendList()
			{
				return	GetFriendList((OrderType)PlayerPrefs.GetInt("FriendOrder",(int)OrderType.GET));
			}
			/// <summary>
			/// Sorts a copy of the friends only, without strangers and without the cooldown filter
			/// in GetMate, using the same saved per-field directions.
			/// </summary>
			public List<M2C_DB_FRIEND_DATA> GetFriendList(OrderType order)
			{
				List<M2C_DB_FRIEND_DATA> FriendList = new List<M2C_DB_FRIEND_DATA>(m_Friends.Values);

                int AscOrDesc = 0;

				switch (order)
                {
                    case OrderType.GET:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderGet", 0);

                        if(AscOrDesc == 0)
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return y.lLoginTime.CompareTo(x.lLoginTime); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.lLoginTime.CompareTo(y.lLoginTime); });
                        break;

                    case OrderType.RANK:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderRank", 0);
                        if(AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.HeroData.Rank.CompareTo(x.Leader.HeroData.Rank); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.HeroData.Rank.CompareTo(y.Leader.HeroData.Rank); });
                        break;

                    case OrderType.ELEMENT:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderElement", 0);
                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return x.Leader.HeroData.Element.CompareTo(y.Leader.HeroData.Element); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return y.Leader.HeroData.Element.CompareTo(x.Leader.HeroData.Element); });
                        break;

                    case OrderType.LV:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderLV", 0);
                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.level.CompareTo(x.Leader.level); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.level.CompareTo(y.Leader.level); });
                        break;

                    case OrderType.HP:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderHP", 0);
                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.Attr.nMaxHP.CompareTo(x.Leader.Attr.nMaxHP); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.Attr.nMaxHP.CompareTo(y.Leader.Attr.nMaxHP); });
                        break;

                    case OrderType.ATK:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderATK", 0);
                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.Attr.nATK.CompareTo(x.Leader.Attr.nATK); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.Attr.nATK.CompareTo(y.Leader.Attr.nATK); });
                        break;

                    case OrderType.RESUME:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderResume", 0);
                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.Attr.nResume.CompareTo(x.Leader.Attr.nResume); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.Attr.nResume.CompareTo(y.Leader.Attr.nResume); });
                        break;

                    case OrderType.DEF:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderDef", 0);
                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.Attr.nDEF.CompareTo(x.Leader.Attr.nDEF); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.Attr.nDEF.CompareTo(y.Leader.Attr.nDEF); });
                        break;

                    case OrderType.COST:
                        AscOrDesc = PlayerPrefs.GetInt("FriendOrderCost", 0);
                        if (AscOrDesc == 0)
                        FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                            => { return y.Leader.HeroData.uCost.CompareTo(x.Leader.HeroData.uCost); });
                        else
                            FriendList.Sort((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA x, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA y)
                                => { return x.Leader.HeroData.uCost.CompareTo(y.Leader.HeroData.uCost); });
                        break;

                    default:
                        break;
                }
				
				return	FriendList;
			}
			/// <summary>
			/// Uses the saved hero order, defaulting to GET.
			/// </summary>
			public List<DB_HERO_DATA> GetHeroList()
			{
                return GetHeroList((OrderType)PlayerPrefs.GetInt("HeroOrder", (int)OrderType.GET));
			}
            /// <summary>
            /// Sorts a copy of the owned heroes. The saved direction becomes a multiplier, 0 giving
            /// 1 and anything else -1, and it applies only to the primary key; the tie-breaks stay
            /// fixed.
            /// </summary>
            public List<DB_HERO_DATA> GetHeroList(OrderType order)
            {
                List<DB_HERO_DATA> List = new List<DB_HERO_DATA>(m_Heros.Values);

                int AscOrDesc = 0;

                switch (order)
                {
                    case OrderType.GET:
                        // With multiplier 1, GET sorts by ascending uniqID.
                        AscOrDesc = PlayerPrefs.GetInt("HeroOrderGet", 0) == 0 ? 1 : -1;
                        List.Sort(
                        delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                        {
							return x.uniqID.CompareTo(y.uniqID) * AscOrDesc;
                        }
                        );
                        break;

                    case OrderType.RANK:
                        AscOrDesc = PlayerPrefs.GetInt("HeroOrderRank", 0) == 0 ? 1 : -1;
                        List.Sort(
                        delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                        {
                            // With multiplier 1 the primary key sorts descending, for example rank
                            // 5 before rank 3.
                            if (y.HeroData.Rank != x.HeroData.Rank)
                                return y.HeroData.Rank.CompareTo(x.HeroData.Rank) * AscOrDesc;

                            // Ties fall back to ascending heroID and then descending level,
                            // whatever the saved direction.
                            if (x.heroID != y.heroID)
                                return x.heroID.CompareTo(y.heroID);

                            return y.level.CompareTo(x.level);
						}
                        );
                        break;

                    case OrderType.ELEMENT:
                        AscOrDesc = PlayerPrefs.GetInt("HeroOrderElement", 0) == 0 ? 1 : -1;
                        List.Sort(
                            delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                            {
                                if (y.HeroData.Element != x.HeroData.Element)
                                    return x.HeroData.Element.CompareTo(y.HeroData.Element) * AscOrDesc;

                                if (x.heroID != y.heroID)
                                    return x.heroID.CompareTo(y.heroID);

                                return y.level.CompareTo(x.level);
                            }
                        );
                        break;

                    case OrderType.LV:
                        AscOrDesc = PlayerPrefs.GetInt("HeroOrderLV", 0) == 0 ? 1 : -1;
                        List.Sort(
                        delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                        {
                            if (y.level != x.level)
                                return y.level.CompareTo(x.level) * AscOrDesc;

                            return x.heroID.CompareTo(y.heroID);
						}
                        );
                        break;

                    case OrderType.HP:
                        AscOrDesc = PlayerPrefs.GetInt("HeroOrderHP", 0) == 0 ? 1 : -1;
                        List.Sort(
                        delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                        {
                            if (y.Attr.nMaxHP != x.Attr.nMaxHP)
                                return y.Attr.nMaxHP.CompareTo(x.Attr.nMaxHP) * AscOrDesc;

                            if (x.heroID != y.heroID)
                                return x.heroID.CompareTo(y.heroID);

                            return y.level.CompareTo(x.level);
                        }
                        );
                        break;

                    case OrderType.ATK:
                        AscOrDesc = PlayerPrefs.GetInt("HeroOrderATK", 0) == 0 ? 1 : -1;
                        List.Sort(
                        delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                        {
                            if (y.Attr.nATK != x.Attr.nATK)
                                return y.Attr.nATK.CompareTo(x.Attr.nATK) * AscOrDesc;

                            if (x.heroID != y.heroID)
                                return x.heroID.CompareTo(y.heroID);

                            return y.level.CompareTo(x.level);
                        }
                        );
                        break;

                    case OrderType.RESUME:
                        AscOrDesc = PlayerPrefs.GetInt("HeroOrderResume", 0) == 0 ? 1 : -1;
                        List.Sort(
                        delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                        {
                            if (y.Attr.nResume != x.Attr.nResume)
                                return y.Attr.nResume.CompareTo(x.Attr.nResume) * AscOrDesc;

                            if (x.heroID != y.heroID)
                                return x.heroID.CompareTo(y.heroID);

                            return y.level.CompareTo(x.level);
                        }
                        );
                        break;

                    case OrderType.DEF:
                        AscOrDesc = PlayerPrefs.GetInt("HeroOrderDef", 0) == 0 ? 1 : -1;
                        List.Sort(
                        delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                        {
                            if (y.Attr.nDEF != x.Attr.nDEF)
                               return y.Attr.nDEF.CompareTo(x.Attr.nDEF) * AscOrDesc;

                            if (x.heroID != y.heroID)
                                return x.heroID.CompareTo(y.heroID);

                            return y.level.CompareTo(x.level);
                        }
                        );
                        break;

                    case OrderType.COST:
                        AscOrDesc = PlayerPrefs.GetInt("HeroOrderCost", 0) == 0 ? 1 : -1;
                        List.Sort(
                        delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                        {
                            if (y.HeroData.uCost != x.HeroData.uCost)
                                return y.HeroData.uCost.CompareTo(x.HeroData.uCost) * AscOrDesc;

                            if (x.heroID != y.heroID)
                                return x.heroID.CompareTo(y.heroID);

                            return y.level.CompareTo(x.level);
                        }
                        );
                        break;

                    default:
                        break;
                }
                return List;
            }
            /// <summary>
            /// Returns 140 plus the saved hero order, so order 3 gives 143.
            /// </summary>
            public uint GetHeroOrderType()
            {
                return 140 + (uint)PlayerPrefs.GetInt("HeroOrder", (int)OrderType.GET);
            }
            /// <summary>
            /// Returns 165 plus the saved friend order, so order 3 gives 168.
            /// </summary>
            public uint GetFriendOrderType()
            {
                return 165 + (uint)PlayerPrefs.GetInt("FriendOrder", (int)OrderType.GET);
            }
            public DB_HERO_DATA GetExploreHero(uint ExploreID)
            {
                return new DB_HERO_DATA();
            }
            public int GetExploreEnd()
            {
                return 0;
            }
            /// <summary>
            /// This reads with no default, so a missing key returns 0, which matches no case and
            /// leaves the items unsorted.
            /// </summary>
            public List<DB_ITEM_DATA> GetItemList()
            {
                int order = PlayerPrefs.GetInt("ItemOrder");

                return GetItemList(order);
            }
            /// <summary>
            /// Takes the raw ints 1..8, the same numbering as OrderType without COST. Unlike the
            /// hero sort, a multiplier of 1 makes every item key ascending.
            /// </summary>
            public List<DB_ITEM_DATA> GetItemList(int order)
            {
                string key = "ItemOrder";
                int AscOrDesc = 0;
                List<DB_ITEM_DATA> List = new List<DB_ITEM_DATA>(m_Items.Values);

                switch (order)
                {
                    // 1 sorts by UniqID alone, with no tie-break.
                    case 1: // Get
                        AscOrDesc = PlayerPrefs.GetInt(key + "Get", 0);
                        AscOrDesc = (AscOrDesc == 0) ? 1 : -1;
                        List.Sort(
                        delegate(DB_ITEM_DATA x, DB_ITEM_DATA y)
                        {
                            return x.UniqID.CompareTo(y.UniqID) * AscOrDesc;
                        }
                        );
                        break;

                    case 2: // Rank
                        AscOrDesc = PlayerPrefs.GetInt(key + "Rank", 0);
                        AscOrDesc = (AscOrDesc == 0) ? 1 : -1;
                        List.Sort(delegate(DB_ITEM_DATA x, DB_ITEM_DATA y)
                        {
                            // Ties fall back to ascending ItemID and then descending Level,
                            // whatever the saved direction.
                            if (x.ItemData.Rank != y.ItemData.Rank)
                                return x.ItemData.Rank.CompareTo(y.ItemData.Rank) * AscOrDesc;

                            if (x.ItemID != y.ItemID)
                                return x.ItemID.CompareTo(y.ItemID);

                            return y.Level.CompareTo(x.Level);
                        }
                        );
                        break;

                    case 3:		// Element
                        AscOrDesc = PlayerPrefs.GetInt(key + "Element", 0);
                        AscOrDesc = (AscOrDesc == 0) ? 1 : -1;
                        List.Sort(delegate(DB_ITEM_DATA x, DB_ITEM_DATA y)
                        {
                            if (x.ItemData.Element != y.ItemData.Element)
                                return x.ItemData.Element.CompareTo(y.ItemData.Element) * AscOrDesc;

                            if (x.ItemID != y.ItemID)
                                return x.ItemID.CompareTo(y.ItemID);

                            return y.Level.CompareTo(x.Level);
                        }
                        );
                        break;

                    case 4: // Level
                        AscOrDesc = PlayerPrefs.GetInt(key + "Level", 0);
                        AscOrDesc = (AscOrDesc == 0) ? 1 : -1;
                        List.Sort(delegate(DB_ITEM_DATA x, DB_ITEM_DATA y)
                        {
                            if (x.Level != y.Level)
                                return x.Level.CompareTo(y.Level) * AscOrDesc;

                            return x.ItemID.CompareTo(y.ItemID);
                        }
                        );
                        break;

                    case 5: // HP
                        AscOrDesc = PlayerPrefs.GetInt(key + "HP", 0);
                        AscOrDesc = (AscOrDesc == 0) ? 1 : -1;
                        List.Sort(delegate(DB_ITEM_DATA x, DB_ITEM_DATA y)
                        {
                            if (x.Attr.nMaxHP != y.Attr.nMaxHP)
                                return x.Attr.nMaxHP.CompareTo(y.Attr.nMaxHP) * AscOrDesc;

                            if (x.ItemID != y.ItemID)
                                return x.ItemID.CompareTo(y.ItemID);

                            return y.Level.CompareTo(x.Level);
                        }
                        );
                        break;

                    case 6: // ATK
                        AscOrDesc = PlayerPrefs.GetInt(key + "ATK", 0);
                        AscOrDesc = (AscOrDesc == 0) ? 1 : -1;
                        List.Sort(delegate(DB_ITEM_DATA x, DB_ITEM_DATA y)
                        {
                            if (x.Attr.nATK != y.Attr.nATK)
                                return x.Attr.nATK.CompareTo(y.Attr.nATK) * AscOrDesc;

                            if (x.ItemID != y.ItemID)
                                return x.ItemID.CompareTo(y.ItemID);

                            return y.Level.CompareTo(x.Level);
                        }
                        );
                        break;

                    case 7:	// Resume
                        AscOrDesc = PlayerPrefs.GetInt(key + "Resume", 0);
                        AscOrDesc = (AscOrDesc == 0) ? 1 : -1;
                        List.Sort(delegate(DB_ITEM_DATA x, DB_ITEM_DATA y)
                        {
                            if (x.Attr.nResume != y.Attr.nResume)
                                return x.Attr.nResume.CompareTo(y.Attr.nResume) * AscOrDesc;

                            if (x.ItemID != y.ItemID)
                                return x.ItemID.CompareTo(y.ItemID);

                            return y.Level.CompareTo(x.Level);
                        }
                        );
                        break;

                    case 8: // DEF
                        AscOrDesc = PlayerPrefs.GetInt(key + "DEF", 0);
                        AscOrDesc = (AscOrDesc == 0) ? 1 : -1;
                        List.Sort(delegate(DB_ITEM_DATA x, DB_ITEM_DATA y)
                        {
                            if (x.Attr.nDEF != y.Attr.nDEF)
                                return x.Attr.nDEF.CompareTo(y.Attr.nDEF) * AscOrDesc;

                            if (x.ItemID != y.ItemID)
                                return x.ItemID.CompareTo(y.ItemID);

                            return y.Level.CompareTo(x.Level);
                        }
                        );
                        break;

                    default:
                        break;
                }

                return List;
            }
            /// <summary>
            /// Returns 140 plus the saved item order, except that order 2 gives 452 instead of 142.
            /// </summary>
            public uint GetItemOrderType()
            {
                uint ItemOrder = 140 + (uint)PlayerPrefs.GetInt("ItemOrder", (int)OrderType.GET);
                if (ItemOrder == 140 + 2)
                {
                    ItemOrder = 452;
                }
                return ItemOrder;
            }
            public bool IsLastPoint(uint VestigesID, uint PointID)
            {
                return false;
            }
            /// <summary>
            /// Builds the text for the first active _ADDUP activity, or returns an empty string
            /// when none is active.
            /// </summary>
            public string GetCombineActivity()
            {
                DB_ACTIVITY_DATA CombineActivity = m_Activities.Find(x => x.type == (byte)_ActivityType._ADDUP && x.IsActive(GData.ServerTime) );
                if (CombineActivity != null)
                {
                    string Str = string.Empty;
                    // Each parameter above 100 adds one formatted phrase with its value divided by
                    // 100, so 150 is shown as 1.5. The phrases are separated by single spaces.
                    if (CombineActivity.param0 > 100)
                    {
                        Str += string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)_MsgType.TEXT_ID_COMBINE_ACTIVITY_TEXT0).pString, CombineActivity.param0 / 100.0f);
                    }
                    if (CombineActivity.param1 > 100)
                    {
                        Str += (Str != string.Empty) ? " " + string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)_MsgType.TEXT_ID_COMBINE_ACTIVITY_TEXT1).pString, CombineActivity.param1 / 100.0f)
                            : string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)_MsgType.TEXT_ID_COMBINE_ACTIVITY_TEXT1).pString, CombineActivity.param1 / 100.0f);
                    }
                    if (CombineActivity.param2 > 100)
                    {
                        Str += (Str != string.Empty) ? " " + string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)_MsgType.TEXT_ID_COMBINE_ACTIVITY_TEXT2).pString, CombineActivity.param2 / 100.0f)
                            : string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)_MsgType.TEXT_ID_COMBINE_ACTIVITY_TEXT2).pString, CombineActivity.param2 / 100.0f);
                    }
                    return Str;
                }
                else
                {
                    return string.Empty;
                }
            }
			/// <summary>
			/// First world-boss activity that is active at the server time, or null.
			/// </summary>
			public DB_ACTIVITY_DATA GetWorldBoss()
			{
				foreach(DB_ACTIVITY_DATA Data in m_Activities)
				{
                    if (Data.type == (byte)_ActivityType._WORLDBOSS && Data.IsActive(GData.ServerTime))
					{
						return Data;
					}
				}
				return null;
			}
			/// <summary>
			/// Replaces the rank list with the given entries in their original order.
			/// </summary>
			public void SetWorldBossRank(DB_WORLDBOSS_DATA[] WorldBossRanks)
			{
				m_WorldBossRanks.Clear();
				foreach(DB_WORLDBOSS_DATA Data in WorldBossRanks)
				{
					m_WorldBossRanks.Add(Data);
				}
			}
			/// <summary>
			/// Returns government entries that are banners and pass IsInTime at the current
			/// server ticks.
			/// </summary>
			public List<M2C_DB_GOVERNMENT_DATA> LoadBanners()
			{
				return m_GovernmentList.Values.ToList().FindAll(x=> x.IsBanner() && x.IsInTime(GData.ServerTime.Ticks));
			}
			/// <summary>
			/// Counts characters up to code 127 as width 1 and every other UTF-16 char as width 2,
			/// so "abé" measures 4.
			/// </summary>
			public int GetTextLength(string Text)
			{
				char[] Chars = Text.ToCharArray();
				int length = 0;
				foreach(char ch in Chars)
				{
					if(ch <= 127)
					{
						++length;
					}
					else
					{
						length += 2;
					}
				}
				return length;
			}
			/// <summary>
			/// Returns only the month-card activities, in load order.
			/// </summary>
			public DB_ACTIVITY_DATA[] GetActivities()
			{
				List<DB_ACTIVITY_DATA> list = new List<DB_ACTIVITY_DATA>();
				foreach(var item in m_Activities)
				{
                    if (item.type == (byte)_ActivityType._MONTHCARD)
						list.Add(item);
				}
				return list.ToArray();
			}
			/// <summary>
			/// Inserts a comma before every group of three characters counted from the right. Order
			/// starts at the position that puts the first comma after the leading group: for
			/// "1234567", 7 % 3 = 1 gives Order 3, and commas land before i = 1 and i = 4, giving
			/// "1,234,567". For "123456", Order starts at 1 and the result is "123,456".
			/// </summary>
			public string AddStringPoint(string str)
			{
				string NewStr = string.Empty;
				int count = 3;
				string Symbol = ",";
				// The outer % count makes a length that is a multiple of three start at 1 rather
				// than 4.
				int Order = 1 + (count - str.Length % count) % count;
				for(int i=0; i < str.Length; i ++)
				{
					if((Order - 1) % count == 0 && i != 0)
					{
						NewStr += Symbol;
					}
					NewStr += str[i];
					++Order;
				}
				return NewStr;
			}
			/// <summary>
			/// Checks the open points of the same group and chapter. It returns true when any
			/// recorded point still has count 0, or when some open point has no record yet, and
			/// false when all are recorded and cleared.
			/// </summary>
			public bool IsNewChapter(_POINTDATA_ PointData)
			{
                if (PointData == null || !PointData.Valid)
                    return false;

				List<_POINTDATA_> AllPoints = _POINTDATA_.GetMapData(PointData.Group);
				if(AllPoints.Count > 0)
				{
					// PointIsOpen is applied here, so points that are still locked do not count
					// toward the chapter's total.
					List<_POINTDATA_> AllPointList = AllPoints.FindAll(x => x.ChapterName == PointData.ChapterName && PointIsOpen(x));
					if(AllPointList.Count > 0)
					{
						int OpenCount = 0;
						int FightCount = 0;
						foreach(_POINTDATA_ Point in AllPointList)
						{
							if(m_PointRecords.ContainsKey(Point.id))
							{
								++OpenCount;
								if(m_PointRecords[Point.id].count > 0)
								{
									++FightCount;
								}
							}
						}
						
                        // OpenCount counts points with a record and FightCount those whose record
                        // count is above zero; a difference means some recorded point was never
                        // cleared.
                        if (OpenCount != FightCount)
                        {
                            return true;
                        }

                        // With four open points, three recorded and three cleared, the counts
                        // match, but 3 is not 4, so the result is true.
                        return !(OpenCount == AllPointList.Count);
					}
					return false;
				}
				return false;
			}

            /// <summary>
            /// True while the tutorial flag bit is not set in m_uFlag.
            /// </summary>
            public bool IsTuturial()
            {
                return (m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) == 0;
            }

			/// <summary>
			/// True when the saved sign marker differs from today's server-date marker, the global
			/// login-sign switch is on, the tutorial is done and no tutorial window exists.
			/// </summary>
			public bool CheckSign()
			{
                // The saved value is stored per player, under a key suffixed with m_pInviteId.
                string str = PlayerPrefs.GetString("LOGINSIGN" + GData.PlayerParams.m_pInviteId, "19700101");

                // The value compared is the server date as yyyyMMdd followed by the invite id.
                string nErrStr = GData.ServerTime.ToString("yyyyMMdd") + GData.PlayerParams.m_pInviteId;

                return str != nErrStr && GData.g_bLoginSign && !IsTuturial() && TutorialWnd.g_Instance == null;
                
			}

            /// <summary>
            /// Coroutine that clears the main screen lock once loading is over; this class is not a
            /// MonoBehaviour, so a caller has to start it with StartCoroutine.
            /// </summary>
            public IEnumerator ReleaseLock()
            {
                // Waits for the end of the current frame first, then re-checks every frame until
                // no NowLoading instance exists.
                yield return new WaitForEndOfFrame();
                while (NowLoading.g_Instance != null)
                {
                    yield return null;
                }
                MainScreenControll.g_Lock = false;
            }

            /// <summary>
            /// Lays out one to six buttons: up to three in a single row at y -295, and four to six
            /// in two rows at y -215 and -395. Any other count leaves the positions unchanged.
            /// </summary>
            public void ResetButtonPosition(List<GameObject> list)
            {
                switch (list.Count)
                {
                    case 1:
                        list[0].transform.localPosition = new Vector3(0, -295, 0);
                        break;
                    case 2:
                        list[0].transform.localPosition = new Vector3(-105, -295, 0);
                        list[1].transform.localPosition = new Vector3(105, -295, 0);
                        break;
                    case 3:
                        list[0].transform.localPosition = new Vector3(-195, -295, 0);
                        list[1].transform.localPosition = new Vector3(0, -295, 0);
                        list[2].transform.localPosition = new Vector3(195, -295, 0);
                        break;
                    case 4:
                        list[0].transform.localPosition = new Vector3(-105, -215, 0);
                        list[1].transform.localPosition = new Vector3(105, -215, 0);
                        list[2].transform.localPosition = new Vector3(-105, -395, 0);
                        list[3].transform.localPosition = new Vector3(105, -395, 0);
                        break;
                    case 5:
                        list[0].transform.localPosition = new Vector3(-195, -215, 0);
                        list[1].transform.localPosition = new Vector3(0, -215, 0);
                        list[2].transform.localPosition = new Vector3(195, -215, 0);
                        list[3].transform.localPosition = new Vector3(-105, -395, 0);
                        list[4].transform.localPosition = new Vector3(105, -395, 0);
                        break;
                    case 6:
                        list[0].transform.localPosition = new Vector3(-195, -215, 0);
                        list[1].transform.localPosition = new Vector3(0, -215, 0);
                        list[2].transform.localPosition = new Vector3(195, -215, 0);
                        list[3].transform.localPosition = new Vector3(-195, -395, 0);
                        list[4].transform.localPosition = new Vector3(0, -395, 0);
                        list[5].transform.localPosition = new Vector3(195, -395, 0);
                        break;
                }
            }

            /// <summary>
            /// The numeric values are the ints stored in the order PlayerPrefs keys and added to
            /// the bases in the order-type getters, so changing them alters how saved preferences
            /// are read.
            /// </summary>
            public enum OrderType
            {
                GET = 1,
                RANK = 2,
                ELEMENT = 3,
                LV = 4,
                HP = 5,
                ATK = 6,
                RESUME = 7,
                DEF = 8,
                COST = 9,
            }
		}
	}
}
