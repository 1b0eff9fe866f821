// Buttons of the message box reported to its callback.
public enum ID_BUTTON {
	ID_OK
}
