/*
 * Odin Serializer formatters for Vector2Int and Vector3Int, registered for the whole assembly.
 * Each formatter writes the integer components in x, y, z order through a shared int serializer
 * and reads them back in that same order. Read and Write must therefore stay matched.
 */
using Sirenix.Serialization;
using UnityEngine;

[assembly: RegisterFormatter(typeof(Sirenix.Serialization.Vector2IntFormatter))]
[assembly: RegisterFormatter(typeof(Sirenix.Serialization.Vector3IntFormatter))]

namespace Sirenix.Serialization
{
    public class Vector2IntFormatter : MinimalBaseFormatter<Vector2Int>
    {
        /// <summary>
        /// Fetched once per formatter type and reused for every value.
        /// </summary>
        private static readonly Serializer<int> Serializer = Sirenix.Serialization.Serializer.Get<int>();

        protected override void Read(ref Vector2Int value, IDataReader reader)
        {
            // Reads follow the written order, so swapping these lines would exchange x and y on
            // load.
            value.x = Serializer.ReadValue(reader);
            value.y = Serializer.ReadValue(reader);
        }

        protected override void Write(ref Vector2Int value, IDataWriter writer)
        {
            Serializer.WriteValue(value.x, writer);
            Serializer.WriteValue(value.y, writer);
        }
    }

    public class Vector3IntFormatter : MinimalBaseFormatter<Vector3Int>
    {
        private static readonly Serializer<int> Serializer = Sirenix.Serialization.Serializer.Get<int>();

        protected override void Read(ref Vector3Int value, IDataReader reader)
        {
            // Same pairing as the 2D formatter, with z read third to match Write.
            value.x = Serializer.ReadValue(reader);
            value.y = Serializer.ReadValue(reader);
            value.z = Serializer.ReadValue(reader);
        }

        protected override void Write(ref Vector3Int value, IDataWriter writer)
        {
            Serializer.WriteValue(value.x, writer);
            Serializer.WriteValue(value.y, writer);
            Serializer.WriteValue(value.z, writer);
        }
    }

}
