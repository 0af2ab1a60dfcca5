// Stand-in for the front end's setup screen and its input dialogs, written from the calls that
// this project makes.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace centrafuse.Plugins
{
	/// <summary>
	/// The host's setup screen: pages of eight button slots that the plugin fills in
	/// CF_setupReadSettings, with previous and next, OK (saves the config and language files) and
	/// Cancel (reads both files again).
	/// </summary>
	public class CFSetup : Form
	{
		public ConfigReader pluginConfig;
		public LanguageReader pluginLang;
		public ICFMain MainForm;
		public CFSetupHandler[] ButtonHandler = new CFSetupHandler[8];
		public string[] ButtonText = new string[8];
		public object[] ButtonValue = new object[8];

		private int pages;
		private int page;
		private Button[] slots = new Button[8];
		private Button previous;
		private Button next;

		public CFSetup()
		{
			ClientSize = new Size(640, 400);
			StartPosition = FormStartPosition.CenterScreen;
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = AddButton(this, "", 10 + i % 2 * 315, 10 + i / 2 * 80, 305, new EventHandler(OnSlot));
				slots[i].Height = 70;
				slots[i].Tag = i;
			}
			previous = AddButton(this, "Previous", 10, 350, 100, delegate { ShowPage(page - 1); });
			next = AddButton(this, "Next", 120, 350, 100, delegate { ShowPage(page + 1); });
			AddButton(this, "OK", 420, 350, 100, null).DialogResult = DialogResult.OK;
			AddButton(this, "Cancel", 530, 350, 100, null).DialogResult = DialogResult.Cancel;
		}

		private static Button AddButton(Form form, string text, int x, int y, int width, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.SetBounds(x, y, width, 30);
			button.Click += click;
			form.Controls.Add(button);
			return button;
		}

		public void CF_initSetup(int pages, int advancedPages)
		{
			this.pages = pages;
		}

		public void CF_updateText(string what, string text)
		{
			if (what == "TITLE")
				Text = text;
		}

		public virtual void CF_setupReadSettings(int currentpage, bool advanced)
		{
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ShowPage(1);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				pluginConfig.Save();
				pluginLang.Save();
			}
			else
			{
				pluginConfig.Load();
				pluginLang.Load();
			}
			base.OnFormClosed(e);
		}

		private void ShowPage(int number)
		{
			page = number;
			CF_setupReadSettings(page, false);
			for (int i = 0; i < slots.Length; i++)
				ShowSlot(i);
			previous.Enabled = page > 1;
			next.Enabled = page < pages;
		}

		private void ShowSlot(int i)
		{
			slots[i].Visible = ButtonHandler[i] != null;
			slots[i].Text = ButtonText[i] + Environment.NewLine + ButtonValue[i];
		}

		/// <summary>
		/// Calls the slot's handler with the slot index, or, for a True/False slot, with its new
		/// state.
		/// </summary>
		private void OnSlot(object sender, EventArgs e)
		{
			int i = (int)((Control)sender).Tag;
			object value = i;
			if ((string)ButtonValue[i] == "True" || (string)ButtonValue[i] == "False")
			{
				value = (string)ButtonValue[i] == "False";
				ButtonValue[i] = value.ToString();
			}
			ButtonHandler[i](ref value);
			ShowSlot(i);
		}

		/// <summary>
		/// The keyboard and the number pad are a text box under the caption that starts at value;
		/// the file dialog picks a file. OK returns the text or path in result.
		/// </summary>
		public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string caption, string value, string unused,
			out string result, out string result2, out object resultObject, object unused2,
			bool b1, bool b2, bool b3, bool b4, bool b5, bool b6, int n)
		{
			result2 = null;
			resultObject = null;
			DialogResult answer;
			if (dialog == CF_Dialogs.cfFile)
			{
				using (OpenFileDialog picker = new OpenFileDialog())
				{
					picker.FileName = value;
					answer = picker.ShowDialog(this);
					result = picker.FileName;
				}
				return answer;
			}
			using (Form box = new Form())
			{
				box.Text = caption;
				box.ClientSize = new Size(420, 90);
				box.StartPosition = FormStartPosition.CenterParent;
				TextBox text = new TextBox();
				text.SetBounds(10, 10, 400, 30);
				text.Text = value;
				box.Controls.Add(text);
				Button ok = AddButton(box, "OK", 200, 50, 100, null);
				Button cancel = AddButton(box, "Cancel", 310, 50, 100, null);
				ok.DialogResult = DialogResult.OK;
				cancel.DialogResult = DialogResult.Cancel;
				box.AcceptButton = ok;
				box.CancelButton = cancel;
				answer = box.ShowDialog(this);
				result = text.Text;
			}
			return answer;
		}
	}
}
