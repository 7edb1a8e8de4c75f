/// <summary>
/// Pairs display text and an optional image with an arbitrary value. Empty is one shared instance
/// with empty text and a null image and value.
/// </summary>
public class StringValue
{
	public GameImage Image;

	public string Text = "";

	public object Value;

	public StringValue(GameImage Image, string Text, object Value)
	{
		this.Image = Image;
		this.Text = Text;
		this.Value = Value;
	}

	public StringValue(string Text, object Value)
	{
		this.Text = Text;
		this.Value = Value;
	}

	public static StringValue Empty = new StringValue("", null);
}
