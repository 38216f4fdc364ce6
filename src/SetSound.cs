using System;
using System.Windows.Forms;

namespace JustInbox
{
	public class SetSound : System.Windows.Forms.Form
	{
		public SetSound()
		{
		}
	}
}
