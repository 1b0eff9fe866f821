// A float kept for values that cheaters look for in memory; here a plain store that behaves as float.
namespace EvroLio.RuntimeDataProtection {
	public struct EncryptFloat {
		private float value;

		public EncryptFloat(float value) {
			this.value = value;
		}

		public static implicit operator float(EncryptFloat e) { return e.value; }
		public static implicit operator EncryptFloat(float v) { return new EncryptFloat(v); }

		public static EncryptFloat operator +(EncryptFloat a, EncryptFloat b) { return a.value + b.value; }
		public static EncryptFloat operator -(EncryptFloat a, EncryptFloat b) { return a.value - b.value; }
		public static EncryptFloat operator *(EncryptFloat a, EncryptFloat b) { return a.value * b.value; }
		public static EncryptFloat operator /(EncryptFloat a, EncryptFloat b) { return a.value / b.value; }
		public static EncryptFloat operator ++(EncryptFloat a) { return a.value + 1; }
		public static EncryptFloat operator --(EncryptFloat a) { return a.value - 1; }

		public static bool operator ==(EncryptFloat a, EncryptFloat b) { return a.value == b.value; }
		public static bool operator !=(EncryptFloat a, EncryptFloat b) { return a.value != b.value; }
		public static bool operator <(EncryptFloat a, EncryptFloat b) { return a.value < b.value; }
		public static bool operator >(EncryptFloat a, EncryptFloat b) { return a.value > b.value; }
		public static bool operator <=(EncryptFloat a, EncryptFloat b) { return a.value <= b.value; }
		public static bool operator >=(EncryptFloat a, EncryptFloat b) { return a.value >= b.value; }

		public override bool Equals(object obj) {
			return (obj is EncryptFloat && ((EncryptFloat)obj).value == value) || (obj is float && (float)obj == value);
		}

		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}
}
