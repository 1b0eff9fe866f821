/*
 * Carries Uri values as strings by wrapping another serializer, the tail. Write sends AbsoluteUri
 * through the tail, and Read gets a string back from it and rebuilds a Uri.
 */
using System;

namespace ProtoBuf.Serializers
{
    sealed class UriDecorator : ProtoDecoratorBase
    {
        private static readonly Type expectedType = typeof(Uri);

        public UriDecorator(ProtoBuf.Meta.TypeModel model, IProtoSerializer tail) : base(tail) { }
        public override Type ExpectedType { get {return expectedType;}}
        public override bool RequiresOldValue { get{ return false; }}
        public override bool ReturnsValue { get { return true; }}
        public override void Write(object value, ProtoWriter dest)
        {
            Tail.Write(((Uri)value).AbsoluteUri, dest);
        }
        public override object Read(object value, ProtoReader source)
        {
            string s = (string)Tail.Read(null, source);
            // An empty string decodes to null. A non-empty string that is not an absolute URI
            // makes the Uri constructor throw.
            return s.Length == 0 ? null : new Uri(s);
        }
    }
}
