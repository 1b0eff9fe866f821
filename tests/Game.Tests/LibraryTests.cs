/*
 * Checks small library pieces: the byte order of BitConverterBigEndian, Assertion.Check and Log
 * writing to the engine log, and protobuf-net serializers written and read back through
 * ProtoWriter and ProtoReader. The constructor hooks the engine log into logs and Dispose unhooks
 * it. Since xUnit makes a new instance per test, each test starts with an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using ProtoBuf.Serializers;
using UnityEngine;
using Xunit;

public class LibraryTests : IDisposable
{
	readonly List<(string text, LogType type)> logs = new List<(string, LogType)>();
	readonly Application.LogCallback hook;

	public LibraryTests()
	{
		hook = (text, stack, type) => logs.Add((text, type));
		Application.logMessageReceived += hook;
	}

	public void Dispose() { Application.logMessageReceived -= hook; }

	[Fact]
	public void BitConverterBigEndianWritesNetworkOrderForEachOverload()
	{
		// The most significant byte comes first. For example, 0x01020304 gives 1, 2, 3, 4,
		// (short)-2 gives 0xFF 0xFE, and 1f gives its IEEE bits 0x3F800000.
		Assert.Equal(new byte[] { 1, 2, 3, 4 }, BitConverterBigEndian.GetBytes(0x01020304));
		Assert.Equal(new byte[] { 0xFF, 0xFE }, BitConverterBigEndian.GetBytes((short)-2));
		Assert.Equal(new byte[] { 0x12, 0x34 }, BitConverterBigEndian.GetBytes((ushort)0x1234));
		Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, BitConverterBigEndian.GetBytes(0xDEADBEEFu));
		Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 1, 2 }, BitConverterBigEndian.GetBytes(0x0102L));
		Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 }, BitConverterBigEndian.GetBytes(0x0100000000000000UL));
		Assert.Equal(new byte[] { 0, 0x41 }, BitConverterBigEndian.GetBytes('A'));
		Assert.Equal(new byte[] { 0x3F, 0x80, 0, 0 }, BitConverterBigEndian.GetBytes(1f));
		Assert.Equal(new byte[] { 0x3F, 0xF0, 0, 0, 0, 0, 0, 0 }, BitConverterBigEndian.GetBytes(1d));
		Assert.Equal(new byte[] { 1 }, BitConverterBigEndian.GetBytes(true));
	}

	[Fact]
	public void AssertionCheckReturnsConditionAndLogsOnlyAFailureWithAMessage()
	{
		// Only a failed check with a message is logged, as an Error with its arguments formatted
		// in: "bad item 42".
		Assert.True(Assertion.Check(true, "never {0}", 1));
		Assert.False(Assertion.Check(false));
		Assert.Empty(logs);
		Assert.False(Assertion.Check(false, "bad item {0}", 42));
		Assert.Equal(("bad item 42", LogType.Error), Assert.Single(logs));
	}

	[Fact]
	public void LogSendsMessagesAndErrorsToTheEngineLog()
	{
		Log.Out("hello");
		Log.OutError("broken", null);
		Assert.Equal(new[] { ("hello", LogType.Log), ("broken", LogType.Error) }, logs);
	}

	// the string serializer the real model would hand to UriDecorator
	class StringTail : IProtoSerializer
	{
		public Type ExpectedType { get { return typeof(string); } }
		public bool RequiresOldValue { get { return false; } }
		public bool ReturnsValue { get { return true; } }
		public void Write(object value, ProtoWriter dest) { ProtoWriter.WriteString((string)value, dest); }
		/// <summary>
		/// value is ignored, matching RequiresOldValue false; the string is read from the reader's
		/// position.
		/// </summary>
		public object Read(object value, ProtoReader source) { return source.ReadString(); }
	}

	/// <summary>
	/// Writes one field numbered 1 with the given wire type, rewinds, then reads the header and the
	/// value back. reader lets a different serializer read what serializer wrote.
	/// </summary>
	static object RoundTrip(IProtoSerializer serializer, WireType wire, object value, IProtoSerializer reader = null)
	{
		var stream = new MemoryStream();
		using (var writer = new ProtoWriter(stream, null, null))
		{
			ProtoWriter.WriteFieldHeader(1, wire, writer);
			serializer.Write(value, writer);
			// Close flushes the writer into the stream before it is rewound.
			writer.Close();
		}
		stream.Position = 0;
		using (var source = new ProtoReader(stream, null, null))
		{
			Assert.Equal(1, source.ReadFieldHeader());
			return (reader ?? serializer).Read(null, source);
		}
	}

	[Fact]
	public void UnsignedSerializersRoundTripTheirFullRange()
	{
		Assert.Equal(ushort.MaxValue, RoundTrip(new UInt16Serializer(null), WireType.Variant, ushort.MaxValue));
		Assert.Equal(uint.MaxValue, RoundTrip(new UInt32Serializer(null), WireType.Variant, uint.MaxValue));
		Assert.Equal(ulong.MaxValue, RoundTrip(new UInt64Serializer(null), WireType.Variant, ulong.MaxValue));
		// 5 is a boxed int, and unboxing it as ushort throws InvalidCastException.
		Assert.Throws<InvalidCastException>(() => RoundTrip(new UInt16Serializer(null), WireType.Variant, 5));
	}

	[Fact]
	public void UriDecoratorRoundTripsAbsoluteUrisAndReadsEmptyAsNull()
	{
		var uri = new UriDecorator(null, new StringTail());
		var address = new Uri("http://127.0.0.1:8080/a?b=1");
		Assert.Equal(address, RoundTrip(uri, WireType.String, address));
		// An empty string written plainly comes back as null when read through the decorator.
		Assert.Null(RoundTrip(new StringTail(), WireType.String, "", uri));
	}
}
