/*
 * Reads and writes ushort values for protobuf-net. Read ignores its value argument and returns
 * what ProtoReader decodes.
 */
using System;
namespace ProtoBuf.Serializers
{
    internal class UInt16Serializer : IProtoSerializer
    {
        private static readonly System.Type expectedType = typeof(ushort);
#region IProtoSerializer Members
        public virtual System.Type ExpectedType{get{return expectedType;}}
        /// <summary>
        /// False because Read builds its result without the existing value.
        /// </summary>
        bool IProtoSerializer.RequiresOldValue{get{ return false; }}
        bool IProtoSerializer.ReturnsValue{get{ return true; }}

        public UInt16Serializer(ProtoBuf.Meta.TypeModel model) { }
        public virtual object Read(object value, ProtoReader source)
        {
            return source.ReadUInt16();
        }
        public virtual void Write(object value, ProtoWriter dest)
        {
            // Unboxing fails with InvalidCastException unless value is a boxed ushort.
            ProtoWriter.WriteUInt16((ushort)value, dest);
        }
#endregion
    }
}
