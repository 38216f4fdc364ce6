using System;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// Asks for one junk mail identifier. The caller reads tAddFoe after OK.
	/// </summary>
	public class AddFoes : AddFriend
	{
		public AddFoes()
		{
			this.label1.Text = "Enter a word or phrase in the sender or subject of junk mail:";
			this.Name = "AddFoes";
			this.Text = "JustInbox - Add Junk Mail Identifier";
		}

		public System.Windows.Forms.TextBox tAddFoe
		{
			get { return this.AddAddress; }
		}
	}
}
