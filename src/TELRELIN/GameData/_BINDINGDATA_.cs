/*
 * Holds one binding row, each field read by column name when an instance is built: id, name and
 * description, three float values for attack, HP and resume, and four hero references, uHero1
 * through uHero4.
 */
namespace TELRELIN.GameData
{
    public class _BINDINGDATA_ : _GAMEDATA_<_BINDINGDATA_>
    {
        public uint     uID         =GetUInt("id");
        public string   pName       = GetString("name");
        public float    fAttack     =GetFloat("attack", 1.0f);
        public float    fHP         =GetFloat("hp", 1.0f);
        public float    fResume     =GetFloat("resume", 1.0f);
        public uint     uHero1      =GetUInt("hero1");
        public uint     uHero2      =GetUInt("hero2");
        public uint     uHero3      =GetUInt("hero3");
        public uint     uHero4      =GetUInt("hero4");
        public string   pDescription=   GetString("description");
    }
}
