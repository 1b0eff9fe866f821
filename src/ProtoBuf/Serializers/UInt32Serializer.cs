/*
 * Serializes uint fields: Read ignores the old value and returns the decoded uint, and Write
 * forwards to ProtoWriter.
 */
using System;
namespace ProtoBuf.Serializers
{
    internal sealed class UInt32Serializer : IProtoSerializer
    {
        private static readonly System.Type expectedType = typeof(uint);

        public UInt32Serializer(ProtoBuf.Meta.TypeModel model) { }
#region IProtoSerializer Members
        public Type ExpectedType{get{return expectedType;}}
        bool IProtoSerializer.RequiresOldValue{get{return false;}}
        bool IProtoSerializer.ReturnsValue{get{return true;}}
        public object Read(object value, ProtoReader source)
        {
            return source.ReadUInt32();
        }
        /// <summary>
        /// value must be a boxed uint, or the unboxing cast throws InvalidCastException.
        /// </summary>
        public void Write(object value, ProtoWriter dest)
        {
            ProtoWriter.WriteUInt32((uint)value, dest);
        }
#endregion

    }
}
