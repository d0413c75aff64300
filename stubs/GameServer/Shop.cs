// Stands in for the game server: the shop (energy refill, hero box, item bag and friend list expansion,
// VIP, ticket market), store purchases of points, the point bet and the first-run tutorial (its steps,
// its summon, its end), answered from the player's record with the game's own prices and rules
// (_PRICEDATA_, _MARKETDATA_, _IABDATA_, _DRAWCARDDATA_, ALL_DEFINE, PlayerParams).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        partial class PlayerRecord
        {
            public uint Flag;                                   // flag bits earned in play (tutorials done)
            public int HeroLimit = 50, ItemLimit = 50, FriendLimitEx;
            public byte PointBetTimes;
            public long PointsBought;                           // the points bought in the store (lTotalPoints)
            public DB_AWARD_RECORD Vip = new DB_AWARD_RECORD { AwardType = (byte)DB_AWARD_RECORD.AWARD_TYPE.VIP };
        }

        // The flag bits every player has (none: a new account starts with the first-run tutorial and each
        // screen's first-visit tutorial; bit 1 marks the first-run tutorial as done).
        public uint NewPlayerFlag;

        // Purchase tokens of the store orders that were paid. The store stand-in answers nothing and no key
        // exists to check a signature, so an order counts as paid only when a caller puts its token here.
        public readonly HashSet<string> PaidOrders = new HashSet<string>();

        // Each expansion adds this many slots, up to the limit in the price row's first param.
        const int ExpandStep = 5;

        partial void RegisterShop()
        {
            On<C2M_EnergyResume>(ProtocolID.C2M_EnergyResume, (client, req) =>
            {
                if (!Pay(client, _PRICEDATA_.GetEnergyResume())) return;
                player.Energy = _EXPDATA_.g_EnergyLimit.GetExp(player.Level) * 600f;
                client.SendProtocol(new M2C_EnergyResume { resources = ShopResources(), points = ShopPoints() });
            });
            On<C2M_FenceExpand>(ProtocolID.C2M_FenceExpand, (client, req) =>
            {
                if (Expand(client, ref player.HeroLimit, TELRELIN._PriceType._HEROBAGLIMIT, 513))
                    client.SendProtocol(new M2C_FenceExpand { point = ShopPoints(), limit = player.HeroLimit });
            });
            On<C2M_ItemExpand>(ProtocolID.C2M_ItemExpand, (client, req) =>
            {
                if (Expand(client, ref player.ItemLimit, TELRELIN._PriceType._ITEMBAGLIMIT, 516))
                    client.SendProtocol(new M2C_ItemExpand { point = ShopPoints(), limit = player.ItemLimit });
            });
            On<C2M_FriendExpand>(ProtocolID.C2M_FriendExpand, (client, req) =>
            {
                if (Expand(client, ref player.FriendLimitEx, TELRELIN._PriceType._FRIENDLISTLIMIT, 519))
                    client.SendProtocol(new M2C_FriendExpand { point = ShopPoints(), limit = player.FriendLimitEx });
            });
            On<C2M_BuyVIP>(ProtocolID.C2M_BuyVIP, (client, req) =>
            {
                if (!Pay(client, _PRICEDATA_.GetVIPPrice())) return;
                player.Vip.UpdateTime = DateTime.Now.Ticks;
                player.Vip.Count++;
                client.SendProtocol(new M2C_BuyVIP { record = player.Vip, point = ShopPoints() });
            });

            // A bundle of the market table for tickets: the heroes and items join the record.
            On<C2M_BuyMarket>(ProtocolID.C2M_BuyMarket, (client, req) =>
            {
                _MARKETDATA_ row = _GAMEDATA_<uint, _MARKETDATA_>.GetData(req.market);
                if (row == null || player.Ticket < row.nPrice) { client.SendProtocol(new M2C_Note { uNoteID = 532, Params = new string[0] }); return; }
                player.Ticket -= row.nPrice;
                var reply = new M2C_BuyMarket { resources = ShopResources() };
                reply.heros.heros = row.uHeros.Select(NewHero).ToArray();
                reply.items.items = row.uItems.Select(NewItem).ToArray();
                client.SendProtocol(reply);
            });

            // Store orders: each paid one not yet credited gives its pack's points; its token is confirmed.
            On<C2M_InAppBilling>(ProtocolID.C2M_InAppBilling, (client, req) =>
            {
                var confirmed = new List<string>();
                foreach (string json in req.pJson)
                {
                    JObject order = JObject.Parse(json);
                    string token = (string)order["purchaseToken"];
                    _IABDATA_ pack = _GAMEDATA_<string, _IABDATA_>.GetData((string)order["productId"] ?? string.Empty);
                    if (pack == null || token == null || !PaidOrders.Remove(token)) continue;
                    player.Points += pack.nPoint;
                    player.PointsBought += pack.nPoint;
                    player.FreePoints += pack.nFreePoint;
                    confirmed.Add(token);
                }
                client.SendProtocol(new M2C_InAppBilling { pToken = confirmed.ToArray(), point = ShopPoints() });
            });

            // The point bet: within 5 days of the account's creation, at most 5 times, at the cost for that time;
            // the award is drawn between the cost and the most that time can give.
            On<C2M_PointBet>(ProtocolID.C2M_PointBet, (client, req) =>
            {
                var reply = new M2C_PointBetResult { points = ShopPoints() };
                int times = player.PointBetTimes + 1;
                if (DateTime.Now.Ticks - player.CreateTime >= TimeSpan.FromDays(5).Ticks) reply.cError = M2C_PointBetResult.ERROR_TIMEOUT;
                else if (times > 5) reply.cError = M2C_PointBetResult.ERROR_OVER_TIMES;
                else if (!Pay(null, ALL_DEFINE.PointBetCost4Times(times))) reply.cError = M2C_PointBetResult.ERROR_POINT_NOT_ENOUGH;
                else
                {
                    player.PointBetTimes++;
                    reply.lAwardPoint = new Random().Next(ALL_DEFINE.PointBetCost4Times(times), ALL_DEFINE.PointBetMaxAward4Times(times) + 1);
                    player.FreePoints += reply.lAwardPoint;
                    reply.points = ShopPoints();
                }
                client.SendProtocol(reply);
            });

            // The tutorial's steps are only noted; its end marks the first-run tutorial done and sends the record
            // (the client takes its heroes, resources, stage records and hero book from it).
            On<C2M_Tutorial>(ProtocolID.C2M_Tutorial, (client, req) => { });
            On<C2M_FinishTutorial>(ProtocolID.C2M_FinishTutorial, (client, req) =>
            {
                player.Flag |= 1;
                client.SendProtocol(new M2C_FinishTutorial { heros = player.Heroes.ToArray(), resources = ShopResources(), point_record = player.PointRecords.Values.ToArray(), herobooks = player.HeroBook.ToArray() });
            });
            // The tutorial's summon: one hero of the point draw's column, free, marked as the tutorial's own.
            On<C2M_TutorialDraw>(ProtocolID.C2M_TutorialDraw, (client, req) =>
            {
                DB_HERO_DATA hero = NewHero((uint)_DRAWCARDDATA_.g_Hero.nProbs[PickWeighted(_DRAWCARDDATA_.g_PointOneDraw.nProbs)]);
                hero.SetTutorialDraw();
                var met = player.HeroBook.Any(b => b.hero == hero.heroID) ? new DB_HEROBOOK_DATA[0] : new[] { new DB_HEROBOOK_DATA { hero = hero.heroID } };
                player.HeroBook.AddRange(met);
                client.SendProtocol(new M2C_Heros { heros = player.Heroes.ToArray() });
                client.SendProtocol(new M2C_UpdateAdventurerBook { dbBookData = met });
                client.SendProtocol(new M2C_DrawCard { DrawType = 4, Resource = ShopResources(), Point = ShopPoints(), heros = new[] { hero.uniqID } });
            });
            On<C2M_ModifyFlag>(ProtocolID.C2M_ModifyFlag, (client, req) =>
            {
                player.Flag |= req.add;
                client.SendProtocol(new M2C_ModifyFlag { flag = player.Flag | NewPlayerFlag });
            });
        }

        // Takes the price from the points as the game does (PlayerParams.DecPoints: paid points first);
        // when they do not cover it, tells the client (when one is given) and takes nothing.
        bool Pay(TcpEndPoint client, long price)
        {
            var wallet = new TELRELIN.Data.PlayerParams();
            wallet.SetPoints(player.Points);
            wallet.SetFreePoints(player.FreePoints);
            if (!wallet.PointIsEnough(price))
            {
                if (client != null) client.SendProtocol(new M2C_Note { uNoteID = 510, Params = new string[0] });
                return false;
            }
            wallet.DecPoints(price);
            player.Points = wallet.GetPoint();
            player.FreePoints = wallet.GetFreePoint();
            return true;
        }

        // One expansion step of a limit, paid at the price row's points, while below the row's limit.
        bool Expand(TcpEndPoint client, ref int limit, TELRELIN._PriceType type, uint fullNote)
        {
            _PRICEDATA_ row = _GAMEDATA_<uint, _PRICEDATA_>.GetData((uint)type);
            if (limit >= row.nParam[0]) { client.SendProtocol(new M2C_Note { uNoteID = fullNote, Params = new string[0] }); return false; }
            if (!Pay(client, row.Point)) return false;
            limit = Math.Min(limit + ExpandStep, row.nParam[0]);
            return true;
        }

        M2C_Resources ShopResources()
        {
            var p = player;
            return new M2C_Resources { level = p.Level, exp = p.Exp, money = p.Money, reputation = p.Reputation, energy = p.Energy, ticket = p.Ticket };
        }

        M2C_UpdatePoint ShopPoints()
        {
            return new M2C_UpdatePoint { lPoint = player.Points, lFreePoint = player.FreePoints, lTotalPoint = player.PointsBought, lTotalFreePoint = player.FreePoints };
        }
    }
}
