// Stand-in for the ZeroFormatter library: the formatter base the generated enum formatters extend
// and the little-endian BinaryUtil they read and write with.
using System;
using System.Buffers.Binary;

namespace ZeroFormatter {
    /// <summary>
    /// Empty in this stub; ZeroFormatter's DirtyTracker records whether a deserialized object has
    /// been changed.
    /// </summary>
    public class DirtyTracker {
    }
}

namespace ZeroFormatter.Formatters {
    public interface ITypeResolver {
    }

    public abstract class Formatter<TTypeResolver, T> where TTypeResolver : ITypeResolver, new() {
        public abstract int? GetLength ();
        public abstract int Serialize (ref byte[] bytes, int offset, T value);
        public abstract T Deserialize (ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize);
    }
}

namespace ZeroFormatter.Internal {
    public static class BinaryUtil {
        // Grows the buffer (or makes it) so it holds at least offset + appendLength bytes.
        public static void EnsureCapacity (ref byte[] bytes, int offset, int appendLength) {
            if (bytes == null || bytes.Length < offset + appendLength) {
                Array.Resize(ref bytes, offset + appendLength);
            }
        }

        public static int WriteBoolean (ref byte[] bytes, int offset, bool value) {
            return WriteSByte(ref bytes, offset, (sbyte)(value ? 1 : 0));
        }

        public static bool ReadBoolean (ref byte[] bytes, int offset) {
            return bytes[offset] != 0;
        }

        public static int WriteSByte (ref byte[] bytes, int offset, sbyte value) {
            EnsureCapacity(ref bytes, offset, 1);
            bytes[offset] = (byte)value;
            return 1;
        }

        public static sbyte ReadSByte (ref byte[] bytes, int offset) {
            return (sbyte)bytes[offset];
        }

        public static int WriteInt32 (ref byte[] bytes, int offset, int value) {
            EnsureCapacity(ref bytes, offset, 4);
            BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(offset), value);
            return 4;
        }

        public static int ReadInt32 (ref byte[] bytes, int offset) {
            return BinaryPrimitives.ReadInt32LittleEndian(bytes.AsSpan(offset));
        }
    }
}
