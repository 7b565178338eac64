/*
 * Abstract base for event payloads, whose type also keys flag-only receivers; the nested box
 * overlaps int, float, byte and bool at offset zero.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace IxvoRa
{
    public abstract class EventData
    {
        protected EventData()
        {
        }

        [StructLayout(LayoutKind.Explicit)]
        public class BoxedValue
        {
            [FieldOffset( 0 )] public int IntValue;
            [FieldOffset( 0 )]
            public float FloatValue;

            [FieldOffset( 0 )]
            public byte ByteValue;

            [FieldOffset( 0 )]
            public bool BoolValue;

            /// <summary>
            /// The tag lies past the overlapping fields and must be set separately.
            /// </summary>
            [FieldOffset(4)]
            public eBoxedValueType Type;
        }
        public enum eBoxedValueType : byte
        {
            IntType,
            FloatType,
            BoolType,
            ByteType,
        }
    }
}
