using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using centrafuse.Plugins;

namespace Tests
{
	/// <summary>
	/// The AppLoader plugin as the host drives it, over the shipped config and language files;
	/// each test writes the fields it needs to config.xml and the files are restored afterwards.
	/// </summary>
	public abstract class PluginTest : IDisposable
	{
		public static readonly string Dir = Path.GetDirectoryName(typeof(PluginTest).Assembly.Location);
		public static readonly string ConfigFile = Path.Combine(Dir, "config.xml");
		public static readonly string LangFile = Path.Combine(Dir, "Languages", "English.xml");
		public static readonly string Program = Path.Combine(Dir, "data", "record.sh");
		private static readonly string Runs = Path.Combine(Dir, "data", "runs.txt");
		protected static readonly string LogFile = Path.Combine(Dir, "Log.txt");

		private readonly string config = File.ReadAllText(ConfigFile);
		private readonly string lang = File.ReadAllText(LangFile);
		protected AppLoader.AppLoader plugin;

		protected PluginTest()
		{
			SkinReader.CFDimensions.xPosition = 10;
			SkinReader.CFDimensions.yPosition = 20;
			SkinReader.CFDimensions.width = 400;
			SkinReader.CFDimensions.height = 300;
			SkinReader.CFDimensions.heightRatio = 1.5;
			File.Delete(Runs);
			File.Delete(LogFile);
		}

		public void Dispose()
		{
			if (plugin != null)
				plugin.CF_pluginClose();
			File.WriteAllText(ConfigFile, config);
			File.WriteAllText(LangFile, lang);
		}

		/// <summary>Writes name/value pairs into config.xml, then creates and inits the plugin.</summary>
		protected void Start(params string[] fields)
		{
			ConfigReader file = new ConfigReader(ConfigFile);
			for (int i = 0; i < fields.Length; i += 2)
				file.WriteField("/APPCONFIG/" + fields[i], fields[i + 1]);
			file.Save();
			plugin = new AppLoader.AppLoader();
			plugin.CF_pluginInit();
		}

		protected Form ToggleButton
		{
			get { return (Form)typeof(AppLoader.AppLoader).GetField("frm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin); }
		}

		/// <summary>The lines that the test program wrote, one a start: its folder|its arguments.</summary>
		protected static string[] Started
		{
			get { return File.Exists(Runs) ? File.ReadAllLines(Runs) : new string[0]; }
		}

		/// <summary>Raises a control's protected event method, such as OnMouseUp.</summary>
		public static void Raise(Control control, string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		public static MouseEventArgs Click = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

		/// <summary>
		/// Opens setup as the host does; a timer does the next step on the newest modal screen, until
		/// the steps close setup.
		/// </summary>
		protected DialogResult Setup(params Action<Form>[] steps)
		{
			int step = 0;
			using (Timer timer = new Timer())
			{
				timer.Interval = 200;
				timer.Tick += delegate
				{
					Form top = Application.OpenForms[Application.OpenForms.Count - 1];
					if (top.Modal && step < steps.Length)
						top.BeginInvoke(steps[step++], top);
				};
				timer.Start();
				return plugin.CF_pluginShowSetup();
			}
		}

		/// <summary>A step that clicks the button whose text starts with the given text.</summary>
		protected static Action<Form> Press(string text)
		{
			return form => form.Controls.OfType<Button>().First(b => b.Text.StartsWith(text)).PerformClick();
		}

		/// <summary>A step that types into the keyboard or number pad dialog and confirms.</summary>
		protected static Action<Form> Type(string text)
		{
			return form =>
			{
				form.Controls.OfType<TextBox>().Single().Text = text;
				form.AcceptButton.PerformClick();
			};
		}

		protected static string OnDisk(string file, string xpath)
		{
			XmlDocument xml = new XmlDocument();
			xml.Load(file);
			return xml.SelectSingleNode(xpath).InnerText;
		}
	}
}
