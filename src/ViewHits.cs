using System;
using System.Windows.Forms;

namespace JustInbox
{
	public class ViewHits : System.Windows.Forms.Form
	{
		public ViewHits()
		{
		}
	}
}
