// Stands in for the game server: the player's heroes (sell, power-up by feeding), summons, the hero
// book and night talk, answered from the player's record with the game's own rules (DB_HERO_DATA,
// _EXPDATA_, _PRICEDATA_, _DRAWCARDDATA_, _NIGHTDATA_, PlayerParams).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        partial class PlayerRecord
        {
            public short[] NightFeeling = new short[7];
            // The book holds every hero the player has met: the first three, then each one summoned.
            public List<DB_HEROBOOK_DATA> HeroBook = new List<DB_HEROBOOK_DATA> { new DB_HEROBOOK_DATA { hero = 1 }, new DB_HEROBOOK_DATA { hero = 2 }, new DB_HEROBOOK_DATA { hero = 3 } };
            // The first stage's record: the account arrives having cleared it, so its story can be replayed.
            public DB_POINT_RECORD[] SeedPoints = { new DB_POINT_RECORD { point = 1, count = 1 } };
        }

        readonly Random draws = new Random();

        partial void RegisterHeroes()
        {
            On<C2M_SellHeros>(ProtocolID.C2M_SellHeros, (client, req) =>
            {
                var sold = player.Heroes.Where(h => req.heros.Contains(h.uniqID)).ToList();
                player.Money += sold.Sum(h => h.GetSellPrice());
                player.Heroes.RemoveAll(sold.Contains);
                client.SendProtocol(new M2C_SellHeros { Money = player.Money, heros = sold.Select(h => h.uniqID).ToArray(), items = HeroEquips(sold) });
            });

            // Feeding: the foods' exp (more for the eater's element), copies of the eater break its
            // level limit up to price 101's count, at the eater's price per food.
            On<C2M_CombineHero>(ProtocolID.C2M_CombineHero, (client, req) =>
            {
                DB_HERO_DATA eater = player.Heroes.First(h => h.uniqID == req.Eater);
                var foods = player.Heroes.Where(h => req.Foods.Contains(h.uniqID) && h != eater).ToList();
                long cost = eater.GetNeedMoney(foods.Count);
                if (cost > player.Money) { client.SendProtocol(new M2C_Note { uNoteID = 164, Params = new string[0] }); return; }
                player.Money -= cost;
                int maxExceed = _GAMEDATA_<uint, _PRICEDATA_>.GetData(101).nParam[0];
                eater.exceed = (byte)Math.Min(maxExceed, eater.exceed + foods.Count(f => f.heroID == eater.heroID));
                eater.exp += foods.Sum(f => f.GetCombineExp(eater.HeroData.Element));
                eater.level = Math.Min(Math.Max(eater.level, _EXPDATA_.g_HeroExp.FindLevel(eater.exp, eater.HeroData.Rank)), eater.GetLevelLimit());
                player.Heroes.RemoveAll(foods.Contains);
                client.SendProtocol(new M2C_CombineHero { Eater = eater, Money = player.Money, Foods = foods.Select(f => f.uniqID).ToArray(), items = HeroEquips(foods) });
            });

            // A summon: type 2 pays bounty (price 1), type 4 crystals (price 2); each hero is drawn by
            // the weights of its drawcard column.
            On<C2M_DrawCard>(ProtocolID.C2M_DrawCard, (client, req) =>
            {
                var p = player;
                bool free = req.DrawType == 2;
                int times = Math.Max(1, (int)req.Times);
                var wallet = new TELRELIN.Data.PlayerParams();
                wallet.SetPoints(p.Points);
                wallet.SetFreePoints(p.FreePoints);
                long cost = times * (free ? _GAMEDATA_<uint, _PRICEDATA_>.GetData(1).Reputation : _GAMEDATA_<uint, _PRICEDATA_>.GetData(2).Point);
                if (free ? cost > p.Reputation : !wallet.PointIsEnough(cost))
                {
                    client.SendProtocol(new M2C_Note { uNoteID = free ? 527u : 510u, Params = new string[0] });
                    return;
                }
                if (free) p.Reputation -= cost;
                else { wallet.DecPoints(cost); p.Points = wallet.GetPoint(); p.FreePoints = wallet.GetFreePoint(); }
                _DRAWCARDDATA_ column = free ? (times > 1 ? _DRAWCARDDATA_.g_FreeTenDraw : _DRAWCARDDATA_.g_FreeOneDraw)
                    : (times > 1 ? _DRAWCARDDATA_.g_PointTenDraw : _DRAWCARDDATA_.g_PointOneDraw);
                var drawn = Enumerable.Range(0, times).Select(i => NewHero((uint)_DRAWCARDDATA_.g_Hero.nProbs[PickWeighted(column.nProbs)]).uniqID).ToArray();
                var met = drawn.Select(uid => p.Heroes.First(h => h.uniqID == uid).heroID).Distinct().Where(id => p.HeroBook.All(b => b.hero != id))
                    .Select(id => new DB_HEROBOOK_DATA { hero = id }).ToArray();
                p.HeroBook.AddRange(met);
                client.SendProtocol(new M2C_Heros { heros = p.Heroes.ToArray() });
                client.SendProtocol(new M2C_UpdateAdventurerBook { dbBookData = met });
                client.SendProtocol(new M2C_DrawCard { DrawType = req.DrawType, Resource = ShopResources(), Point = ShopPoints(), heros = drawn });
            });

            // A finished night talk: its group's feeling grows by the rows' feeling, for the night AP (price 102)
            // when the energy covers it (else the game's note 1018).
            On<C2M_Night>(ProtocolID.C2M_Night, (client, req) =>
            {
                List<_NIGHTDATA_> rows = _NIGHTDATA_.Range(req.night);
                if ((long)player.Energy / 600 < _PRICEDATA_.GetNightAP()) { client.SendProtocol(new M2C_Note { uNoteID = 1018, Params = new string[0] }); return; }
                player.Energy -= _PRICEDATA_.GetNightAP() * 600f;
                player.NightFeeling[rows[0].uGroup - 1] += (short)rows.Sum(r => r.nFeelingAdd);
                client.SendProtocol(new M2C_Night { feeling = player.NightFeeling, resources = ShopResources() });
            });
        }

        int PickWeighted(int[] weights)
        {
            int roll = draws.Next(weights.Sum());
            int i = 0;
            while (roll >= weights[i]) roll -= weights[i++];
            return i;
        }

        static long[] HeroEquips(System.Collections.Generic.IEnumerable<DB_HERO_DATA> heroes)
        {
            return heroes.SelectMany(h => new[] { h.equip1, h.equip2 }).Where(e => e != 0).ToArray();
        }
    }
}
