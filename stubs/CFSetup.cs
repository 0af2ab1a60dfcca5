// Stand-in for the front end's setup screen, written from the calls that this project makes.
using System.Windows.Forms;

namespace centrafuse.Plugins
{
	/// <summary>The host's setup screen: pages of eight button slots that the plugin fills.</summary>
	public class CFSetup : Form
	{
		public ConfigReader pluginConfig;
		public LanguageReader pluginLang;
		public ICFMain MainForm;
		public CFSetupHandler[] ButtonHandler = new CFSetupHandler[8];
		public string[] ButtonText = new string[8];
		public object[] ButtonValue = new object[8];

		private int pages;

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

		public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string caption, string value, string unused,
			out string result, out string result2, out object resultObject, object unused2,
			bool b1, bool b2, bool b3, bool b4, bool b5, bool b6, int n)
		{
			result = result2 = null;
			resultObject = null;
			return DialogResult.Cancel;
		}
	}
}
