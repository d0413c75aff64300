/*
 * Declares message classes derived from ProtocolBase. Each carries a few Int64 or Int32 IDs, Int64
 * arrays, a bool or nested DB_ records, and converts them to and from a binary buffer and a
 * comma-separated text form. Every class runs the same path: the constructor stamps its
 * ProtocolID; DefaultPack optionally writes that ID as a U32, then calls PackMembers, which writes
 * the base members and then this class's fields in a fixed order; DefaultUnpack reverses this
 * through UnpackMembers. DefaultToString and DefaultParse mirror each other the same way, with the
 * base text wrapped in braces. Nothing in either form names a field, so the four member orders
 * within a class must stay identical.
 */
using System;

namespace TELRELIN.Network.Protocols
{
    namespace GameClient
    {
        namespace GameServer
        {
            /// <summary>
            /// Carries one Int64 and one Int64 array. After the base members, the binary layout is
            /// eater via Pack_int64, then foods via PackArray. The text form uses the same order.
            /// </summary>
            public class C2M_CombineItems : ProtocolBase
            {
                /// <summary>
                /// Packed, unpacked, printed and parsed first among this class's own fields.
                /// DefaultToString prints it as lowercase hex with ToString("x"), so 255 becomes
                /// "ff," and -1 becomes "ffffffffffffffff," because .NET hex formatting of a
                /// negative Int64 shows its two's-complement bits.
                /// </summary>
                public Int64 eater;
            	/// <summary>
            	/// Starts as an empty array rather than null, so a freshly constructed message
            	/// already has an array to hand to PackArray and ArrayToString. UnpackMembers and
            	/// DefaultParse replace it with a new array instead of filling this one.
            	/// </summary>
            	public Int64[] foods = new Int64[0] ;
            
                /// <summary>
                /// Stamps the identifier that DefaultPack writes when packID is true. DefaultUnpack
                /// with unpackID true overwrites it with whatever U32 the buffer holds.
                /// </summary>
                public C2M_CombineItems()
                {
                    ID = ProtocolID.C2M_CombineItems;
                }
            
                /// <summary>
                /// Builds a new BinaryPacker on every call, so Data ends up holding only this
                /// call's output. The member writes go through the virtual PackMembers, so a
                /// subclass override would take part in the same buffer.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    // The ID prefix is optional. The reader must pass the same choice as unpackID
                    // to DefaultUnpack, or every later read starts at the wrong position.
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                /// <summary>
                /// Base members are written before this class's fields. UnpackMembers reads them
                /// back in exactly this order, so changing one method without the other misaligns
                /// every field after the change.
                /// </summary>
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    packer.Pack_int64(eater);
                    packer.PackArray(foods);
                }
                
                /// <summary>
                /// Wraps UnpackData in a new BinaryUnpacker, reads the optional ID, then the
                /// members.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        // Casting a UInt32 to an enum in C# does not check that the value is a
                        // defined ProtocolID, so any four-byte value read here is accepted as the
                        // ID.
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    // Keeps the unpacker's position after the last member. A caller can use it to
                    // see where this message's data stopped inside UnpackData.
                    UnpackedIndex = unpacker.Index;
                }
                
                /// <summary>
                /// Mirrors PackMembers field for field. Get_int64 fills eater, then GetArray_int64
                /// supplies a new foods array that replaces the current one.
                /// </summary>
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    eater = Unpacker.Get_int64();
                    foods = Unpacker.GetArray_int64();
                }
                
                /// <summary>
                /// Produces the text form parsed by DefaultParse. The base text is wrapped as
                /// "{...}," only when it is non-empty. For example, with empty base text and eater
                /// = 26, the result starts "1a," and continues with ArrayToString(foods) and a
                /// trailing comma.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += eater.ToString("x") + ",";
                            
                    ret += ArrayToString(foods) + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Consumes p through ref, field by field. An empty p returns true and leaves every
                /// field as it was. A null p is not equal to string.Empty, so p[0] below would
                /// throw. On the first field parser that fails, the method returns false, and
                /// fields parsed before that point keep their new values.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    // The empty check above guarantees p[0] exists. A leading brace is taken as
                    // the start of the base block that DefaultToString writes.
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        // base.DefaultParse may advance t past the base fields. If it returns
                        // false, or no "}," follows, p keeps its leading brace and the field
                        // parsers below start from there.
                        if(base.DefaultParse(ref t))
                        {
                            // Searches the text left after the base parse. Everything up to and
                            // including the first "}," is dropped, so for t = "}," + "1a," the
                            // remaining p becomes "1a,".
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    // Reads eater before foods, matching the order DefaultToString wrote them.
                    if(!ParseLong(ref p, ref eater)) return false;
                
                    if(!ParseArray(ref p, out foods)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Carries a nested DB_ITEM_DATA, an Int64 array and an Int64. The wire and text order
            /// is eater, foods, money, which differs from the order the fields are declared in. All
            /// four conversion methods follow that wire order, so adding a field means placing it
            /// at the same position in each.
            /// </summary>
            public class M2C_CombineItems : ProtocolBase
            {
                /// <summary>
                /// Stays null until UnpackMembers or DefaultParse assigns it.
                /// </summary>
                public DB_ITEM_DATA eater = null;
            	public Int64 money;
            	public Int64[] foods = new Int64[0] ;
            
                public M2C_CombineItems()
                {
                    ID = ProtocolID.M2C_CombineItems;
                }
            
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // The nested record is written inline between the base members and foods. The
                    // false flag here matches the false passed to GetProtocolBase in
                    // UnpackMembers; the two must change together.
                    packer.PackProtocolBase(eater, false);
                    packer.PackArray(foods);
                    // money comes last on the wire even though it is declared before foods.
                    packer.Pack_int64(money);
                }
                
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    // Stores the reader's end position for the caller, as in every class here.
                    UnpackedIndex = unpacker.Index;
                }
                
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    // Reads the nested record with the same flag used when packing. The type
                    // argument fixes the record type, so the bytes must come from a DB_ITEM_DATA.
                    eater = Unpacker.GetProtocolBase<DB_ITEM_DATA>(false);
                    foods = Unpacker.GetArray_int64();
                    money = Unpacker.Get_int64();
                }
                
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    // C# string concatenation turns a null reference into an empty string, so a
                    // null eater prints as "{}," and a set one prints its own ToString inside
                    // braces.
                    ret += "{" + eater + "},";
                        
                    ret += ArrayToString(foods) + ",";
                            
                    // money is printed in lowercase hex, e.g. 4096 becomes "1000,".
                    ret += money.ToString("x") + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Same brace handling as the other classes, followed by the nested record, the
                /// array and the long, in that order.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    // eater is an out argument, so ParseProtocol always assigns it before
                    // returning, even when it returns false.
                    if(!ParseProtocol(ref p, out eater)) return false;
                
                    if(!ParseArray(ref p, out foods)) return false;
                
                    // Parsed last to match its place in DefaultToString and on the wire.
                    if(!ParseLong(ref p, ref money)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Same binary and text layout as C2M_CombineItems, with item in place of eater. Only
            /// the constructor's ProtocolID tells their buffers apart when the ID is packed.
            /// </summary>
            public class C2M_UpgradeItem : ProtocolBase
            {
                /// <summary>
                /// The single Int64 read before the array; printed as lowercase hex.
                /// </summary>
                public Int64 item;
            	/// <summary>
            	/// Empty by default, replaced wholesale when unpacked or parsed.
            	/// </summary>
            	public Int64[] foods = new Int64[0] ;
            
                public C2M_UpgradeItem()
                {
                    ID = ProtocolID.C2M_UpgradeItem;
                }
            
                /// <summary>
                /// Writes the optional U32 ID, then the members, into a fresh Data buffer.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // item goes first, then the foods array, matching UnpackMembers.
                    packer.Pack_int64(item);
                    packer.PackArray(foods);
                }
                
                /// <summary>
                /// Reads the ID only when unpackID is true, then the members, then records the end
                /// position.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    // The base members are read first, so the Int64 and array reads start where
                    // the base left off.
                    base.UnpackMembers(ref Unpacker);
                    item = Unpacker.Get_int64();
                    foods = Unpacker.GetArray_int64();
                }
                
                /// <summary>
                /// Text order is base block, item in hex, then foods.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += item.ToString("x") + ",";
                            
                    ret += ArrayToString(foods) + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Parses the base block if present, then item and foods. Returns false at the
                /// first field that fails.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    // ParseLong takes item by ref, so item keeps its previous value unless the
                    // parser writes it.
                    if(!ParseLong(ref p, ref item)) return false;
                
                    if(!ParseArray(ref p, out foods)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Same layout as M2C_CombineItems: a nested DB_ITEM_DATA, then an Int64 array, then an
            /// Int64, with declaration order again differing from wire order.
            /// </summary>
            public class M2C_UpgradeItem : ProtocolBase
            {
                /// <summary>
                /// Null until filled by UnpackMembers or DefaultParse.
                /// </summary>
                public DB_ITEM_DATA item = null;
            	public Int64 money;
            	public Int64[] foods = new Int64[0] ;
            
                public M2C_UpgradeItem()
                {
                    ID = ProtocolID.M2C_UpgradeItem;
                }
            
                /// <summary>
                /// Same packing sequence as the other classes.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // The nested record is packed with false, matching
                    // GetProtocolBase<DB_ITEM_DATA>(false) in UnpackMembers.
                    packer.PackProtocolBase(item, false);
                    packer.PackArray(foods);
                    // money is written after foods; UnpackMembers must read it last.
                    packer.Pack_int64(money);
                }
                
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                /// <summary>
                /// Reads record, array, then long, the order PackMembers wrote them.
                /// </summary>
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    item = Unpacker.GetProtocolBase<DB_ITEM_DATA>(false);
                    foods = Unpacker.GetArray_int64();
                    money = Unpacker.Get_int64();
                }
                
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    // A null item prints as "{}," because concatenation treats null as empty.
                    ret += "{" + item + "},";
                        
                    ret += ArrayToString(foods) + ",";
                            
                    ret += money.ToString("x") + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Parses the optional base block, then item, foods and money in wire order.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    // ParseProtocol assigns item through out on every normal return.
                    if(!ParseProtocol(ref p, out item)) return false;
                
                    if(!ParseArray(ref p, out foods)) return false;
                
                    if(!ParseLong(ref p, ref money)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Carries two Int64 values and one Int32. type is written with Pack_int32 and read
            /// with Get_int32, so widening it would change the byte layout on both sides.
            /// </summary>
            public class C2M_EquipItem : ProtocolBase
            {
                public Int64 hero;
            	public Int64 item;
            	/// <summary>
            	/// Printed with ToString("x") as an Int32, so -1 becomes "ffffffff," rather than
            	/// the sixteen-digit form an Int64 would give.
            	/// </summary>
            	public Int32 type;
            
                public C2M_EquipItem()
                {
                    ID = ProtocolID.C2M_EquipItem;
                }
            
                /// <summary>
                /// Builds Data from the optional ID and the three fields.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    packer.Pack_int64(hero);
                    packer.Pack_int64(item);
                    // type is the last member in the binary form.
                    packer.Pack_int32(type);
                }
                
                /// <summary>
                /// Reads the optional ID, then hero, item and type.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    hero = Unpacker.Get_int64();
                    item = Unpacker.Get_int64();
                    // Get_int32 pairs with Pack_int32 above.
                    type = Unpacker.Get_int32();
                }
                
                /// <summary>
                /// Text order is base block, hero, item, then type, all in hex.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += hero.ToString("x") + ",";
                            
                    ret += item.ToString("x") + ",";
                            
                    ret += type.ToString("x") + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Parses the base block, then hero, item and type in text order.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    if(!ParseLong(ref p, ref hero)) return false;
                
                    if(!ParseLong(ref p, ref item)) return false;
                
                    // ParseInt is used for type because the field is Int32, mirroring Get_int32 on
                    // the binary side.
                    if(!ParseInt(ref p, ref type)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Carries only a nested DB_HERO_DATA after the base members.
            /// </summary>
            public class M2C_EquipItem : ProtocolBase
            {
                /// <summary>
                /// Null until unpacked or parsed. If left null, DefaultToString prints "{},".
                /// </summary>
                public DB_HERO_DATA hero = null;
            
                public M2C_EquipItem()
                {
                    ID = ProtocolID.M2C_EquipItem;
                }
            
                /// <summary>
                /// Packs the optional ID and then the nested record.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // The false flag matches GetProtocolBase<DB_HERO_DATA>(false) below.
                    packer.PackProtocolBase(hero, false);
                }
                
                /// <summary>
                /// Reads the ID if requested, then the nested record.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                /// <summary>
                /// After the base members, the only read is the hero record.
                /// </summary>
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    hero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
                }
                
                /// <summary>
                /// The hero record is wrapped in braces after any base block.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += "{" + hero + "},";
                    
                    return ret;
                }
                
                /// <summary>
                /// Parses the optional base block and then the hero record.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    // ParseProtocol assigns hero through out on every normal return.
                    if(!ParseProtocol(ref p, out hero)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Carries an array of DB_HERO_DATA records and an Int32. The array is written through
            /// PackArray and read with GetArray_ProtocolBase&lt;DB_HERO_DATA&gt;, so the element
            /// type on the reading side is fixed by that type argument.
            /// </summary>
            public class C2M_EquipItems : ProtocolBase
            {
                /// <summary>
                /// Empty, not null, by default; replaced by a new array when unpacked or parsed.
                /// </summary>
                public DB_HERO_DATA[] heros = new DB_HERO_DATA[0];
            	/// <summary>
            	/// Int32 packed after the whole array. Its text form is eight-digit hex for
            	/// negative values.
            	/// </summary>
            	public Int32 type;
            
                public C2M_EquipItems()
                {
                    ID = ProtocolID.C2M_EquipItems;
                }
            
                /// <summary>
                /// Fresh packer per call, optional ID, then members.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // The record array precedes type on the wire.
                    packer.PackArray(heros);
                    packer.Pack_int32(type);
                }
                
                /// <summary>
                /// Optional ID, members, then the end position.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    // The generic read builds DB_HERO_DATA elements; it must stay in step with the
                    // element type packed above.
                    heros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
                    type = Unpacker.Get_int32();
                }
                
                /// <summary>
                /// Prints the array through ArrayToString, then type in hex.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += ArrayToString(heros) + ",";
                            
                    ret += type.ToString("x") + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Same brace handling, then the record array and type.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    // The explicit type argument tells ParseArray to build DB_HERO_DATA elements
                    // from the text.
                    if(!ParseArray<DB_HERO_DATA>(ref p, out heros)) return false;
                
                    if(!ParseInt(ref p, ref type)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Carries only an array of DB_HERO_DATA records.
            /// </summary>
            public class M2C_EquipItems : ProtocolBase
            {
                /// <summary>
                /// Defaults to an empty array, so packing an untouched message passes PackArray an
                /// array, not null.
                /// </summary>
                public DB_HERO_DATA[] heros = new DB_HERO_DATA[0];
            
                public M2C_EquipItems()
                {
                    ID = ProtocolID.M2C_EquipItems;
                }
            
                /// <summary>
                /// Writes the optional ID and the array into a fresh Data buffer.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // The only member after the base.
                    packer.PackArray(heros);
                }
                
                /// <summary>
                /// Reads the ID if asked, then the array, then records the end position.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    // Element type fixed by the generic argument, as in C2M_EquipItems.
                    heros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
                }
                
                /// <summary>
                /// Base block if any, then the array text.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += ArrayToString(heros) + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Parses the optional base block and then the record array.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    // ParseArray<DB_HERO_DATA> assigns heros through out on every normal return.
                    if(!ParseArray<DB_HERO_DATA>(ref p, out heros)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Two Int64 fields, hero then item, in every form. The binary layout is identical to
            /// M2C_EquipHero's; only the constructor's ID differs.
            /// </summary>
            public class C2M_EquipHero : ProtocolBase
            {
                public Int64 hero;
            	public Int64 item;
            
                /// <summary>
                /// Sets the ID written when packID is true.
                /// </summary>
                public C2M_EquipHero()
                {
                    ID = ProtocolID.C2M_EquipHero;
                }
            
                /// <summary>
                /// Optional ID, then the two longs.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    // hero precedes item. Because both are Int64, swapping one side's order would
                    // exchange the values silently rather than fail.
                    base.PackMembers(ref packer);
                    packer.Pack_int64(hero);
                    packer.Pack_int64(item);
                }
                
                /// <summary>
                /// Optional ID, then hero and item, then the end position.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                /// <summary>
                /// Reads hero then item, matching PackMembers.
                /// </summary>
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    hero = Unpacker.Get_int64();
                    item = Unpacker.Get_int64();
                }
                
                /// <summary>
                /// Both values printed in lowercase hex.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += hero.ToString("x") + ",";
                            
                    ret += item.ToString("x") + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Parses the optional base block, then hero and item.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    // A false return here leaves item unparsed and the method returns false.
                    if(!ParseLong(ref p, ref hero)) return false;
                
                    if(!ParseLong(ref p, ref item)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Same two-Int64 layout as C2M_EquipHero: hero then item in binary and text.
            /// </summary>
            public class M2C_EquipHero : ProtocolBase
            {
                public Int64 hero;
            	public Int64 item;
            
                /// <summary>
                /// Stamps this class's ID for packing.
                /// </summary>
                public M2C_EquipHero()
                {
                    ID = ProtocolID.M2C_EquipHero;
                }
            
                /// <summary>
                /// Fresh packer, optional ID, members.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    // Base members first, then hero and item.
                    base.PackMembers(ref packer);
                    packer.Pack_int64(hero);
                    packer.Pack_int64(item);
                }
                
                /// <summary>
                /// Reads in the order written: optional ID, hero, item.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                /// <summary>
                /// Same member order as PackMembers.
                /// </summary>
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    hero = Unpacker.Get_int64();
                    item = Unpacker.Get_int64();
                }
                
                /// <summary>
                /// Text: optional base block, hero hex, item hex.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += hero.ToString("x") + ",";
                            
                    ret += item.ToString("x") + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Parses fields in the order DefaultToString emits them.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    // Stops with false if hero cannot be read, leaving item untouched.
                    if(!ParseLong(ref p, ref hero)) return false;
                
                    if(!ParseLong(ref p, ref item)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Same layout as C2M_CombineItems: one Int64, then an Int64 array. Only the ID and the
            /// capitalised field names differ.
            /// </summary>
            public class C2M_CombineHero : ProtocolBase
            {
                public Int64 Eater;
            	/// <summary>
            	/// Empty by default and replaced, not filled, by UnpackMembers and DefaultParse.
            	/// </summary>
            	public Int64[] Foods = new Int64[0] ;
            
                public C2M_CombineHero()
                {
                    ID = ProtocolID.C2M_CombineHero;
                }
            
                /// <summary>
                /// Optional ID, then Eater and Foods.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // Eater precedes Foods on the wire.
                    packer.Pack_int64(Eater);
                    packer.PackArray(Foods);
                }
                
                /// <summary>
                /// Optional ID, members, end position.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                /// <summary>
                /// Reads Eater then a new Foods array.
                /// </summary>
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    Eater = Unpacker.Get_int64();
                    Foods = Unpacker.GetArray_int64();
                }
                
                /// <summary>
                /// Eater in hex, then ArrayToString(Foods).
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += Eater.ToString("x") + ",";
                            
                    ret += ArrayToString(Foods) + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Optional base block, then Eater and Foods.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    if(!ParseLong(ref p, ref Eater)) return false;
                
                    // ParseArray assigns Foods through out on every normal return.
                    if(!ParseArray(ref p, out Foods)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Carries a nested DB_HERO_DATA, two Int64 arrays and an Int64. The wire and text
            /// order is Eater, Foods, items, Money, while Money is declared second. Foods and items
            /// share a type, so exchanging them in only one method would swap their contents
            /// without any read failing.
            /// </summary>
            public class M2C_CombineHero : ProtocolBase
            {
                /// <summary>
                /// Null until unpacked or parsed. A null value prints as "{},".
                /// </summary>
                public DB_HERO_DATA Eater = null;
            	public Int64 Money;
            	public Int64[] Foods = new Int64[0] ;
            	/// <summary>
            	/// Packed after Foods and before Money.
            	/// </summary>
            	public Int64[] items = new Int64[0] ;
            
                public M2C_CombineHero()
                {
                    ID = ProtocolID.M2C_CombineHero;
                }
            
                /// <summary>
                /// Fresh packer, optional ID, members.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // The nested record is packed with false, matching the unpack call.
                    packer.PackProtocolBase(Eater, false);
                    packer.PackArray(Foods);
                    packer.PackArray(items);
                    // Money is written last despite its declaration position.
                    packer.Pack_int64(Money);
                }
                
                /// <summary>
                /// Optional ID, members, end position.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    // Reads the record, both arrays and Money in the same order PackMembers wrote
                    // them.
                    Eater = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
                    Foods = Unpacker.GetArray_int64();
                    items = Unpacker.GetArray_int64();
                    Money = Unpacker.Get_int64();
                }
                
                /// <summary>
                /// Text order matches the wire: record in braces, Foods, items, Money in hex.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += "{" + Eater + "},";
                        
                    ret += ArrayToString(Foods) + ",";
                            
                    ret += ArrayToString(items) + ",";
                            
                    ret += Money.ToString("x") + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Parses the optional base block, then the four fields in wire order.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    if(!ParseProtocol(ref p, out Eater)) return false;
                
                    if(!ParseArray(ref p, out Foods)) return false;
                
                    // items is parsed after Foods; both are Int64 arrays, so the order alone
                    // decides which text lands in which field.
                    if(!ParseArray(ref p, out items)) return false;
                
                    // Money comes last, matching DefaultToString.
                    if(!ParseLong(ref p, ref Money)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Two Int64 fields, lEaterID then lSacrificeID, in every form.
            /// </summary>
            public class C2M_PeculiarityChange : ProtocolBase
            {
                public Int64 lEaterID;
            	public Int64 lSacrificeID;
            
                /// <summary>
                /// Sets this message's ID.
                /// </summary>
                public C2M_PeculiarityChange()
                {
                    ID = ProtocolID.C2M_PeculiarityChange;
                }
            
                /// <summary>
                /// Fresh packer, optional ID, members.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // lEaterID precedes lSacrificeID; both are Int64, so an order change on one
                    // side alone would swap them silently.
                    packer.Pack_int64(lEaterID);
                    packer.Pack_int64(lSacrificeID);
                }
                
                /// <summary>
                /// Optional ID, members, end position.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                /// <summary>
                /// Reads the two longs in packing order.
                /// </summary>
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    lEaterID = Unpacker.Get_int64();
                    lSacrificeID = Unpacker.Get_int64();
                }
                
                /// <summary>
                /// Both printed in lowercase hex.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += lEaterID.ToString("x") + ",";
                            
                    ret += lSacrificeID.ToString("x") + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Optional base block, then the two longs.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    // A failure here returns false before lSacrificeID is read.
                    if(!ParseLong(ref p, ref lEaterID)) return false;
                
                    if(!ParseLong(ref p, ref lSacrificeID)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Carries a nested M2C_DB_ADVENTURER_DATA record, an Int64, a bool and another Int64,
            /// in that order on the wire and in text.
            /// </summary>
            public class M2C_PeculiarityChange : ProtocolBase
            {
                /// <summary>
                /// Null until unpacked or parsed. It is packed and read with the false flag, the
                /// same as the nested records in the other classes.
                /// </summary>
                public M2C_DB_ADVENTURER_DATA lEaterData = null;
            	public Int64 lSacrificeID;
            	/// <summary>
            	/// Written with Pack_boolean, and printed as "1," for true and "0," for false
            	/// rather than as "True" or "False".
            	/// </summary>
            	public bool bSuccess = false;
            	public Int64 lCrystal;
            
                public M2C_PeculiarityChange()
                {
                    ID = ProtocolID.M2C_PeculiarityChange;
                }
            
                /// <summary>
                /// Fresh packer, optional ID, members.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // The nested record comes first after the base members.
                    packer.PackProtocolBase(lEaterData, false);
                    packer.Pack_int64(lSacrificeID);
                    packer.Pack_boolean(bSuccess);
                    packer.Pack_int64(lCrystal);
                }
                
                /// <summary>
                /// Optional ID, members, end position.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    // Reads the record as M2C_DB_ADVENTURER_DATA with the same flag used in
                    // PackMembers.
                    lEaterData = Unpacker.GetProtocolBase<M2C_DB_ADVENTURER_DATA>(false);
                    lSacrificeID = Unpacker.Get_int64();
                    // Get_boolean pairs with Pack_boolean above.
                    bSuccess = Unpacker.Get_boolean();
                    lCrystal = Unpacker.Get_int64();
                }
                
                /// <summary>
                /// Text order: record in braces, lSacrificeID hex, bSuccess as 1 or 0, lCrystal
                /// hex.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += "{" + lEaterData + "},";
                        
                    ret += lSacrificeID.ToString("x") + ",";
                            
                    // The conditional is parenthesised by precedence, so the result is ret + "1,"
                    // or ret + "0,".
                    ret += bSuccess ? "1," : "0,";
                            
                    ret += lCrystal.ToString("x") + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Optional base block, then the four fields in wire order.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    if(!ParseProtocol(ref p, out lEaterData)) return false;
                
                    if(!ParseLong(ref p, ref lSacrificeID)) return false;
                
                    // ParseBool reads the field DefaultToString wrote as "1," or "0,".
                    if(!ParseBool(ref p, ref bSuccess)) return false;
                
                    if(!ParseLong(ref p, ref lCrystal)) return false;
                
                    return true;
                }
            }
            
            
            /// <summary>
            /// Carries one Int64 and two Int64 arrays: Eater, MaterialItems, then MaterialHeros.
            /// The two arrays share a type, so their relative order in all four methods alone
            /// decides which IDs end up in which array.
            /// </summary>
            public class C2M_RankUpHero : ProtocolBase
            {
                public Int64 Eater;
            	/// <summary>
            	/// Empty by default; packed before MaterialHeros.
            	/// </summary>
            	public Int64[] MaterialItems = new Int64[0] ;
            	/// <summary>
            	/// Empty by default; the last member on the wire and in text.
            	/// </summary>
            	public Int64[] MaterialHeros = new Int64[0] ;
            
                public C2M_RankUpHero()
                {
                    ID = ProtocolID.C2M_RankUpHero;
                }
            
                /// <summary>
                /// Fresh packer, optional ID, members.
                /// </summary>
                public override void DefaultPack(bool packID)
                {
                    BinaryPacker packer = new BinaryPacker();
                    if(packID)
                        packer.PackU32((UInt32)ID);
                        
                    PackMembers(ref packer);
                    Data = packer.GetBuffer();
                }
                
                public override void PackMembers(ref BinaryPacker packer)
                {
                    base.PackMembers(ref packer);
                    // Eater first, then both arrays.
                    packer.Pack_int64(Eater);
                    packer.PackArray(MaterialItems);
                    packer.PackArray(MaterialHeros);
                }
                
                /// <summary>
                /// Optional ID, members, end position.
                /// </summary>
                public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
                {
                    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                    
                    if(unpackID)
                    {
                        ID = (ProtocolID)unpacker.GetU32();
                    }
                        
                    UnpackMembers(ref unpacker);
                    UnpackedIndex = unpacker.Index;
                }
                
                public override void UnpackMembers(ref BinaryUnpacker Unpacker)
                {
                    base.UnpackMembers(ref Unpacker);
                    Eater = Unpacker.Get_int64();
                    // Reads MaterialItems before MaterialHeros, as they were packed.
                    MaterialItems = Unpacker.GetArray_int64();
                    MaterialHeros = Unpacker.GetArray_int64();
                }
                
                /// <summary>
                /// Eater in hex, then each array through ArrayToString, each followed by a comma.
                /// </summary>
                public override string DefaultToString()
                {
                    string ret = base.DefaultToString();
                    if(ret != string.Empty)
                        ret = "{" + ret + "},";
                
                    ret += Eater.ToString("x") + ",";
                            
                    ret += ArrayToString(MaterialItems) + ",";
                            
                    ret += ArrayToString(MaterialHeros) + ",";
                    
                    return ret;
                }
                
                /// <summary>
                /// Optional base block, then Eater and the two arrays in text order.
                /// </summary>
                public override bool DefaultParse(ref string p)
                {
                    if(p == string.Empty)
                        return true;
                    
                    if(p[0] == '{')
                    {
                        string t = p.Substring(1);
                        if(base.DefaultParse(ref t))
                        {
                            int index = t.IndexOf("},");
                            if(index >= 0)
                            {
                                p = t.Substring(index + 2);
                            }
                        }
                    }
                
                    if(!ParseLong(ref p, ref Eater)) return false;
                
                    if(!ParseArray(ref p, out MaterialItems)) return false;
                
                    // Parsed last; if it fails, Eater and MaterialItems keep their newly parsed
                    // values.
                    if(!ParseArray(ref p, out MaterialHeros)) return false;
                
                    return true;
                }
            }
            
        }
    }
}
