/// <summary>
/// Returns a new string in which each character's code is moved by shift.
/// </summary>
public static class Cipher
{
	public static string Caesar(string value, int shift)
	{
		char[] chars = value.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			chars[i] = (char)(chars[i] + shift);
		}
		return new string(chars);
	}
}
