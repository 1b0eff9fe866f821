// How UIMessageBox shows a prompt: scaling in or sliding up.
public enum MB_TYPE {
	MB_SCALE_TEXT,
	MB_POSITION_TEXT
}
