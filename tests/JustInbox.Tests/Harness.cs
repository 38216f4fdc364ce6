using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JustInbox.Tests
{
	/// <summary>
	/// Starts the main form the way Main does, each time in a fresh options folder, and reaches
	/// its menu items, toolbar buttons and handlers the way a user does.
	/// </summary>
	public static class Program
	{
		public static string OptionsFolder;

		/// <summary>
		/// Points the program at a new, empty options folder and puts its statics back to their
		/// initial values, as a new start of the program has them.
		/// </summary>
		public static string NewOptionsFolder()
		{
			string home = Path.Combine(Path.GetTempPath(), "justinbox-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(home);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
			OptionsFolder = Path.Combine(home, "JustInbox");
			Restart();
			return OptionsFolder;
		}

		/// <summary>
		/// Gives the program's statics their initial values again, as a new run of the program does.
		/// </summary>
		public static void Restart()
		{
			foreach (Type type in new Type[] { typeof(GlobalData), typeof(FrnSer), typeof(FoeSer), typeof(ActionSer), typeof(Log), typeof(LogBuffer), typeof(MainForm) })
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
					}
				}
				if (type.TypeInitializer != null)
				{
					type.TypeInitializer.Invoke(null, null);
				}
			}
		}

		/// <summary>
		/// Stores an active account in use at index, as Account Setup does, for the next start.
		/// </summary>
		public static void Account(int index, string title, Pop3Server server, string user, string password)
		{
			setup.PutTitle(index, title);
			setup.PutServer(index, "127.0.0.1");
			setup.PutPort(index, server.Port);
			setup.PutAccount(index, user);
			setup.PutPassword(index, password);
			setup.PutActive(index, true);
			setup.PutInUse(index, true);
		}

		public static MainForm Start()
		{
			GlobalData.ShouldBeHidden = true;
			MainForm form = new MainForm();
			form.Show();
			Pump();
			return form;
		}

		public static void Stop(MainForm form)
		{
			form.Dispose();
			Pump();
		}

		public static void Pump()
		{
			for (int i = 0; i < 5; i++)
			{
				Application.DoEvents();
			}
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		public static void Menu(MainForm form, string name)
		{
			Field<MenuItem>(form, name).PerformClick();
			Pump();
		}

		/// <summary>
		/// Clicks the toolbar button whose Tag is tag.
		/// </summary>
		public static void Toolbar(MainForm form, string tag)
		{
			foreach (ToolBarButton button in form.mainToolbar.Buttons)
			{
				if (tag.Equals(button.Tag))
				{
					Call(form, "mainToolbar_ButtonClick", form.mainToolbar, new ToolBarButtonClickEventArgs(button));
					Pump();
					return;
				}
			}
			throw new ArgumentException("No toolbar button " + tag);
		}

		public static object Call(object owner, string method, params object[] args)
		{
			MethodInfo info = owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			try
			{
				return info.Invoke(owner, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public static void Click(Form form, string button)
		{
			Field<Button>(form, button).PerformClick();
			Pump();
		}
	}

	/// <summary>
	/// Answers the modal dialogs that open while it lives, as a user would: each new dialog is
	/// noted in Seen ("caption: text") and handed once to the answer, which presses its buttons.
	/// Dialogs that an answer opens are answered too.
	/// </summary>
	public sealed class Dialogs : IDisposable
	{
		public readonly List<string> Seen = new List<string>();
		private readonly Action<Form, string> answer;
		private readonly HashSet<Form> handled = new HashSet<Form>();
		private readonly Timer timer = new Timer();

		public Dialogs(Action<Form, string> answer)
		{
			this.answer = answer;
			timer.Interval = 50;
			timer.Tick += Tick;
			timer.Start();
		}

		/// <summary>Presses OK, Yes or Close on whatever opens.</summary>
		public static Dialogs Accept()
		{
			return new Dialogs((form, text) => Press(form, DialogResult.OK, DialogResult.Yes, DialogResult.Cancel));
		}

		private void Tick(object sender, EventArgs e)
		{
			List<Form> open = new List<Form>();
			foreach (Form form in Application.OpenForms)
			{
				open.Add(form);
			}
			foreach (Form form in open)
			{
				if (form.Modal && form.Visible && !handled.Contains(form))
				{
					handled.Add(form);
					string text = Text(form);
					Seen.Add(text);
					// Mono fires no timer inside its own Tick: the answer runs after it, so that the
					// dialogs it opens are found too.
					form.BeginInvoke((MethodInvoker)(() => answer(form, text)));
				}
			}
		}

		public static string Text(Form form)
		{
			FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			return form.Text + ": " + (message != null ? (string)message.GetValue(form) : "");
		}

		/// <summary>
		/// Answers a message box with the first of the results that one of its buttons names,
		/// or closes a dialog with the first result.
		/// </summary>
		public static void Press(Form form, params DialogResult[] results)
		{
			FieldInfo field = form.GetType().GetField("buttons", BindingFlags.Instance | BindingFlags.NonPublic);
			Button[] buttons = field != null ? (Button[])field.GetValue(form) : new Button[0];
			foreach (DialogResult result in results)
			{
				foreach (Button button in buttons)
				{
					if (button != null && button.Text.Replace("&", "") == result.ToString())
					{
						form.DialogResult = result;
						return;
					}
				}
			}
			form.DialogResult = results[0];
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
		}
	}
}
