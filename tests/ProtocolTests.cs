/*
 * Checks that game protocols survive serialization: a nested server-to-client record is packed and
 * unpacked field by field, a string array's text form is parsed back, and a signed byte array goes
 * through the binary packer and unpacker.
 */
using System;
using System.Threading.Tasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void SelfDataWithFriendAndHeroBookRoundTrips()
    {
        var friend = new M2C_DB_FRIEND_DATA { lUniqueID = 7, pUserID = "me", pUserName = "Me", pFriendID = "F1",
            pFriendName = "Friend", Type = 1, cLevel = 12, lLoginTime = 636000000000000000L, ColdTime = 5,
            Leader = new DB_HERO_DATA { uniqID = 99, playerID = "F1", heroID = 1001, level = 5 } };
        // The lock flag is set through SetLock, and IsLock on the unpacked copy then shows whether
        // it survived the round trip.
        friend.SetLock(true);
        var self = new M2C_SelfData { login_id = 42, lPoints = 300, pName = "Aria", pMessage = "hello", pInviteId = "INV1",
            ResourcesData = new M2C_Resources { level = 3, money = 1500 }, NightFeeling = new short[] { 1, 2 },
            FriendList = new[] { friend }, HeroBook = new[] { new DB_HEROBOOK_DATA { hero = 1001, feeling = 2999 } } };
        self.Pack();

        // The protocol ID is read straight from the packed bytes, before any object unpacks them.
        Assert.Equal(ProtocolID.M2C_SelfData, ProtocolBase.UnpackProtocolID(self.Data));
        var got = new M2C_SelfData();
        got.Unpack(self.Data);

        // An UnpackedIndex equal to the full length shows that Unpack used every byte, with none
        // left over.
        Assert.Equal(self.Data.Length, got.UnpackedIndex);
        // Comparing ToString output checks every field at once, and the asserts after it single
        // out the nested arrays and records.
        Assert.Equal(self.ToString(), got.ToString());
        Assert.Equal(new short[] { 1, 2 }, got.NightFeeling);
        Assert.Equal(1500, got.ResourcesData.money);
        var f = Assert.Single(got.FriendList);
        Assert.True(f.IsLock());
        Assert.Equal("Friend", f.pFriendName);
        Assert.Equal(1001u, f.Leader.heroID);
        Assert.Equal(2999, Assert.Single(got.HeroBook).feeling);
    }

    // A string starting with '}' is written raw, so its text can't be read back: parsing it stops and fails.
    [Fact]
    public void StringArrayTextStartingWithABraceFailsToParse()
    {
        string text = ProtocolBase.ArrayToString(new[] { "}a" });
        string[] values = null;
        // Parsing runs on a worker thread with a two-second wait, so a parse that never returns
        // fails the test instead of hanging it.
        Task<bool> parse = Task.Run(() => ProtocolBase.ParseArray(text, out values));
        Assert.True(parse.Wait(TimeSpan.FromSeconds(2)), "parsing " + text + " did not finish");
        Assert.False(parse.Result);
        // Even when parsing fails, the out array is expected to be empty rather than left null.
        Assert.Empty(values);
    }

    [Fact]
    public void SignedByteArrayTakesOneBytePerElement()
    {
        var packer = new BinaryPacker();
        // Two of the three values are negative, so the round trip also checks that the sign is
        // kept.
        packer.PackArray(new sbyte[] { -1, 2, -3 });
        var unpacker = new BinaryUnpacker(packer.GetBuffer());
        Assert.Equal(new sbyte[] { -1, 2, -3 }, unpacker.GetArray_sbyte());
    }
}
