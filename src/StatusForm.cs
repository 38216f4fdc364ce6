using System;
using System.Windows.Forms;

namespace JustInbox
{
	public class StatusForm : System.Windows.Forms.Form
	{
		public StatusForm()
		{
		}
	}
}
