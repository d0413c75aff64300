/*
 * Runs IEnumerator-based coroutines one step per Execute call, in ascending handle order.
 * StartCoroutine registers a routine under the next handle. Execute advances each live routine
 * once and drops those that finish or throw. CurrentCoroutine exposes the handle being stepped, so
 * a routine can stop itself. Yielding another IEnumerator runs it as a nested routine before the
 * caller resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TELRELIN.Coroutine
{
    public class CoroutineManager
    {
        /// <summary>
        /// Zero means no coroutine is stepping; it is set only inside Execute.
        /// </summary>
        private UInt32 m_uCurrentCoroutine = 0;
        SortedDictionary<UInt32, Coroutine> m_Dict = new SortedDictionary<uint, Coroutine>();
        /// <summary>
        /// Static, so handles are shared by every manager instance; it skips 0 on wrap-around
        /// because 0 is the "none" value.
        /// </summary>
        static UInt32 m_uHandle = 1;

        public UInt32 StartCoroutine(IEnumerator entryPoint)
        {
            if (m_uHandle == 0)
            {
                m_uHandle++;
            }
            m_Dict.Add(m_uHandle, new Coroutine(entryPoint));
            return m_uHandle++;
        }

        public void StopCoroutine(UInt32 handle)
        {
            m_Dict.Remove(handle);
        }

        public void StopCurrentCoroutine()
        {
            if (m_uCurrentCoroutine != 0)
            {
                StopCoroutine(m_uCurrentCoroutine);
            }
        }

        public bool HaveCoroutine(UInt32 handle)
        {
            Coroutine value;
            return m_Dict.TryGetValue(handle, out value);
        }

        public UInt32 GetCoroutineFrameCount(UInt32 handle)
        {
            Coroutine value;
            if (m_Dict.TryGetValue(handle, out value))
            {
                return value.m_uFrameCount;
            }
            // MaxValue signals a handle that is not registered.
            return UInt32.MaxValue;
        }

        public UInt32 CurrentCoroutine
        {
            get { return m_uCurrentCoroutine; }
        }

        public void Execute()
        {
            // Iterates over a copy so routines can start or stop others mid-pass; the ContainsKey
            // check skips any stopped earlier in the same pass.
            foreach (KeyValuePair<UInt32, Coroutine> pair in new SortedDictionary<uint, Coroutine>(m_Dict))
            {
                if (!m_Dict.ContainsKey(pair.Key))
                {
                    continue;
                }
                m_uCurrentCoroutine = pair.Key;
                try
                {
                    if (!pair.Value.Execute())
                    {
                        m_Dict.Remove(pair.Key);
                    }
                }
                catch (Exception e)
                {
                    // A throwing routine is logged and removed, and the remaining routines still
                    // run in this pass.
                    UnityEngine.Debug.LogException(e);
                    m_Dict.Remove(pair.Key);
                }
            }

            m_uCurrentCoroutine = 0;
        }

        protected class Coroutine
        {
            public Coroutine(IEnumerator entryPoint)
            {
                currentRoutine = entryPoint;
                this.m_uFrameCount = 0;
            }

            public UInt32 m_uFrameCount { get; private set; }

            private IEnumerator currentRoutine;
            private readonly Stack<IEnumerator> stackFrame = new Stack<IEnumerator>();
            public string m_Name = string.Empty;
            /// <summary>
            /// Each call steps the innermost routine once. A yielded IEnumerator is pushed as a
            /// child; when a child ends, its parent is restored but not advanced until the next
            /// call. For example, take a parent that yields a child which yields once: call 1
            /// pushes the child, call 2 steps it, call 3 pops back to the parent, and call 4
            /// resumes the parent. Returns false only when the outermost routine ends.
            /// </summary>
            public bool Execute()
            {
                m_uFrameCount++;

                if (currentRoutine.MoveNext())
                {
                    IEnumerator enumerator = currentRoutine.Current as IEnumerator;
                    if (enumerator != null)
                    {
                        stackFrame.Push(currentRoutine);
                        currentRoutine = enumerator;
                    }
                }
                else if (stackFrame.Count > 0)
                {
                    currentRoutine = stackFrame.Pop();
                }
                else
                {
                    return false;
                }

                return true;
            }
        }
    }
}
