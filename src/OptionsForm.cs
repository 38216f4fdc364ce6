using System;
using System.Windows.Forms;

namespace JustInbox
{
	public class OptionsForm : System.Windows.Forms.Form
	{
		public OptionsForm()
		{
		}

		public void DoOptions()
		{
		}
	}
}
