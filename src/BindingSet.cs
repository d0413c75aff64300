/*
 * Displays one binding entry. SetData collects the nonzero hero ids of a _BINDINGDATA_ row, fills
 * up to four HeroSet slots, and sets the title and description from the _PECULIARITYDATA_ record
 * with the same id. CheckData then compares those ids with a set of heroes, toggling a mark per
 * hero and reporting whether all of them are present.
 */
using UnityEngine;
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using System.Collections.Generic;

public class BindingSet : MonoBehaviour
{
    public _BINDINGDATA_ m_Data;

    public UILabel m_Title;
    public UILabel m_Description;
    public UISprite m_Mark;

    public UISprite[] m_HeroMark = new UISprite[4];
    List<uint> m_HeroIDs = new List<uint>();
    public HeroSet[] m_Heros = new HeroSet[4];

    public Vector3 m_LocalCenter;
    public Vector3 Center
    {
        set
        {
            m_LocalCenter = value;
        }
        get
        {
            return m_LocalCenter;
        }
    }

    public void SetData(_BINDINGDATA_ data)
    {
        m_Data = data;
        if (m_Data == null)
        {
            return;
        }

        // Zero ids are skipped, so later ids move up: uHero1 = 5, uHero2 = 0, uHero3 = 7 gives
        // m_HeroIDs [5, 7] and fills only slots 0 and 1.
        if (m_Data.uHero1 != 0)
        {
            m_HeroIDs.Add(m_Data.uHero1);
        }

        if (m_Data.uHero2 != 0)
        {
            m_HeroIDs.Add(m_Data.uHero2);
        }

        if (m_Data.uHero3 != 0)
        {
            m_HeroIDs.Add(m_Data.uHero3);
        }

        if (m_Data.uHero4 != 0)
        {
            m_HeroIDs.Add(m_Data.uHero4);
        }

        for (int index = 0; index < m_Heros.Length; index++)
        {
            if (m_Heros[index] == null)
            {
                continue;
            }

            // Each slot is hidden first and shown again only when a hero was built for it, so
            // unused slots stay hidden.
            m_Heros[index].gameObject.SetActive(false);

            if ((index < m_HeroIDs.Count))
            {
                DB_HERO_DATA hero = DB_HERO_DATA.CreateHero(m_HeroIDs[index], string.Empty);
                if (hero != null)
                {
                    m_Heros[index].SetData(hero);
                    m_Heros[index].gameObject.SetActive(true);
                }
            }
        }

        _PECULIARITYDATA_ data2 = _GAMEDATA_<uint, _PECULIARITYDATA_>.GetData(data.id);
        if (data2 != null)
        {
            if (m_Title)
            {
                m_Title.text = data2.pName;
            }

            if (m_Description)
            {
                m_Description.text = data2.pCommon;
            }
        }
    }

    public bool CheckData(DB_HERO_DATA[] heros)
    {
        // Starts true, so a binding with no hero ids reports all heroes present.
        bool IsAllHere = true;

        // With ids [5, 7] and heroes whose heroID is 5 and 9, slot 0 hides its mark, slot 1 shows
        // it, and the result is false.
        for (int hi = 0; hi < m_HeroMark.Length; hi++)
        {
            bool IsHere = false;

            if (hi < m_HeroIDs.Count)
            {
                for (int i = 0; i < heros.Length; i++)
                {
                    // A zero id on either side never counts as a match.
                    if (m_HeroIDs[hi] != 0 && heros[i].heroID != 0)
                    {
                        IsHere |= m_HeroIDs[hi] == heros[i].heroID;
                    }
                }

                IsAllHere &= IsHere;
            }

            // Slots beyond the id count keep IsHere false, so their marks are shown as well.
            if (m_HeroMark[hi])
            {
                m_HeroMark[hi].gameObject.SetActive(!IsHere);
            }
        }

        return IsAllHere;
    }
}
