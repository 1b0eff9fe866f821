// Base of the serializers that convert a value and hand it on to an inner (Tail) serializer.
using System;

namespace ProtoBuf.Serializers {
	internal abstract class ProtoDecoratorBase : IProtoSerializer {
		protected readonly IProtoSerializer Tail;

		protected ProtoDecoratorBase(IProtoSerializer tail) {
			Tail = tail;
		}

		public abstract Type ExpectedType { get; }
		public abstract bool RequiresOldValue { get; }
		public abstract bool ReturnsValue { get; }
		public abstract void Write(object value, ProtoWriter dest);
		public abstract object Read(object value, ProtoReader source);
	}
}
