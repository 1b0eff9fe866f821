/*
 * Serializes ulong fields: Read ignores the old value and returns the decoded ulong, and Write
 * forwards to ProtoWriter.
 */
using System;
namespace ProtoBuf.Serializers
{
    internal sealed class UInt64Serializer : IProtoSerializer
    {
        private static readonly System.Type expectedType = typeof(ulong);
#region IProtoSerializer Members
        public Type ExpectedType{get{return expectedType;}}
        bool IProtoSerializer.RequiresOldValue{get{return false;}}
        bool IProtoSerializer.ReturnsValue{get{return true;}}

        public UInt64Serializer(ProtoBuf.Meta.TypeModel model) { }

        public object Read(object value, ProtoReader source)
        {
            return source.ReadUInt64();
        }
        /// <summary>
        /// value must be a boxed ulong, or the unboxing cast throws InvalidCastException.
        /// </summary>
        public void Write(object value, ProtoWriter dest)
        {
            ProtoWriter.WriteUInt64((ulong)value, dest);
        }
#endregion
    }
}
