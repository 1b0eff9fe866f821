// Screens of the title scene that UIManager switches between.
public enum EnumUIType {
	Main,
	Store,
	Rank
}
