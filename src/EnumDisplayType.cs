// How a role is drawn: its own shader, invisible or translucent.
public enum EnumDisplayType {
	Visibile,
	InVisible,
	Translucent
}
