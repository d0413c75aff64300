/*
 * Loads timed effect steps, each made of a start time, an effect type and eight integer
 * parameters. Steps are keyed so that all steps sharing an effect id sit in one band of 65536
 * keys. Load passes GetKeyFunc to the base loader, and Range(id) returns that band.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    public class _EFFECTDATA_ : _GAMEDATA_<_EFFECTDATA_>
    {
        /// <summary>
        /// Values are numbered from 1 in declaration order (Hit is 12, PlaySound 40, FadeScene 46)
        /// and the table stores them as bytes. Inserting or reordering members therefore changes
        /// what existing rows mean.
        /// </summary>
        public enum Type
        {
            AttackerJumpAttack = 1,
            AttackerAnimation,
            AttackerAtkCoordMove,
            AttackerDefCoordMove,
            AttackerWorldCoordMove,
            AttackerParabolaMove,
            AttackerBlur,

            DefenderScale,
            DefenderScaleEx,
            DefenderMove,
            DefenderReborn,

            Hit,

            CreateAttackerParticle,
            CreateDefenderParticle,
            CreateWorldParticle,

            ParticleRemove,
            ParticleFade,
            ParticleScale,
            ParticleMoveDir,
            ParticleTraceLinear,
            ParticleParabola,
            ParticleDrag,
            ParticleRotate,
            ParticlePause,
            ParticleAtkCoordMove,
            ParticleDefCoordMove,

            CreateAttackerModel,
            CreateDefenderModel,
            CreateWorldModel,

            ModelRemove,
            ModelFade,
            ModelScale,
            ModelMoveDir,
            ModelTraceLinear,
            ModelParabola,
            ModelDrag,
            ModelRotate,
            ModelAtkCoordMove,
            ModelDefCoordMove,

            PlaySound,
            EarthQuake,

            CameraLookAtAttacker,
            CameraRotate,
            CameraDistance,
            CameraReset,
            FadeScene,
        }


        public int nStartTime = GetInt("start_time");
        /// <summary>
        /// A byte of 0 or above 46 gives a value that names no member.
        /// </summary>
        public Type cType = (Type)GetByte("type");
        public int[] nParam = GetintToArray("param", 8);

        private static uint m_qLastKey = 0;
        protected static KeyFunc m_KeyFunc = new KeyFunc(GetKeyFunc);
        public static void Load(List<Hashtable> Data_list)
        {
            Load(Data_list, m_KeyFunc);
        }
        public static List<_EFFECTDATA_> Range(uint id)
        {
            // Id 5 covers keys 327680 to 393215.
            return RangeData(id * 65536, id * 65536 + 65535);
        }

        /// <summary>
        /// 实际上物品编号已经足够作为KEY， 此时时间则无足轻重
        /// </summary>
        private static bool GetKeyFunc(out uint key)
        {
            key = GetUInt("id") * 65536;
            if (key == 0)
                return false;

            // Within a run of adjacent rows with the same id, keys rise by one in row order, so
            // the step order in the table survives in the keys.
            if ((m_qLastKey / 65536) == (key / 65536))
            {
                key = (++m_qLastKey);
            }
            else
            {
                m_qLastKey = key;
            }

            return true;
        }
    }
	
}
