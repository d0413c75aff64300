// Stands in for the game server: the player's items (lock, merge, evolve, sell) and the gear heroes
// wear, answered from the player's record with the game's own item rules (DB_ITEM_DATA, _EXPDATA_).
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        partial class PlayerRecord
        {
            // Gear a new account starts with besides its first two items: a ring to merge into, a blade
            // at its top level to evolve, merge food and a treasure to sell.
            public PlayerRecord()
            {
                Items.Add(new DB_ITEM_DATA { UniqID = 300, ItemID = 31, Level = 3, Exp = 80 });
                Items.Add(new DB_ITEM_DATA { UniqID = 301, ItemID = 32, Level = 20, Exp = 1620 });
                Items.Add(new DB_ITEM_DATA { UniqID = 302, ItemID = 35, Level = 2, Exp = 40 });
                Items.Add(new DB_ITEM_DATA { UniqID = 303, ItemID = 34, Level = 5, Exp = 320 });
            }
        }

        const uint NoteNoMoney = 164;   // "Not enough gold."

        DB_ITEM_DATA Item(long uid) { return player.Items.First(i => i.UniqID == uid); }

        // Takes the items out of the record, and off any hero wearing them.
        void DropItems(long[] uids)
        {
            player.Items.RemoveAll(i => uids.Contains(i.UniqID));
            foreach (DB_HERO_DATA h in player.Heroes)
            {
                if (uids.Contains(h.equip1)) h.equip1 = 0;
                if (uids.Contains(h.equip2)) h.equip2 = 0;
            }
        }

        void TakeOff(long item)
        {
            foreach (DB_HERO_DATA h in player.Heroes)
            {
                if (h.equip1 == item) h.equip1 = 0;
                if (h.equip2 == item) h.equip2 = 0;
            }
        }

        partial void RegisterItems()
        {
            On<C2M_LockItem>(ProtocolID.C2M_LockItem, (client, req) =>
            {
                Item(req.UniqueID).SetLock(req.IsLock);
                client.SendProtocol(new M2C_LockItem { UniqueID = req.UniqueID, IsLock = req.IsLock });
            });

            // Merge: the foods' exp goes into the eater (more for the eater's element), up to its level limit.
            On<C2M_CombineItems>(ProtocolID.C2M_CombineItems, (client, req) =>
            {
                DB_ITEM_DATA eater = Item(req.eater);
                long cost = eater.GetNeedMoney(req.foods.Length);
                if (player.Money < cost) { client.SendProtocol(new M2C_Note { uNoteID = NoteNoMoney, Params = new string[0] }); return; }
                player.Money -= cost;
                eater.Exp += req.foods.Sum(f => Item(f).GetCombineExp(eater.ItemData.Element));
                eater.Level = System.Math.Min(_EXPDATA_.g_ItemExp.FindLevel(eater.Exp, eater.ItemData.Rank), eater.GetLevelLimit());
                DropItems(req.foods);
                client.SendProtocol(new M2C_CombineItems { eater = eater, money = player.Money, foods = req.foods });
            });

            // Evolve: an item at its level limit becomes the next item of its group, back at level 1.
            On<C2M_UpgradeItem>(ProtocolID.C2M_UpgradeItem, (client, req) =>
            {
                DB_ITEM_DATA item = Item(req.item);
                long cost = item.GetNeedMoney(req.foods.Length);
                if (player.Money < cost) { client.SendProtocol(new M2C_Note { uNoteID = NoteNoMoney, Params = new string[0] }); return; }
                player.Money -= cost;
                DB_ITEM_DATA next = DB_ITEM_DATA.CreateItem(item.ItemID + 1, player.Account);
                next.UniqID = item.UniqID;
                next.Flag = item.Flag;
                player.Items[player.Items.IndexOf(item)] = next;
                DropItems(req.foods);
                client.SendProtocol(new M2C_UpgradeItem { item = next, money = player.Money, foods = req.foods });
            });

            On<C2M_SellItems>(ProtocolID.C2M_SellItems, (client, req) =>
            {
                player.Money += req.items.Sum(i => Item(i).GetSellPrice());
                DropItems(req.items);
                client.SendProtocol(new M2C_SellItems { money = player.Money, items = req.items });
            });

            // From the item: the hero who wears it (0 takes it off), in the hero's first free slot.
            On<C2M_EquipHero>(ProtocolID.C2M_EquipHero, (client, req) =>
            {
                TakeOff(req.item);
                DB_HERO_DATA hero = player.Heroes.FirstOrDefault(h => h.uniqID == req.hero);
                if (hero != null && hero.equip1 == 0) hero.equip1 = req.item;
                else if (hero != null && hero.equip2 == 0) hero.equip2 = req.item;
                client.SendProtocol(new M2C_EquipHero { hero = req.hero, item = req.item });
            });

            // From the hero: type 1 or 2 puts the item in that slot, 3 or 4 empties slot type - 2.
            On<C2M_EquipItem>(ProtocolID.C2M_EquipItem, (client, req) =>
            {
                DB_HERO_DATA hero = player.Heroes.First(h => h.uniqID == req.hero);
                if (req.item != 0) TakeOff(req.item);
                if (req.type % 2 == 1) hero.equip1 = req.item; else hero.equip2 = req.item;
                client.SendProtocol(new M2C_EquipItem { hero = hero });
            });

            // Auto-equip: each listed hero takes the gear chosen for it.
            On<C2M_EquipItems>(ProtocolID.C2M_EquipItems, (client, req) =>
            {
                foreach (DB_HERO_DATA h in req.heros) { TakeOff(h.equip1); TakeOff(h.equip2); }
                foreach (DB_HERO_DATA h in req.heros)
                {
                    DB_HERO_DATA hero = player.Heroes.First(x => x.uniqID == h.uniqID);
                    hero.equip1 = h.equip1;
                    hero.equip2 = h.equip2;
                }
                client.SendProtocol(new M2C_EquipItems { heros = req.heros.Select(h => player.Heroes.First(x => x.uniqID == h.uniqID)).ToArray() });
            });
        }
    }
}
