// Stand-in for the front end's plugin SDK, written from the calls that this project makes:
// the plugin base form, its XML config and language readers, the skin area and the error log.
using System;
using System.IO;
using System.Web;
using System.Windows.Forms;
using System.Xml;

namespace centrafuse.Plugins
{
	/// <summary>The host's main window.</summary>
	public interface ICFMain
	{
	}

	public enum CF_Dialogs { cfKeyboard, cfFile, cfNumberPad }

	/// <summary>The eight button slots of a setup page.</summary>
	public enum CFSetupButton { One, Two, Three, Four, Five, Six, Seven, Eight }

	public delegate void CFSetupHandler(ref object value);

	public static class SkinReader
	{
		/// <summary>The screen rectangle where plugins appear; the host sets it.</summary>
		public static class CFDimensions
		{
			public static int xPosition, yPosition, width, height;
			public static double heightRatio = 1;
		}
	}

	public static class CFTools
	{
		public static void writeError(string message)
		{
			Console.Error.WriteLine(message);
		}

		public static void writeError(string message, string stackTrace)
		{
			Console.Error.WriteLine(message + Environment.NewLine + stackTrace);
		}

		public static void writeModuleLog(string message, string filePath)
		{
			File.AppendAllText(filePath, DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
		}
	}

	/// <summary>An XML settings file whose fields are read and written by XPath.</summary>
	public class ConfigReader
	{
		private readonly string path;
		private XmlDocument xml = new XmlDocument();

		public ConfigReader(string path)
		{
			this.path = path;
			xml.PreserveWhitespace = true;
			Load();
		}

		/// <summary>Reads the file again, dropping unsaved changes.</summary>
		public void Load()
		{
			xml.Load(path);
		}

		/// <summary>The field's text, HTML-decoded, or "" when it is missing.</summary>
		public string ReadField(string xpath)
		{
			XmlNode node = xml.SelectSingleNode(xpath);
			return node == null ? "" : HttpUtility.HtmlDecode(node.InnerText);
		}

		/// <summary>Sets the field's text, creating the elements that are missing.</summary>
		public void WriteField(string xpath, string value)
		{
			XmlNode node = xml;
			foreach (string name in xpath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
				node = node.SelectSingleNode(name) ?? node.AppendChild(xml.CreateElement(name));
			node.InnerText = value;
		}

		public void Save()
		{
			xml.Save(path);
		}
	}

	public class LanguageReader : ConfigReader
	{
		public LanguageReader(string path) : base(path)
		{
		}
	}

	/// <summary>A plugin: a borderless window that the host places by screen coordinates.</summary>
	public class CFPlugin : Form
	{
		public class CFParams
		{
			public string pluginSkinPath = "";
			public string displayName = "";
		}

		public CFParams CF_params = new CFParams();
		public ConfigReader pluginConfig;
		public LanguageReader pluginLang;
		public ICFMain MainForm;

		public CFPlugin()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
		}

		private string PluginFolder
		{
			get { return Path.GetDirectoryName(GetType().Assembly.Location); }
		}

		public virtual void CF_pluginInit()
		{
		}

		public virtual void CF_localskinsetup()
		{
		}

		public virtual void CF_pluginShow()
		{
			Show();
		}

		public virtual void CF_pluginHide()
		{
			Hide();
		}

		public virtual void CF_pluginClose()
		{
			Close();
		}

		public virtual DialogResult CF_pluginShowSetup()
		{
			return DialogResult.Cancel;
		}

		public void CF3_initPlugin(string name, bool hasSkin)
		{
			pluginConfig = new ConfigReader(Path.Combine(PluginFolder, "config.xml"));
			pluginLang = new LanguageReader(Path.Combine(PluginFolder, "Languages", "English.xml"));
		}

		public void CF3_initSection(string name)
		{
			CF_params.pluginSkinPath = Path.Combine(PluginFolder, "Skins");
		}
	}
}
