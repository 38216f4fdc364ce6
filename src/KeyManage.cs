using System;
using System.Windows.Forms;

namespace JustInbox
{
	public class KeyManage : System.Windows.Forms.Form
	{
		public KeyManage()
		{
		}
	}
}
