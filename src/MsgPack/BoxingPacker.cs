/*
 * Converts boxed .NET values to and from MessagePack. Packing walks the object recursively through
 * a MsgPackWriter: null, the listed primitive types and strings are written directly, dictionaries
 * and arrays of KeyValuePair become maps, other arrays become arrays, and anything else throws
 * NotSupportedException. Unpacking reads one value per MsgPackReader.Read call and rebuilds boxed
 * numbers, bools, null, byte[] for raw data, object[] for arrays and Dictionary<object, object>
 * for maps, recursing into each element. Types are not kept exactly: a packed string comes back as
 * byte[], and a packed int[] comes back as object[].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace MsgPack
{
    public class BoxingPacker
    {
        /// <summary>
        /// Holds the open generic KeyValuePair&lt;,&gt; definition. The static constructor builds
        /// it once, so array element types can be compared against it without rebuilding it on
        /// every Pack call.
        /// </summary>
        private static Type KeyValuePairDefinitionType;

        static BoxingPacker()
        {
            KeyValuePairDefinitionType = typeof(KeyValuePair<object, object>).GetGenericTypeDefinition();
        }

        /// <summary>
        /// Creates a new MsgPackWriter over the given stream on each call and writes one complete
        /// value to it.
        /// </summary>
        public void Pack(Stream strm, object o)
        {
            var writer = new MsgPackWriter(strm);
            Pack(writer, o);
        }

        /// <summary>
        /// Packs into a temporary MemoryStream and returns a new array copied from everything
        /// written to it.
        /// </summary>
        public byte[] Pack(object o)
        {
            using (var mem = new MemoryStream())
            {
                Pack(mem, o);
                return mem.ToArray();
            }
        }

        private void Pack(MsgPackWriter writer, object o)
        {
            if (o == null)
            {
                writer.WriteNil();
                return;
            }

            var type = o.GetType();

            // IsPrimitive is also true for char, IntPtr and UIntPtr. None of the branches below
            // matches them, so they reach the final else and throw.
            if (type.IsPrimitive)
            {
                if (type.Equals(typeof(int)))
                {
                    writer.Write((int)o);
                }
                else if (type.Equals(typeof(uint)))
                {
                    writer.Write((uint)o);
                }
                else if (type.Equals(typeof(float)))
                {
                    writer.Write((float)o);
                }
                else if (type.Equals(typeof(double)))
                {
                    writer.Write((double)o);
                }
                else if (type.Equals(typeof(long)))
                {
                    writer.Write((long)o);
                }
                else if (type.Equals(typeof(ulong)))
                {
                    writer.Write((ulong)o);
                }
                else if (type.Equals(typeof(bool)))
                {
                    writer.Write((bool)o);
                }
                else if (type.Equals(typeof(byte)))
                {
                    writer.Write((byte)o);
                }
                else if (type.Equals(typeof(sbyte)))
                {
                    writer.Write((sbyte)o);
                }
                else if (type.Equals(typeof(short)))
                {
                    writer.Write((short)o);
                }
                else if (type.Equals(typeof(ushort)))
                {
                    writer.Write((ushort)o);
                }
                else
                {
                    throw new NotSupportedException();
                }
                return;
            }

            // Strings are written as raw UTF-8 bytes and unpack as byte[].
            if (type.Equals(typeof(string)))
            {
                writer.Write((string)o);
                return;
            }

            // The dictionary check runs before the array check. The header holds Count and is
            // followed by key-then-value pairs, so a reader must consume exactly Count pairs.
            var dictionary = o as IDictionary;
            if (dictionary != null)
            {
                writer.WriteMapHeader(dictionary.Count);
                foreach (DictionaryEntry kvp in dictionary)
                {
                    Pack(writer, kvp.Key);
                    Pack(writer, kvp.Value);
                }
                return;
            }

            if (type.IsArray)
            {
                var arr = (Array)o;
                var elementType = type.GetElementType();
                // An array of any KeyValuePair<K,V> is written as a map. Key and Value are read by
                // reflection because the element's generic arguments are only known at run time.
                if (
                    elementType.IsGenericType &&
                    elementType.GetGenericTypeDefinition().Equals(KeyValuePairDefinitionType)
                ) {
                    var keyProperty = elementType.GetProperty("Key");
                    var valueProperty = elementType.GetProperty("Value");
                    writer.WriteMapHeader(arr.Length);
                    for (int i = 0; i < arr.Length; i++)
                    {
                        var item = arr.GetValue(i);
                        Pack(writer, keyProperty.GetValue(item, null));
                        Pack(writer, valueProperty.GetValue(item, null));
                    }
                    return;
                }

                // Every other array, byte[] included, becomes a plain array of elements packed one
                // by one. For example, a byte[] of length 3 gives an array header of 3 followed by
                // three integers, not raw data.
                writer.WriteArrayHeader(arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    Pack(writer, arr.GetValue(i));
                }
                return;
            }

            // Any other object has no MessagePack form here; writing nothing would leave the
            // enclosing header's count wrong.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads exactly one top-level value from the stream. Nested containers are read by the
        /// recursive private overload.
        /// </summary>
        public object Unpack(Stream strm)
        {
            var reader = new MsgPackReader(strm);
            return Unpack(reader);
        }

        /// <summary>
        /// The MemoryStream exposes only the size bytes that start at offset, so the reader cannot
        /// see data outside that window.
        /// </summary>
        public object Unpack(byte[] buf, int offset, int size)
        {
            using (var mem = new MemoryStream(buf, offset, size))
            {
                return Unpack(mem);
            }
        }

        public object Unpack(byte[] buf)
        {
            return Unpack(buf, 0, buf.Length);
        }

        private object Unpack(MsgPackReader reader)
        {
            // A false result from Read is turned into FormatException, and no partial value is
            // returned.
            if (!reader.Read())
            {
                throw new FormatException();
            }

            switch (reader.Type)
            {
                // All of these encodings come from ValueSigned, and only Int64 uses ValueSigned64.
                // The boxed type therefore follows the encoding that was read, not the type that
                // was first packed.
                case TypePrefixes.Int8:
                case TypePrefixes.Int16:
                case TypePrefixes.Int32:
                case TypePrefixes.NegativeFixNum:
                case TypePrefixes.PositiveFixNum:
                    return reader.ValueSigned;
                case TypePrefixes.Int64:
                    return reader.ValueSigned64;
                case TypePrefixes.UInt8:
                case TypePrefixes.UInt16:
                case TypePrefixes.UInt32:
                    return reader.ValueUnsigned;
                case TypePrefixes.UInt64:
                    return reader.ValueUnsigned64;
                case TypePrefixes.True:
                    return true;
                case TypePrefixes.False:
                    return false;
                case TypePrefixes.Float:
                    return reader.ValueFloat;
                case TypePrefixes.Double:
                    return reader.ValueDouble;
                case TypePrefixes.Nil:
                    return null;
                case TypePrefixes.Raw16:
                case TypePrefixes.Raw32:
                case TypePrefixes.FixRaw:
                    {
                        // Raw data of reader.Length bytes is copied into a new array. Strings
                        // therefore come back as byte[], which the caller has to decode.
                        var raw = new byte[reader.Length];
                        reader.ReadValueRaw(raw, 0, raw.Length);
                        return raw;
                    }
                case TypePrefixes.Array16:
                case TypePrefixes.Array32:
                case TypePrefixes.FixArray:
                    {
                        // Elements are unpacked recursively in order, so each level of nesting
                        // adds one frame to the call stack.
                        var arr = new object[reader.Length];
                        for (int i = 0; i < arr.Length; i++)
                        {
                            arr[i] = Unpack(reader);
                        }
                        return arr;
                    }
                case TypePrefixes.Map16:
                case TypePrefixes.Map32:
                case TypePrefixes.FixMap:
                    {
                        // Length is cast to int for both the capacity and the loop count.
                        // Dictionary.Add throws on a duplicate key and on a nil (null) key. Raw
                        // keys come back as byte[], which compare by reference, so two equal
                        // string keys do not collide.
                        var map = new Dictionary<object, object>((int)reader.Length);
                        var size = (int)reader.Length;
                        for (int i = 0; i < size; i++)
                        {
                            var key = Unpack(reader);
                            var value = Unpack(reader);
                            map.Add(key, value);
                        }
                        return map;
                    }
                // Any type prefix not listed above is rejected with FormatException.
                default:
                    throw new FormatException();
            }
        }
    }
}
