// Stand-in for NGUI UILabel: a text widget.
public class UILabel : UIWidget {
	public string text = "";
}
