/*
 * Turns the draw-probability table into eight fixed records, one per column prob0 to prob7, and
 * exposes them through static shortcuts. Each Load replaces the whole set: it counts qualifying
 * rows, builds records with ids 0 to 7 sized to that count, then fills them column by column.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    public class _DRAWCARDDATA_ : _GAMEDATA_<_DRAWCARDDATA_>
    {
        public const int FREE_DRAW = 1;
        public const int POINT_DRAW = 2;
        public const int SPECIAL_DRAW = 3;
        public const byte RARE_RANK = 4;

        public int[] nProbs;
        public static _DRAWCARDDATA_ g_Hero;
        public static _DRAWCARDDATA_ g_Rank;
        public static _DRAWCARDDATA_ g_PointOneDraw;
        public static _DRAWCARDDATA_ g_PointTenDraw;
        public static _DRAWCARDDATA_ g_FreeOneDraw;
        public static _DRAWCARDDATA_ g_FreeTenDraw;
        public static _DRAWCARDDATA_ g_SpecialOneDraw;
        public static _DRAWCARDDATA_ g_SpecialTenDraw;
        public static void Load(List<Hashtable> Data_list)
        {
            if (Data_list == null)
                return;

            // Old records are flagged invalid before being dropped, so references still held
            // elsewhere carry m_Valid false.
            if (m_datas != null)
            {
                foreach (_DRAWCARDDATA_ data in m_datas.Values)
                    data.m_Valid = false;
                m_datas.Clear();
            }

            m_datas = new SortedList<uint, _DRAWCARDDATA_>();

            int nGradeCount = 0;
            foreach (Hashtable table in Data_list)
            {
                if (table.Contains("prob0"))
                    nGradeCount++;
            }
            // Values[k] below is the record with id k, since keys 0 to 7 sort in that order.
            for (uint k = 0; k < 8; k++)
            {
                _DRAWCARDDATA_ data = new _DRAWCARDDATA_();
                data.id = k;
                data.nProbs = new int[nGradeCount];
                m_datas.Add(k, data);
            }
            int index = 0;
            foreach (Hashtable table in Data_list)
            {
                // Set first so that the getters below read this row.
                m_Table = table;

                // A row that has prob0 with a value of zero is counted above but skipped here, so
                // the last slots of each nProbs stay 0.
                if (GetUInt("prob0") == 0)
                    continue;

                for (int k = 0; k < 8; k++)
                {
                    // Rows are transposed: for the third kept row, record 5 gets nProbs[2] =
                    // prob5.
                    m_datas.Values[k].nProbs[index] = GetInt("prob" + k.ToString());
                }
                index++;
            }
            g_Hero = m_datas.Values[0];
            g_Rank = m_datas.Values[1];
            g_PointOneDraw = m_datas.Values[4];
            g_PointTenDraw = m_datas.Values[4];
            g_FreeOneDraw = m_datas.Values[2];
            g_FreeTenDraw = m_datas.Values[3];
            g_SpecialOneDraw = m_datas.Values[6];
            g_SpecialTenDraw = m_datas.Values[7];
        }
    }
}
