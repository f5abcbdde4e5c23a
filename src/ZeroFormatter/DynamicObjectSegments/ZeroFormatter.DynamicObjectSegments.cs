/*
 * Provides fixed-width binary formatters and equality comparers for a set of enum types and their
 * nullable forms, with the three listed compiler warnings turned off for the whole file and
 * restored at its end. Each formatter derives from Formatter<TTypeResolver, T> and uses BinaryUtil
 * to write the enum's numeric value into a byte array at an offset the caller gives, then reads it
 * back from the same place. GetLength reports a constant size, so a caller can lay out slots
 * before serializing. Plain formatters store a 4-byte int32, except Sex, which uses a single
 * sbyte. Nullable formatters put one boolean flag byte before that payload, giving 5 or 2 bytes,
 * and report the full width whether or not a value is present. No type has fields, so the
 * formatters and comparers keep no state between calls.
 */
#pragma warning disable 168
#pragma warning disable 219
#pragma warning disable 618
namespace ZeroFormatter.DynamicObjectSegments
{
    using System;
    using System.Collections.Generic;

    using global::System.Linq;
    using global::ZeroFormatter.Formatters;


    /// <summary>
    /// Stores a MyGlobal? as a 5-byte slot: a flag byte at offset, then the enum's int32 value at
    /// offset + 1. For example, at offset 10 the flag sits at byte 10, the value fills bytes 11 to
    /// 14, and the next slot starts at 15.
    /// </summary>
    public class NullableMyGlobalFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::MyGlobal>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public NullableMyGlobalFormatter()
        {
        }


        /// <summary>
        /// The size is 1 flag byte plus 4 int32 bytes, and it is the same for null and non-null
        /// values, so callers can treat the slot as fixed-width.
        /// </summary>
        public override int? GetLength() { return 5; }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::MyGlobal> value)
        {
            // The flag goes first so that Deserialize can decide from that byte alone whether
            // bytes offset + 1 to offset + 4 hold a value.
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // The enum is cast to int before writing, so a value of 3 is stored as the int32 3
                // at offset + 1.
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // When the value is absent, no payload is written, but EnsureCapacity is passed
                // the slot's end (offset + 5). Both branches therefore target the same 5-byte span
                // that the return value below claims.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            // Returns the constant 5 on both branches, to match GetLength, so the caller's next
            // offset is always offset + 5.
            return 5;
        }

        public override global::System.Nullable<global::MyGlobal> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // byteSize is set before the early return, so a null slot also tells the caller to
            // skip all 5 bytes.
            byteSize = 5;
            var hasValue = global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset);
            if (!hasValue)
            {
                // A false flag gives a Nullable with no value, and the four payload bytes are
                // never read.
                return default(global::System.Nullable<global::MyGlobal>);
            }

            // The int32 is cast straight back to the enum. C# enum casts do not check the value,
            // so a stored number with no named member still comes back as that number.
            return (global::MyGlobal)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

namespace ZeroFormatter.DynamicObjectSegments
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Compares MyGlobal values by their enum value and hashes them as their int cast. Equal values
    /// therefore always hash alike; for example, a value of 7 hashes to 7.
    /// </summary>
    public class MyGlobalEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::MyGlobal>
    {
        public MyGlobalEqualityComparer()
        {

        }

        public bool Equals(global::MyGlobal x, global::MyGlobal y)
        {
            return x == y;
        }

        public int GetHashCode(global::MyGlobal x)
        {
            return (int)x;
        }
    }
}

namespace ZeroFormatter.DynamicObjectSegments.Sandbox.Shared
{
    using System;
    using System.Collections.Generic;

    using global::System.Linq;
    using global::ZeroFormatter.Formatters;


    /// <summary>
    /// Stores a StandardEnum as a bare 4-byte int32 at offset. There is no flag, because the value
    /// cannot be null.
    /// </summary>
    public class StandardEnumFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Sandbox.Shared.StandardEnum>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public StandardEnumFormatter()
        {
        }


        /// <summary>
        /// Four bytes, the width of the int32 that Serialize writes and Deserialize reads.
        /// </summary>
        public override int? GetLength() { return 4; }

        public override int Serialize(ref byte[] bytes, int offset, global::Sandbox.Shared.StandardEnum value)
        {
            // Returns whatever count WriteInt32 reports. Deserialize and GetLength both assume 4,
            // so the three must stay in agreement.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Sandbox.Shared.StandardEnum Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // The width is fixed, so byteSize needs no look at the data.
            byteSize = 4;
            // Reads the int32 at offset and casts it to the enum; a stored 2 comes back as the
            // member whose value is 2.
            return (global::Sandbox.Shared.StandardEnum)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    public class NullableStandardEnumFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::Sandbox.Shared.StandardEnum>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public NullableStandardEnumFormatter()
        {
        }


        public override int? GetLength() { return 5; }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::Sandbox.Shared.StandardEnum> value)
        {
            // The flag byte is written on both branches, so the first byte of the slot always
            // states whether a value follows.
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Only the null branch calls EnsureCapacity, passing the slot's end, offset + 5.
                // The value branch reaches that end through its own int32 write.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            // Constant return, so an array of these slots advances 5 bytes per element whether or
            // not it holds nulls.
            return 5;
        }

        public override global::System.Nullable<global::Sandbox.Shared.StandardEnum> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // The flag is read first, and the payload at offset + 1 is read only when the flag is
            // true.
            var hasValue = global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset);
            if (!hasValue)
            {
                return default(global::System.Nullable<global::Sandbox.Shared.StandardEnum>);
            }

            return (global::Sandbox.Shared.StandardEnum)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Equality and hash come straight from the numeric StandardEnum value. Two values compare
    /// equal exactly when their numbers match.
    /// </summary>
    public class StandardEnumEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Sandbox.Shared.StandardEnum>
    {
        public StandardEnumEqualityComparer()
        {

        }

        public bool Equals(global::Sandbox.Shared.StandardEnum x, global::Sandbox.Shared.StandardEnum y)
        {
            return x == y;
        }

        public int GetHashCode(global::Sandbox.Shared.StandardEnum x)
        {
            return (int)x;
        }
    }

    /// <summary>
    /// Nullable formatter for InnerClassA.InnerEnum, using the shared 5-byte layout: a flag byte,
    /// then the int32 at offset + 1.
    /// </summary>
    public class NullableInnerClassA_InnerEnumFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::Sandbox.Shared.InnerClassA.InnerEnum>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public NullableInnerClassA_InnerEnumFormatter()
        {
        }


        public override int? GetLength() { return 5; }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::Sandbox.Shared.InnerClassA.InnerEnum> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Null case: no int32 is written, but the call names offset + 5 as the slot end,
                // so the slot size stays at the 5 reported below.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::System.Nullable<global::Sandbox.Shared.InnerClassA.InnerEnum> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Reports 5 even when the flag says null, so a caller reading a sequence stays aligned
            // with the slots that Serialize laid out.
            byteSize = 5;
            var hasValue = global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset);
            if (!hasValue)
            {
                return default(global::System.Nullable<global::Sandbox.Shared.InnerClassA.InnerEnum>);
            }

            return (global::Sandbox.Shared.InnerClassA.InnerEnum)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Comparer for InnerClassA.InnerEnum. It uses == for Equals and the int cast as the hash, so a
    /// value of 4 hashes to 4.
    /// </summary>
    public class InnerClassA_InnerEnumEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Sandbox.Shared.InnerClassA.InnerEnum>
    {
        public InnerClassA_InnerEnumEqualityComparer()
        {

        }

        public bool Equals(global::Sandbox.Shared.InnerClassA.InnerEnum x, global::Sandbox.Shared.InnerClassA.InnerEnum y)
        {
            return x == y;
        }

        public int GetHashCode(global::Sandbox.Shared.InnerClassA.InnerEnum x)
        {
            return (int)x;
        }
    }

    /// <summary>
    /// Nullable formatter for InnerClassB.InnerEnum. Its layout is the same as the InnerClassA one,
    /// but it is a separate class because the enum type differs.
    /// </summary>
    public class NullableInnerClassB_InnerEnumFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::Sandbox.Shared.InnerClassB.InnerEnum>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public NullableInnerClassB_InnerEnumFormatter()
        {
        }


        public override int? GetLength() { return 5; }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::Sandbox.Shared.InnerClassB.InnerEnum> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Null case: only the flag is written, and EnsureCapacity is given offset + 5 so
                // the slot matches the value case's width.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::System.Nullable<global::Sandbox.Shared.InnerClassB.InnerEnum> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            var hasValue = global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset);
            if (!hasValue)
            {
                return default(global::System.Nullable<global::Sandbox.Shared.InnerClassB.InnerEnum>);
            }

            // A true flag means bytes offset + 1 to offset + 4 hold the int32, which is cast back
            // to InnerClassB.InnerEnum.
            return (global::Sandbox.Shared.InnerClassB.InnerEnum)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Comparer for InnerClassB.InnerEnum that keys on the numeric value, in the same way as the
    /// other int-cast comparers here.
    /// </summary>
    public class InnerClassB_InnerEnumEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Sandbox.Shared.InnerClassB.InnerEnum>
    {
        public InnerClassB_InnerEnumEqualityComparer()
        {

        }

        public bool Equals(global::Sandbox.Shared.InnerClassB.InnerEnum x, global::Sandbox.Shared.InnerClassB.InnerEnum y)
        {
            return x == y;
        }

        public int GetHashCode(global::Sandbox.Shared.InnerClassB.InnerEnum x)
        {
            return (int)x;
        }
    }

    /// <summary>
    /// Writes an OutSideEnum as a bare 4-byte int32 at offset, with no null flag.
    /// </summary>
    public class OutSideEnumFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Sandbox.Shared.OutSideEnum>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public OutSideEnumFormatter()
        {
        }


        public override int? GetLength() { return 4; }

        public override int Serialize(ref byte[] bytes, int offset, global::Sandbox.Shared.OutSideEnum value)
        {
            // The byte count WriteInt32 returns is passed through, and it must equal the 4 assumed
            // by GetLength and Deserialize.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Sandbox.Shared.OutSideEnum Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Reads the 4 bytes at offset as an int32 and casts the result to OutSideEnum.
            return (global::Sandbox.Shared.OutSideEnum)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable OutSideEnum in 5 bytes: a flag byte, then the int32 value, with the same width
    /// reported for null and non-null.
    /// </summary>
    public class NullableOutSideEnumFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::Sandbox.Shared.OutSideEnum>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public NullableOutSideEnumFormatter()
        {
        }


        public override int? GetLength() { return 5; }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::Sandbox.Shared.OutSideEnum> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::System.Nullable<global::Sandbox.Shared.OutSideEnum> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // byteSize is fixed before the flag is inspected, so both return paths report 5.
            byteSize = 5;
            var hasValue = global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset);
            if (!hasValue)
            {
                return default(global::System.Nullable<global::Sandbox.Shared.OutSideEnum>);
            }

            return (global::Sandbox.Shared.OutSideEnum)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Comparer for OutSideEnum; Equals is enum ==, and the hash is the enum's value cast to int.
    /// </summary>
    public class OutSideEnumEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Sandbox.Shared.OutSideEnum>
    {
        public OutSideEnumEqualityComparer()
        {

        }

        public bool Equals(global::Sandbox.Shared.OutSideEnum x, global::Sandbox.Shared.OutSideEnum y)
        {
            return x == y;
        }

        public int GetHashCode(global::Sandbox.Shared.OutSideEnum x)
        {
            return (int)x;
        }
    }

    /// <summary>
    /// Writes an InsideEnum as a bare 4-byte int32 at offset.
    /// </summary>
    public class InsideEnumFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Sandbox.Shared.InsideEnum>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public InsideEnumFormatter()
        {
        }


        public override int? GetLength() { return 4; }

        public override int Serialize(ref byte[] bytes, int offset, global::Sandbox.Shared.InsideEnum value)
        {
            // The value is cast to int first; an InsideEnum of 5 becomes the int32 5 at offset to
            // offset + 3.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Sandbox.Shared.InsideEnum Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Sandbox.Shared.InsideEnum)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable InsideEnum in 5 bytes: the flag at offset and the int32 at offset + 1.
    /// </summary>
    public class NullableInsideEnumFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::Sandbox.Shared.InsideEnum>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public NullableInsideEnumFormatter()
        {
        }


        public override int? GetLength() { return 5; }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::Sandbox.Shared.InsideEnum> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Null branch: the payload is skipped, while offset + 5 is passed as the slot's
                // end to keep the fixed width.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::System.Nullable<global::Sandbox.Shared.InsideEnum> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            var hasValue = global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset);
            if (!hasValue)
            {
                return default(global::System.Nullable<global::Sandbox.Shared.InsideEnum>);
            }

            // The int32 at offset + 1 is cast back to InsideEnum only after the flag has been
            // checked as true.
            return (global::Sandbox.Shared.InsideEnum)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Comparer for InsideEnum that keys on the numeric value, so equal values always share a hash.
    /// </summary>
    public class InsideEnumEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Sandbox.Shared.InsideEnum>
    {
        public InsideEnumEqualityComparer()
        {

        }

        public bool Equals(global::Sandbox.Shared.InsideEnum x, global::Sandbox.Shared.InsideEnum y)
        {
            return x == y;
        }

        public int GetHashCode(global::Sandbox.Shared.InsideEnum x)
        {
            return (int)x;
        }
    }

    /// <summary>
    /// Writes a Sex value in a single byte as an sbyte, unlike the 4-byte enums above.
    /// </summary>
    public class SexFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Sandbox.Shared.Sex>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public SexFormatter()
        {
        }


        /// <summary>
        /// One byte, the width of the sbyte that Serialize writes and Deserialize reads.
        /// </summary>
        public override int? GetLength() { return 1; }

        public override int Serialize(ref byte[] bytes, int offset, global::Sandbox.Shared.Sex value)
        {
            // The enum is cast to sbyte, so the slot holds only values from -128 to 127; a value
            // of 1 is stored as the byte 0x01.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteSByte(ref bytes, offset, (sbyte)value);
        }

        public override global::Sandbox.Shared.Sex Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // The width is fixed at one byte, so byteSize is constant.
            byteSize = 1;
            // The byte at offset is read as an sbyte and cast back to Sex.
            return (global::Sandbox.Shared.Sex)global::ZeroFormatter.Internal.BinaryUtil.ReadSByte(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable Sex in 2 bytes: a flag at offset and the sbyte at offset + 1. At offset 0, the next
    /// slot starts at 2.
    /// </summary>
    public class NullableSexFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::Sandbox.Shared.Sex>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public NullableSexFormatter()
        {
        }


        /// <summary>
        /// One flag byte plus one sbyte, so 2 bytes rather than the 5 used by the int32 nullable
        /// formatters.
        /// </summary>
        public override int? GetLength() { return 2; }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::Sandbox.Shared.Sex> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // The payload goes at offset + 1, directly after the flag, as an sbyte.
                global::ZeroFormatter.Internal.BinaryUtil.WriteSByte(ref bytes, offset + 1, (sbyte)value.Value);
            }
            else
            {
                // This uses offset + 2 rather than offset + 5, because this slot is only 2 bytes
                // wide.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 2);
            }

            return 2;
        }

        public override global::System.Nullable<global::Sandbox.Shared.Sex> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Must match the 2 returned by Serialize and GetLength, or a caller reading a sequence
            // would land mid-slot.
            byteSize = 2;
            var hasValue = global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset);
            if (!hasValue)
            {
                return default(global::System.Nullable<global::Sandbox.Shared.Sex>);
            }

            // Reads the single sbyte after the flag and casts it to Sex.
            return (global::Sandbox.Shared.Sex)global::ZeroFormatter.Internal.BinaryUtil.ReadSByte(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Compares Sex values through their int casts and builds the hash from two shifted copies of
    /// that int.
    /// </summary>
    public class SexEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Sandbox.Shared.Sex>
    {
        public SexEqualityComparer()
        {

        }

        public bool Equals(global::Sandbox.Shared.Sex x, global::Sandbox.Shared.Sex y)
        {
            // Both sides are cast to int, which gives the same result as comparing the enum values
            // directly.
            return (int)x == (int)y;
        }

        public int GetHashCode(global::Sandbox.Shared.Sex x)
        {
            // XOR-ing the value with itself shifted left by 8 places its bits in two bytes: 1
            // hashes to 1 ^ 256 = 257 and 2 to 2 ^ 512 = 514. Equal values still give equal
            // hashes.
            return (int)x ^ ((int)x << 8);
        }
    }

    /// <summary>
    /// Writes a CharacterType as a bare 4-byte int32 at offset.
    /// </summary>
    public class CharacterTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Sandbox.Shared.CharacterType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public CharacterTypeFormatter()
        {
        }


        public override int? GetLength() { return 4; }

        public override int Serialize(ref byte[] bytes, int offset, global::Sandbox.Shared.CharacterType value)
        {
            // The returned count comes from WriteInt32, while Deserialize fixes byteSize at 4.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Sandbox.Shared.CharacterType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Sandbox.Shared.CharacterType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable CharacterType in the 5-byte layout: a flag, then the int32 value.
    /// </summary>
    public class NullableCharacterTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::Sandbox.Shared.CharacterType>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public NullableCharacterTypeFormatter()
        {
        }


        public override int? GetLength() { return 5; }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::Sandbox.Shared.CharacterType> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Null case: only the flag is written, and offset + 5 is passed as the slot end.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::System.Nullable<global::Sandbox.Shared.CharacterType> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            var hasValue = global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset);
            if (!hasValue)
            {
                return default(global::System.Nullable<global::Sandbox.Shared.CharacterType>);
            }

            // The int32 read at offset + 1 is cast to CharacterType whether or not it names a
            // declared member.
            return (global::Sandbox.Shared.CharacterType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Comparer for CharacterType; Equals is enum ==, and the hash is the int cast.
    /// </summary>
    public class CharacterTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Sandbox.Shared.CharacterType>
    {
        public CharacterTypeEqualityComparer()
        {

        }

        public bool Equals(global::Sandbox.Shared.CharacterType x, global::Sandbox.Shared.CharacterType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Sandbox.Shared.CharacterType x)
        {
            return (int)x;
        }
    }
}

namespace ZeroFormatter.DynamicObjectSegments.Sandbox.Shared.Bar
{
    using System;
    using System.Collections.Generic;

    using global::System.Linq;
    using global::ZeroFormatter.Formatters;


    /// <summary>
    /// Nullable MogeMoge in the shared 5-byte layout: a flag at offset and the int32 at offset + 1.
    /// </summary>
    public class NullableMogeMogeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::Sandbox.Shared.Bar.MogeMoge>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public NullableMogeMogeFormatter()
        {
        }


        /// <summary>
        /// Fixed at 5 for both null and non-null values.
        /// </summary>
        public override int? GetLength() { return 5; }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::Sandbox.Shared.Bar.MogeMoge> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // Example: a MogeMoge of 9 at offset 0 gives a true flag at byte 0 and the int32 9
                // in bytes 1 to 4.
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::System.Nullable<global::Sandbox.Shared.Bar.MogeMoge> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            var hasValue = global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset);
            if (!hasValue)
            {
                return default(global::System.Nullable<global::Sandbox.Shared.Bar.MogeMoge>);
            }

            // The flag was true, so the four bytes after it are read as the int32 and cast back to
            // MogeMoge.
            return (global::Sandbox.Shared.Bar.MogeMoge)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Comparer for MogeMoge that keys on the numeric value.
    /// </summary>
    public class MogeMogeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Sandbox.Shared.Bar.MogeMoge>
    {
        public MogeMogeEqualityComparer()
        {

        }

        public bool Equals(global::Sandbox.Shared.Bar.MogeMoge x, global::Sandbox.Shared.Bar.MogeMoge y)
        {
            return x == y;
        }

        public int GetHashCode(global::Sandbox.Shared.Bar.MogeMoge x)
        {
            return (int)x;
        }
    }

    public class NullableMogeMoge2Formatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::Sandbox.Shared.Bar.MogeMoge2>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public NullableMogeMoge2Formatter()
        {
        }


        /// <summary>
        /// Five bytes, as with the other int32-backed nullable formatters.
        /// </summary>
        public override int? GetLength() { return 5; }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::Sandbox.Shared.Bar.MogeMoge2> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // No payload is written for null, but offset + 5 is passed so the slot stays 5
                // bytes wide.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::System.Nullable<global::Sandbox.Shared.Bar.MogeMoge2> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            var hasValue = global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset);
            if (!hasValue)
            {
                return default(global::System.Nullable<global::Sandbox.Shared.Bar.MogeMoge2>);
            }

            // The int32 is cast back to MogeMoge2 only on the true-flag path.
            return (global::Sandbox.Shared.Bar.MogeMoge2)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Comparer for MogeMoge2; a value of 7 hashes to 7, and two values are equal exactly when
    /// their numbers match.
    /// </summary>
    public class MogeMoge2EqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Sandbox.Shared.Bar.MogeMoge2>
    {
        public MogeMoge2EqualityComparer()
        {

        }

        public bool Equals(global::Sandbox.Shared.Bar.MogeMoge2 x, global::Sandbox.Shared.Bar.MogeMoge2 y)
        {
            return x == y;
        }

        public int GetHashCode(global::Sandbox.Shared.Bar.MogeMoge2 x)
        {
            return (int)x;
        }
    }
}
#pragma warning restore 168
#pragma warning restore 219
#pragma warning restore 618
