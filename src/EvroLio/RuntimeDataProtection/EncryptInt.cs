// An int kept for values that cheaters look for in memory; here a plain store that behaves as int.
using System;

namespace EvroLio.RuntimeDataProtection {
	public struct EncryptInt {
		private int value;

		public EncryptInt(int value) {
			this.value = value;
		}

		public static implicit operator int(EncryptInt e) { return e.value; }
		public static implicit operator EncryptInt(int v) { return new EncryptInt(v); }

		public static bool operator <(EncryptInt a, EncryptInt b) { return a.value < b.value; }
		public static bool operator >(EncryptInt a, EncryptInt b) { return a.value > b.value; }
		public static bool operator <(EncryptInt a, object b) { return a.value < Convert.ToDouble(b); }
		public static bool operator >(EncryptInt a, object b) { return a.value > Convert.ToDouble(b); }

		public override string ToString() { return value.ToString(); }
	}
}
