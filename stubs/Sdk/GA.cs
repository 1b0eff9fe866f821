// Stand-in for Umeng analytics' Umeng.GA (analytics SDK): the sources of a bonus.
namespace Umeng {
	public class GA {
		public enum BonusSource { Source5 = 5, Source6 = 6 }
	}
}
