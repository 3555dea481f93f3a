// Stand-in for the program's hidden string table, whose text is not in this source: every id reads as empty text.
namespace Resources
{
	internal static class StringTable
	{
		public static string GetString(int id)
		{
			return string.Empty;
		}
	}
}
