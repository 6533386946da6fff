// Stand-in for UnityArabicSupport's ArabicFixer, outside code that no registry serves. A table of
// Arabic letter forms would outgrow its single caller, so this plain stand-in only puts the text in
// display order (reversed); letter joining is left out.
namespace UnityArabicSupport
{
	public class ArabicFixer
	{
		public static string Fix(string str)
		{
			char[] chars = str.ToCharArray();
			System.Array.Reverse(chars);
			return new string(chars);
		}
	}
}
