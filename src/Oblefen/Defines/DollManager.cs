/*
 * Holds compile-time constants and enums for loading character, scene and effect resources.
 * SYSTEMDEF names the resource folders, the start value of each category's uint ID range and the
 * script names. AVATORMESHDEF names the objects in a model's hierarchy, and the index enums give
 * each of those names a fixed integer slot, so arrays sized by their LENGTH members can be filled
 * in declaration order. The effect enums are bit masks that combine with bitwise OR. The classes
 * hold only constants and the enums only values, so the file has no state and requires no call
 * order.
 */
using UnityEngine;
namespace OBLEFEN.Defines
{
    #region éē­ÂŧĖ
    // ?? ÅæāÅ§å ÂĒ?Ø? 
    public static class SYSTEMDEF
    {
        /// <summary>
        /// These are folder names relative to a resource root. A name with a slash, such as
        /// background/battle, is two levels deep, and "Data/model/" + RESOURCES_BOY gives
        /// "Data/model/boy".
        /// </summary>
        public const string RESOURCES_BOY = "boy";					    // ?Âą
        public const string RESOURCES_GIRL = "girl";					// ?Âą
        public const string RESOURCES_FACE = "face";					// ?Â°?
        public const string RESOURCES_BATTLE_BACKGROUND = "background/battle";  // ?Ę°?Ä°?
        public const string RESOURCES_MAP_PATH = "mappath";			    // Ä·Ņ?
        public const string RESOURCES_CITY = "city";					// ż­?ũ
        public const string RESOURCES_MONSTER = "monster";				// ï?
        public const string RESOURCES_NPC = "npc";						// npc
        public const string RESOURCES_OUTLOOK = "outlook";				// ?;
        public const string RESOURCES_SKILL = "skill";					// ŨĪÄ
        public const string RESOURCES_SYSTEM = "system";				// ÏĩÍģ
        /// <summary>
        /// Only this folder name is capitalised, so on a case-sensitive file system the folder has
        /// to be named Anim exactly.
        /// </summary>
        public const string RESOURCES_ANIMATION = "Anim";               // ?Ũī
        public const string RESOURCES_TALK_BACKGROUND = "background/talk";  // ?Â°?
        //############################################################################
        // ?Į―??Ä°Ö· IANIMATION_ID, MODELHANDLE
        public const uint STARTID_BOY = 10000;					        // ?Âą?Ö·ÍŽ??;
        /// <summary>
        /// Each start value opens a category's part of one uint ID space. The gap to the next
        /// larger start is the room before another category begins: FACE at 30000 and
        /// BATTLE_BACKGROUND at 34000 leave 4000 IDs, 30000 to 33999.
        /// </summary>
        public const uint STARTID_GIRL = 20000;					        // ?Âą?Ö·ÍŽ??;
        public const uint STARTID_FACE = 30000;					        // ?Â°?Ö·ÍŽ??;
        public const uint STARTID_BATTLE_BACKGROUND = 34000;		    // ?Ę°?Ä°??Ö· ÍŽ??;
        public const uint STARTID_MAP_PATH = 35000;					    // Ä·Ņ?Ö·ÍŽ??;
        public const uint STARTID_CITY = 36000;						    // ż­?ũÖ·ÍŽ??;
        /// <summary>
        /// These starts end in 1 rather than 0, so 40000 lies below MONSTER's start and 50000 below
        /// NPC's.
        /// </summary>
        public const uint STARTID_MONSTER = 40001;					    // ïŋ―?Ö·ÍŽ??;	
        public const uint STARTID_NPC = 50001;						    // npcÖ·ÍŽ??;
        /// <summary>
        /// Declaration order is not numeric order. Sorted, the starts run 10000, 20000, 30000,
        /// 34000, 35000, 36000, 40001, 50001, 80001, 90000, 600001, 700001. OUTLOOK and SKILL lie
        /// far above SYSTEM and TALK_BACKGROUND, which are declared after them.
        /// </summary>
        public const uint STARTID_OUTLOOK = 600001;					    // ?;Ö·ÍŽ??;
        public const uint STARTID_SKILL = 700001;                       // ŨĪÄÖ·ÍŽ??;
        public const uint STARTID_SYSTEM = 80001;						// ÏĩÍģÖ·ÍŽ??;
        public const uint STARTID_TALK_BACKGROUND = 90000;              // ?Â°?Ö·ÍŽ??;

        public const int SPEED = 24;                             // Ũīïš°?ËŊ Ö?

        /// <summary>
        /// The trailing slash lets a folder name be appended directly.
        /// </summary>
        public const string RESOURCES_PATH = "Data/model/";

        public const string EFFECT_OBJTAG = "EFFECTOBJ";

        /// <summary>
        /// CHARGE, CAST and HIT all map to SkillShell and EFFECT maps to EffectShell, in the same
        /// order as SCRIPT_TYPE's first four members, so four script types share two script names.
        /// </summary>
        public const string SCRIPT_CHARGE = "SkillShell";
        public const string SCRIPT_CAST = "SkillShell";
        public const string SCRIPT_HIT = "SkillShell";
        public const string SCRIPT_EFFECT = "EffectShell";
    }

    /// <summary>
    /// There are 13 members before LENGTH, one for each RESOURCES_* folder. GIRL comes before BOY
    /// and TALK_BACKGROUND is fourth, unlike the SYSTEMDEF order, so a table that pairs members
    /// with folders has to pair them by name, not by position.
    /// </summary>
    public enum PREFEBS
    {
        GIRL = 0,                   // ?Âą
        BOY,                        // ?Âą
        FACE,                       // ?Â°?
        TALK_BACKGROUND,			// ?Â°?
        BATTLE_BACKGROUND,          // ?Ę°?Ä°?ïŋ―?
        MAP_PATH,                   // Ä·Ņ?
        CITY,                       // ż­?ũ
        MONSTER,                    // ïŋ―?
        NPC,                        // ?Į·ïŋ―/npc
        OUTLOOK,                    // ?;
        SKILL,                      // ŨĪïŋ―?
        SYSTEM,                     // ÏĩÍģ
        ANIMATION,                  // Ũī
        /// <summary>
        /// LENGTH is 13, the number of categories, and can serve as an array size.
        /// </summary>
        LENGTH
    }
    #endregion

    #region ?Úīïŋ―éē­ÂŧĖ éē čđĨæÂūroleÆļîĩčÂæ ?ČŦäŧĶäĢäšÂū?åŋąï?öåŊđåū§ČŦč?äŊ äĨåŋ·æžčļŠåĮæåūí?éķæ£æī­į?ųå·īäļūįÞońās:
    /// <summary>
    /// These strings are matched against object names in a model's hierarchy, so they must agree
    /// with the model character for character, including the tag spellings as written.
    /// </summary>
    public static class AVATORMESHDEF
    {
        //IMesh
        public const string MESHNAME_FACE = "face";										//face
        public const string MESHNAME_BODY = "body";										//body
        public const string MESHNAME_BIP = "Bip01";

        //Ïęmesh
        public const string MODELTAG_HURT = "taghurt";									//?Üŧ

        public const string MODELTAG_LSHIELD = "taglshied";
        public const string MODELTAG_RSHIELD = "tagrshied";

        public const string MODELTAG_LWEAPON = "taglhand";								//????
        public const string MODELTAG_RWEAPON = "tagrhand";								//????

        //ïŋ―Ųūïŋ―
        public const string BIPSNAMEEX_IVANLUP = "Ivan_l01";
        /// <summary>
        /// The Ivan names have no leading space, so each is a complete name on its own rather than
        /// a suffix.
        /// </summary>
        public const string BIPSNAMEEX_IVANLDOWN = "Ivan_l02";
        public const string BIPSNAMEEX_IVANRUP = "Ivan_r01";
        public const string BIPSNAMEEX_IVANRDOWN = "Ivan_r02";

        /// <summary>
        /// The bone names begin with a space, so appending one to MESHNAME_BIP gives a full name,
        /// for example "Bip01" + " Pelvis" = "Bip01 Pelvis".
        /// </summary>
        public const string BIPSNAME_FOOTSTEPS = " Footsteps";
        public const string BIPSNAME_PELVIS = " Pelvis";								//ņ§ïŋ―Į¹?(ïŋ―ŲūŻ?Ý―?ïŋ―)
        public const string BIPSNAME_SPINE = " Spine";
        public const string BIPSNAME_SPINE1 = " Spine1";
        public const string BIPSNAME_SPINE2 = " Spine2";
        public const string BIPSNAME_NECK = " Neck";									//?ïŋ―Ö·
        public const string BIPSNAME_HEAD = " Head";

        public const string BIPSNAME_LCLAVICLE = " L Clavicle";
        public const string BIPSNAME_LUPPERARM = " L UpperArm";
        public const string BIPSNAME_LFOREARM = " L Forearm";
        public const string BIPSNAME_LHAND = " L Hand";
        public const string BIPSNAME_LFINGER0UP = " L Finger0";
        public const string BIPSNAME_LFINGER0DOWN = " L Finger01";
        public const string BIPSNAME_LFINGER1UP = " L Finger1";
        public const string BIPSNAME_LFINGER1DOWN = " L Finger11";
        public const string BIPSNAME_LFINGER2UP = " L Finger2";
        public const string BIPSNAME_LFINGER2DOWN = " L Finger21";

        public const string BIPSNAME_LTHIGH = " L Thigh";
        public const string BIPSNAME_LCALF = " L Calf";
        public const string BIPSNAME_LFOOT = " L Foot";

        public const string BIPSNAME_RCLAVICLE = " R Clavicle";
        public const string BIPSNAME_RUPPERARM = " R UpperArm";
        public const string BIPSNAME_RFOREARM = " R Forearm";
        public const string BIPSNAME_RHAND = " R Hand";
        public const string BIPSNAME_RFINGER0UP = " R Finger0";
        public const string BIPSNAME_RFINGER0DOWN = " R Finger01";
        public const string BIPSNAME_RFINGER1UP = " R Finger1";
        public const string BIPSNAME_RFINGER1DOWN = " R Finger11";
        public const string BIPSNAME_RFINGER2UP = " R Finger2";
        public const string BIPSNAME_RFINGER2DOWN = " R Finger21";

        public const string BIPSNAME_RTHIGH = " R Thigh";
        public const string BIPSNAME_RCALF = " R Calf";
        public const string BIPSNAME_RFOOT = " R Foot";

        /// <summary>
        /// The five tag points correspond to MODELTAGINDEX_NPC's TAGPOINT01 to TAGPOINT05, which
        /// have values 1 to 5.
        /// </summary>
        public const string MODELTAG_TAGPOINT01 = "tagwp01";                            // ?ĘŦïŋ―ŲĩÄ·ïŋ―Ö·
        public const string MODELTAG_TAGPOINT02 = "tagwp02";
        public const string MODELTAG_TAGPOINT03 = "tagwp03";
        public const string MODELTAG_TAGPOINT04 = "tagwp04";
        public const string MODELTAG_TAGPOINT05 = "tagwp05";

        //ïŋ―ŲūŻą?ïŋ―ïŋ―
        public const string FACEEMOTION_NAME = "EMOTION";                               //ïŋ―ïŋ―ïŋ―ïŋ― ïŋ―ïŋ―ïŋ―ïŋ― ïŋ―ïŋ―Ö· ïŋ―ïŋ―ïŋ―
    }



    /// <summary>
    /// The indexes follow the BIPSNAME_* declaration order one to one, from FOOTSTEPS = 0 to RFOOT
    /// = 32, and LENGTH = 33 is the bone count. Reordering either list alone breaks the pairing of
    /// index and name.
    /// </summary>
    public enum BIPSNAMEINDEX_PC
    {
        FOOTSTEPS,
        PELVIS,
        SPINE,
        SPINE1,
        SPINE2,
        NECK,
        HEAD,

        LCLAVICLE,
        LUPPERARM,
        LFOREARM,
        LHAND,

        LFINGER0,
        /// <summary>
        /// LFINGER01 pairs with BIPSNAME_LFINGER0DOWN, whose value is " L Finger01". The member
        /// names follow the bone-name suffix, while the constants say UP and DOWN.
        /// </summary>
        LFINGER01,
        LFINGER1,
        LFINGER11,
        LFINGER2,
        LFINGER21,

        LTHIGH,
        LCALF,
        LFOOT,

        RCLAVICLE,
        RUPPERARM,
        RFOREARM,
        RHAND,

        RFINGER0,
        RFINGER01,
        RFINGER1,
        RFINGER11,
        RFINGER2,
        RFINGER21,

        RTHIGH,
        RCALF,
        RFOOT,

        LENGTH,
    }

    /// <summary>
    /// The values 0 to 3 follow the BIPSNAMEEX_* order: left up, left down, right up, right down.
    /// LENGTH is 4.
    /// </summary>
    public enum BIPSNAMEINDEX_PCEX
    {
        TAGLIVAN_UP,
        TAGLIVAN_DOWN,
        TAGRIVAN_UP,
        TAGRIVAN_DOWN,
        LENGTH,
    }

    /// <summary>
    /// TAGHURT is 0 and TAGPOINT01 to TAGPOINT05 are 1 to 5, so LENGTH is 6. TAGHURT has the same
    /// value 0 as MODELTAGINDEX_PC.TAGHURT.
    /// </summary>
    public enum MODELTAGINDEX_NPC
    {
        TAGHURT = 0,

        TAGPOINT01,
        TAGPOINT02,
        TAGPOINT03,
        TAGPOINT04,
        TAGPOINT05,
        LENGTH,
    }

    /// <summary>
    /// TAGLSHIELD = 1 and TAGRSHIELD = 2 pair with the shield tag strings. TAGLHAND = 3 and
    /// TAGRHAND = 4 pair with MODELTAG_LWEAPON and MODELTAG_RWEAPON. LENGTH is 5.
    /// </summary>
    public enum MODELTAGINDEX_PC
    {
        TAGHURT = 0,		//?ïŋ―ïŋ―

        TAGLSHIELD,			//ïŋ―ïŋ―ïŋ―ïŋ―
        TAGRSHIELD,			//ïŋ―ïŋ―ïŋ―ïŋ―

        TAGLHAND,			//????
        TAGRHAND,			//????

        LENGTH				//?ïŋ―?ïŋ―ïŋ―ïŋ―
    }

    /// <summary>
    /// The eleven equipment slots run from 0 to 10, so LENGTH is 11.
    /// </summary>
    public enum PCEQUIPMENTPOS
    {
        HAIRTAG,        //ŨĒ??ïŋ―ïŋ―Ų§ïŋ―ïŋ―ïŋ―ïŋ―Ö·
        FACETAG,        //ŨĒ??ïŋ―á·ĻāŃŪĩüøïŋ―Öŋïŋ―ïŋ―ïŋ―Ô§?(ïŋ―ïŋ―ÖĶïŋ―?ÞŠïŋ―æ·Ī?ïŋ―Öĩïŋ―ìąŧïŋ―Š?ïŋ―ŨĶCemïŋ―ïŋ―ïŋ―ïŋ―çķĒệäđïŋ―?Ö·)
        BACKTAG,        //ŨĒ??Õļ?åŋĢāïŋ―ïŋ―ģ??ā°Ņęĩāïŋ―Ö·
        RIDETAG,        //ŨĒ??ïŋ―åļËąŊde?Ö·
        SUITTAG,        //ŨĒ??ïŋ―ïŋ―ïŋ―ïŋ―Ë§?ïŋ―ïŋ―łĖĶïŋ―ïŋ―Ä·ïŋ―Ö·
        SHIELDLEFTTAG,  //ŨĒ??ïŋ―ïŋ― ïŋ―ïŋ―Ö· ïŋ―ïŋ―ïŋ―ïŋ―ïŋ―
        SHIELDRIGHTTAG, //ŨĒ??ïŋ―ïŋ― ïŋ―ïŋ―Ö· ïŋ―ïŋ―ïŋ―ïŋ―ïŋ―
        WEAPONLEFTTAG,  //ŨĒ??ïŋ―ïŋ―ïŋ―ïŋ―ïŋ―(ïŋ―ïŋ―Öĩïŋ―ïŋ―Äŋïŋ―Ö·)
        WEAPONRIGHTTAG, //ŨĒ??ïŋ―ïŋ―ïŋ―ïŋ―ïŋ―(ïŋ―ïŋ―Öĩïŋ―ïŋ―Äŋïŋ―Ö·)
        WRISTLEFTTAG,   //ŨĒ??ïŋ―ïŋ―ïŋ―ïŋ―ïŋ―(ïŋ―ïŋ―Öĩïŋ―ïŋ―Äŋïŋ―Ö·)
        WRISTRIGHTTAG,  //ŨĒ??ïŋ―ïŋ―ïŋ―ïŋ―ïŋ―(ïŋ―ïŋ―Öĩïŋ―ïŋ―Äŋïŋ―Ö·)
        LENGTH,         //ïŋ―?ïŋ―ïŋ―ïŋ―
    };
    #endregion

    #region ŨĪïŋ―ïŋ―ïŋ―ïŋ―úąūïŋ―Éŋïŋ― Job chartlet.xml ×ßŋïŋ―??ïŋ―ïŋ―
    /// <summary>
    /// Jobs are numbered from 1. JOB_TYPE_BEGIN and JOB_TYPE_J01 are both 1, and J34 and LENGTH are
    /// both 34, so a loop over every job runs from BEGIN to LENGTH inclusive, and 0 is not a job.
    /// Because two names share each of the values 1 and 34, converting either value to a name can
    /// return either alias.
    /// </summary>
    public enum JOBS
    {
        JOB_TYPE_BEGIN = 1,
        JOB_TYPE_J01 = 1,		//ïŋ―ïŋ―Ę§ïŋ―ïŋ― ?
        JOB_TYPE_J02,			//Ę·ïŋ―ïŋ―ïŋ―ïŋ― ?
        JOB_TYPE_J03,			//ïŋ―ïŋ―?ïŋ―ïŋ― ?
        JOB_TYPE_J04,			//ŨĢŨĒ?ïŋ―ïŋ― ?
        JOB_TYPE_J05,			//?????? ?
        JOB_TYPE_J06,			//ïŋ―ïŋ―ŦŌĪ?ïŋ―ïŋ― ?
        JOB_TYPE_J07,			//?ïŋ―ïŋ― ?
        JOB_TYPE_J08,			//?ïŋ―ïŋ― ?
        JOB_TYPE_J09,			//ïŋ―ïŋ―ïŋ―ïŋ― ?
        JOB_TYPE_J10,			//?Šŋïŋ―ïŋ―Å· ?      12080
        JOB_TYPE_J11,			//ïŋ―ïŋ―ïŋ―ïŋ―ïŋ― ?
        JOB_TYPE_J12,			//ïŋ―ïŋ―ïŋ―ïŋ― ?
        JOB_TYPE_J13,			//ïŋ―ïŋ―ïŋ―ïŋ― ?
        JOB_TYPE_J14,			//ïŋ―ïŋ―Öŋ ?
        JOB_TYPE_J15,			//ïŋ―ïŋ―ÐĢ ?
        JOB_TYPE_J16,			//ïŋ―ïŋ―ïŋ―ïŋ― ?
        JOB_TYPE_J17,			//Ļïŋ―Ëū ?
        JOB_TYPE_J18,			//ïŋ―? ?
        JOB_TYPE_J19,			//ïŋ―? ?
        JOB_TYPE_J20,			//Éŧïŋ―? ?
        JOB_TYPE_J21,			//ïŋ―ïŋ― ?
        JOB_TYPE_J22,			//ïŋ―ïŋ―ïŋ―ïŋ― ?
        JOB_TYPE_J23,			//?ïŋ―ïŋ―ïŋ― ?
        JOB_TYPE_J24,			//?ïŋ― ?
        JOB_TYPE_J25,			//ŨĒïŋ―ïŋ― ?
        JOB_TYPE_J26,			//ïŋ―ïŋ―ïŋ―ïŋ― ?
        JOB_TYPE_J27,			//ïŋ―ïŋ―ïŋ―ïŋ― ?
        JOB_TYPE_J28,			//ïŋ―ÕĻïŋ―ïŋ― ?
        JOB_TYPE_J29,			//?ïŋ―ïŋ― ?
        JOB_TYPE_J30,			//ïŋ―? ?
        JOB_TYPE_J31,			//?Õ― ?
        JOB_TYPE_J32,			//ïŋ―? ?
        JOB_TYPE_J33,			//?ïŋ―? ?
        JOB_TYPE_J34,			//?ïŋ―? ?
        LENGTH = 34				//ïŋ―?ïŋ―ïŋ―ïŋ―
    }
    #endregion

    #region LoadResources ?Š

    /// <summary>
    /// FACE = 0 and BODY = 1 match MESHNAME_FACE and MESHNAME_BODY, and LENGTH is 2.
    /// </summary>
    public enum MESHNAME
    {
        FACE = 0,
        BODY,
        LENGTH
    };

    /// <summary>
    /// With LENGTH = 0 there are no tags, so an array sized by it is empty.
    /// </summary>
    public enum MESHTAG
    {
        LENGTH = 0  //ïŋ―?ïŋ―ïŋ―ïŋ―
    };

    /// <summary>
    /// DESTROY is 5 and comes after LENGTH = 4, so an array of LENGTH entries has no slot for it,
    /// and indexing with it is out of range.
    /// </summary>
    public enum SCRIPT_TYPE
    {
        CHARGE = 0,
        CAST,
        HIT,
        EFFECT,
        LENGTH,
        DESTROY
    };
    #endregion

    #region HdAni Effect.csïŋ―ïŋ―ïŋ―ïŋ―
    /// <summary>
    /// ïŋ―ïŋ―Â§ ?Ô·ïŋ―ïŋ―ïŋ―
    /// </summary>
    public enum EFFECTATTRIBUTES
    {
        /// <summary>
        /// Each value is its own bit (1, 2, 4, 8), so attributes combine with |, as in INVISIBLE |
        /// FREEZE = 5, and are tested with &amp;. The enum has no [Flags] attribute, so ToString on
        /// a combination prints the number.
        /// </summary>
        SP_ATTRIB_INVISIBLE = 1 ,							// ?ïŋ―É―
        SP_ATTRIB_MIRROR = 1 << 1 ,				            // ÏĩÉĮ ?ïŋ―Üē
        SP_ATTRIB_FREEZE = 1 << 2 ,				            // ?ïŋ―ïŋ―
        SP_ATTRIB_INIDLEABLE = 1 << 3 ,						// ?ïŋ―ïŋ―ïŋ―ïŋ―Čđïŋ―ïŋ― ïŋ―ïŋ―
    }
    /// <summary>
    /// ïŋ―ïŋ―Â§ ïŋ―ïŋ―ïŋ―Ôķïŋ―ïŋ―ïŋ―
    /// </summary>
    public enum EFFECTBEHAVIOUR
    {
        /// <summary>
        /// These are bits 0 to 14. The highest is 1 &lt;&lt; 14 = 16384, and all fifteen together
        /// make 32767.
        /// </summary>
        SP_BEHAVIOUR_MOVE = 1,							    // ?? ïŋ―ïŋ―ïŋ―ïŋ―(ïŋ―Ųķïŋ―ïŋ―ïŋ―ïŋ―ïŋ―Č·ïŋ―ïŋ―)
        SP_BEHAVIOUR_ROTATION = 1 << 1,						// ?ïŋ―×Š
        SP_BEHAVIOUR_FACETO = 1 << 2,						// ?ïŋ―ïŋ―ïŋ―ïŋ―
        SP_BEHAVIOUR_OBJECT = 1 << 3,						// ïŋ―ïŋ―ïŋ―ïŋ―Äŋ?ïŋ―?ïŋ―?usingtarget=trueïŋ―ïŋ―Į?ïŋ―

        SP_BEHAVIOUR_POS = 1 << 4,							// Ä·ïŋ―ïŋ―?,ïŋ―?pos ïŋ―ïŋ―ïŋ―ïŋ―
        SP_BEHAVIOUR_DIR = 1 << 5,							// Ä·ïŋ―ïŋ―ïŋ―,ïŋ―?dir ïŋ―ïŋ―ïŋ―ïŋ―
        SP_BEHAVIOUR_COLLIDESHADOW = 1 << 6 ,				// ïŋ―ïŋ―Úŧïŋ―ïŋ―
        SP_BEHAVIOUR_COLLIDETAG = 1 << 7 ,					// ïŋ―ïŋ―ïŋ―ïŋ― ?ïŋ―?ïŋ―ïŋ―Ö·

        SP_BEHAVIOUR_DESTROYSELF = 1 << 8 ,				    // ÃŋÖĄïŋ―ïŋ―ïŋ―éđĨïŋ―ïŋ― ïŋ―ïŋ―Ð§ïŋ―ïŋ―ïŋ―ïŋ―×Đïŋ―ïŋ― ïŋ―ïŋ―ïŋ―ïŋ―ïŋ―?
        SP_BEHAVIOUR_WITHSELF = 1 << 9 ,					// ïŋ―ïŋ―ïŋ―å·ķïŋ― ïŋ―ïŋ―ïŋ―?Ô·ïŋ―ïŋ―čąļ
        SP_BEHAVIOUR_WITHTARGET = 1 << 10 ,				    // ïŋ―ïŋ―ïŋ―å·ķÎŠĘą ïŋ―ïŋ―ïŋ―?ïŋ―ïŋ―Ôīïŋ―čąļ

        SP_BEHAVIOUR_SCALEBYCAMERA = 1 << 11 ,				// ïŋ―ïŋ―ïŋ―ÝĩÄķïŋ―Îŧïŋ―ïŋ―ïŋ―ïŋ―ÄąäīóĢŽïŋ―Îĩïŋ―?åķķČū  ?ąäŧŊ
        SP_BEHAVIOUR_LOOKINGAT = 1 << 12 ,					// Í§ïŋ―ïŋ― ?Ō§GViewPort
        SP_BEHAVIOUR_GRAVITY = 1 << 13 ,					// ïŋ―ïŋ―?ïŋ―??Ôĩïŋ―ïŋ―ĮĩÄŋïŋ―ÎŠĘąïŋ―äī
        SP_BEHAVIOUR_SHM = 1 << 14 ,										// ïŋ―ïŋ―Ð―?ïŋ―ïŋ―??(?Ô·ïŋ―ïŋ―ïŋ―ïŋ―ïŋ―Ōŧïŋ―ïŋ―ïŋ―ïŋ―Ðą?ïŋ―ïŋ―Į·ïŋ―ïŋ―ïŋ―ïŋ―Ōŧïŋ―ïŋ―?)
    };
    /// <summary>
    /// ïŋ―ïŋ―Â§ ïŋ―Ó¶ïŋ―ïŋ―ïŋ―ïŋ―ïŋ―
    /// </summary>
    public enum CHILDACTIONS
    {
        /// <summary>
        /// The child actions are bits 1, 2, 4, 8 and 16 and combine the same way as the effect
        /// behaviour bits.
        /// </summary>
        SP_CHILD_MOVE = 1,					            // ïŋ―ïŋ―ïŋ―ïŋ―
        SP_CHILD_DESTROY = 1 << 1,				        // ïŋ―ïŋ―ïŋ―ïŋ―
        SP_CHILD_ACTION = 1 << 2,		                // ïŋ―ïŋ―
        SP_CHILD_ROTATE = 1 << 3,						// ïŋ―ïŋ―×Š
        SP_CHILD_SCALE = 1 << 4,			            // ïŋ―ïŋ―ïŋ―ïŋ―//ïŋ―ïŋ―ïŋ―ïŋ― ïŋ―ïŋ―
    };

    #endregion ïŋ―ïŋ―Â§ÅĻ ïŋ―ïŋ―ïŋ―ïŋ―ïŋ―

    #region ?ïŋ―ïŋ―ïŋ―ïŋ―ŲĩÄķïŋ―ïŋ―ïŋ―
    /// <summary>
    /// ŨŠïŋ―ïŋ―ïŋ―ïŋ―ïŋ― ?ŨžÜ·ïŋ―ïŋ―
    /// </summary>
    public static class CLDEF
    {
        public const uint STRID_ATTACKCOMMAND = 100000000;
        public const int STANDARD_CHATBACKLINE = 100;
    }
    #endregion ?ïŋ―ïŋ―ïŋ―ïŋ―
}
