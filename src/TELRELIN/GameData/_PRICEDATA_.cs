/*
 * Reads price rows, each holding point, money and reputation amounts plus two parameters. Static
 * getters each read one fixed row id and return one of its fields.
 */
using UnityEngine;
using System;

using TELRELIN.GameData;

namespace TELRELIN.GameData
{
	public class _PRICEDATA_ : _GAMEDATA_<_PRICEDATA_>
    {

        public int Point = GetInt("point");
        public int Money = GetInt("money");
        public int Reputation = GetInt("reputation");
        public int[] nParam = GetintToArray("param", 2);

        public int GetCostAP()
        {
            return nParam[0];
        }
        public int GetFeelingIncrease()
        {
            return nParam[1];
        }


        public const uint ExploreStart = 101;
        public const uint ExploreTimeStart = 201;

        public static int GetEnergyResume()
        {
            _PRICEDATA_ pData = GetData(6);
            return pData.Point;
        }
        public static int GetFenceExpand()
        {
            return GetData(7).Point;
        }
        public static int GetItemExpand()
        {
            return GetData(8).Point;
        }
        public static int GetFriendExpand()
        {
            return GetData(9).Point;
        }
        public static int GetReborn()
        {
            return GetData(10).Point;
        }
        public static int GetNightAP()
        {
            // Unlike the other static getters, this returns a parameter of row 102 rather than its
            // Point.
            return GetData(102).nParam[0];
        }

        public static int GetCreateCharacterMoney()
        {
            return GetData(100).Money;
        }
        public static int GetCreateCharacterPoint()
        {
            return GetData(100).Point;
        }

        public static int GetRefreshEnemyPrice()
        {
            return GetData(601).Point;
        }
        public static int GetRefreshBattlePrice()
        {
            return GetData(602).Point;
        }

        /// <summary>
        /// True only when row 701's Point is exactly 2.
        /// </summary>
        public static bool FirstAddDoubleIsAvailable()
        {
            return GetData(701).Point == 2;
        }
        public static int GetCallBackHeroPrice(long ticks)
        {
            uint id = 510;
            _PRICEDATA_ pData = GetData(id);

            // ticks is measured against local DateTime.Now, so the span is the time left until
            // that moment.
            TimeSpan ts = new DateTime(ticks) - DateTime.Now;
            // Row 510's Point is the minutes per charge step and Money the price per step. With
            // Point 60, Money 10 and 130 minutes left, ceil(2.17) = 3 steps cost 30; a moment
            // already past yields 0.
            int num = (int)Math.Ceiling(ts.TotalMinutes / pData.Point);
            num = num > 0 ? num : 0;
            return num * pData.Money;
        }
        public static int GetVIPPrice()
        {
            return GetData(13).Point;
        }
	}
}
