// A float kept for values that cheaters look for in memory; here a plain store that behaves as float.
namespace EvroLio.RuntimeDataProtection {
	public struct EncryptFloat {
		private float value;

		public EncryptFloat(float value) {
			this.value = value;
		}

		public static implicit operator float(EncryptFloat e) { return e.value; }
		public static implicit operator EncryptFloat(float v) { return new EncryptFloat(v); }

		public override string ToString() { return value.ToString(); }
	}
}
