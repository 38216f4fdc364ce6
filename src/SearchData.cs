namespace JustInbox
{
	/// <summary>
	/// Held by MainForm. No member of it is used.
	/// </summary>
	public class SearchData
	{
		public SearchData()
		{
		}
	}
}
