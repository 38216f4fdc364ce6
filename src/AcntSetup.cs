using System;
using System.Windows.Forms;

namespace JustInbox
{
	public class AcntSetup : System.Windows.Forms.Form
	{
		public AcntSetup()
		{
		}

		public void SetupAccounts()
		{
		}
	}
}
