// Helpers for names that end with a number, e.g. "Spawn(2)" or "Return3".
public static class PribezaStringExtension
{
	// Where the trailing digits of inText begin, -1 when it does not end with a digit.
	public static int LastIndexOfINT(string inText)
	{
		int index = inText.Length;
		while (index > 0 && char.IsDigit(inText[index - 1]))
			index--;
		return index < inText.Length ? index : -1;
	}
}
