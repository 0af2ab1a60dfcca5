/*
 * Provides the setup pages for the plugin. CF_setupReadSettings fills eight button slots per page
 * with a handler, a label and the current value: page 1 holds display name, EXE, CMD, TOP_OFFSET,
 * FULLSCREEN and LOGEVENTS, and any other page holds BOTTOM_OFFSET. Pressing a slot calls its
 * handler with value holding the slot index, which the dialog handlers cast back with (int)value.
 * Those handlers open a keyboard, file or number-pad dialog and, on OK, store the result in the
 * config or language reader passed in by AppLoader. They also update the slot so the page shows
 * the new text.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Web;

using centrafuse.Plugins;

namespace AppLoader
{
	public class Setup : CFSetup
	{
		//*** Set these to your file when needed for setting param values
		private const string ConfigurationFile = "config.xml";
		private const string ConfigSection = "/APPCONFIG/";

		//*** Variable Setup ***//
		private XmlDocument configxml = new XmlDocument();
		private XmlDocument languagexml = new XmlDocument();								
		
		/// <summary>
		/// On OK, the config gets the HTML-encoded text, so characters such as &amp; and &lt;
		/// survive in XML, while the slot shows the raw text. Cancel leaves both unchanged.
		/// </summary>
		private void SetStringParam(string param, ref object value)
		{
			try
			{
				object NoObject = null;
				string MyRetVal;
				string MyRetVal1;
				DialogResult returnvalue = CF_systemDisplayDialog(CF_Dialogs.cfKeyboard,
					pluginConfig.ReadField(ConfigSection + param), (string)this.ButtonValue[(int)value],
					null, out MyRetVal, out MyRetVal1, out NoObject, null, true, true, true, true, false, false, 1);

				if (returnvalue == DialogResult.OK)
				{
					pluginConfig.WriteField(ConfigSection + param, HttpUtility.HtmlEncode(MyRetVal));					
					this.ButtonValue[(int)value] = MyRetVal;
				}
							
			}
			catch (Exception e)
			{
				CFTools.writeError(e.Message, e.StackTrace);
			}
		}

		/// <summary>
		/// Same flow as SetStringParam, using the file dialog so the user picks a path rather than
		/// typing it.
		/// </summary>
		private void SetFileParam(string param, ref object value)
		{
			try
			{
				object NoObject = null;
				string MyRetVal;
				string MyRetVal1;
				DialogResult returnvalue = CF_systemDisplayDialog(CF_Dialogs.cfFile,
					pluginConfig.ReadField(ConfigSection + param), (string)this.ButtonValue[(int)value],
					null, out MyRetVal, out MyRetVal1, out NoObject, null, true, true, true, true, false, false, 1);

				if (returnvalue == DialogResult.OK)
				{
					pluginConfig.WriteField(ConfigSection + param, HttpUtility.HtmlEncode(MyRetVal));
					this.ButtonValue[(int)value] = MyRetVal;
				}
							
			}
			catch (Exception e)
			{
				CFTools.writeError(e.Message, e.StackTrace);
			}
		}

		/// <summary>
		/// Uses the number pad, but the result is stored as text and not validated here. AppLoader
		/// later reads these values with int.Parse or double.Parse, which throw on bad input.
		/// </summary>
		private void SetIntegerParam(string param, ref object value)
		{
			try
			{
				object NoObject = null;
				string MyRetVal;
				string MyRetVal1;
				DialogResult returnvalue = CF_systemDisplayDialog(CF_Dialogs.cfNumberPad,
					pluginConfig.ReadField(ConfigSection + param), (string)this.ButtonValue[(int)value],
					null, out MyRetVal, out MyRetVal1, out NoObject, null, true, true, true, true, false, false, 1);

				if (returnvalue == DialogResult.OK)
				{
					pluginConfig.WriteField(ConfigSection + param, HttpUtility.HtmlEncode(MyRetVal));
					this.ButtonValue[(int)value] = MyRetVal;
				}
							
			}
			catch (Exception e)
			{
				CFTools.writeError(e.Message, e.StackTrace);
			}
		}

		//*** These are globally used paths.
		private string ConfigurationFileDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
		private string PluginName = "";
		private string PluginPath = "";
		private string PluginPathSkins = "";
		private string PluginPathLanguages = "";
		private string PluginPathIcons = "";
		private string LanguageSection = "";
		private string LogFile = "";
		public string LogFilePath = "";

		
		//*** My function to load settings on initiation
		public Setup(ICFMain mForm, ConfigReader config, LanguageReader lang)
		{
			pluginConfig = config;
			pluginLang = lang;

			MainForm = mForm;
			CF_initSetup(2, 0);

			// Derives the folder name the same way as AppLoader. The language section here uses
			// the uppercased folder name.
			string pluginFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			int lastslash = pluginFolder.LastIndexOf("\\");
			if(lastslash != 0)
				pluginFolder = pluginFolder.Substring(lastslash + 1);
					
			PluginName = pluginFolder;
			PluginPath = "plugins\\" + PluginName + "\\";
			PluginPathSkins = PluginPath + "Skins\\";
			PluginPathLanguages = PluginPath + "Languages\\";
			PluginPathIcons = PluginPath + "Icons\\";
			LanguageSection = "/APPLANG/" + PluginName.ToUpper() + "/";	
			LogFile = "Log.txt";
			LogFilePath = ConfigurationFileDir + "\\" + LogFile;

			
			//*** Update Title Text
			CF_updateText("TITLE", pluginLang.ReadField("/APPLANG/SETUP/TITLE"));
		} 
		
		
		public override void CF_setupReadSettings(int currentpage, bool advanced)
		{			
			//*** There is currently no advanced setup
			if (advanced == true)
				return;
				
			try
			{
				// i starts at the first slot and advances after every value is set. Page 1 fills
				// six slots plus two blanks, and every other page fills one slot plus seven
				// blanks, so each page covers eight slots.
				int i = (int)CFSetupButton.One;
				if (currentpage == 1)
				{									
					this.ButtonHandler[i]  = new CFSetupHandler(this.SetDisplayName);
					this.ButtonText[i]     = pluginLang.ReadField("APPLANG/SETUP/DISPLAYNAME");
					this.ButtonValue[i++]  = pluginLang.ReadField("APPLANG/APPLOADER/DISPLAYNAME");

					this.ButtonHandler[i]  = new CFSetupHandler(this.SetExeName);
					this.ButtonText[i]     = pluginLang.ReadField("APPLANG/SETUP/EXE");
					this.ButtonValue[i++]  = pluginConfig.ReadField("APPCONFIG/EXE");

					this.ButtonHandler[i]  = new CFSetupHandler(this.SetCmd);
					this.ButtonText[i]     = pluginLang.ReadField("APPLANG/SETUP/CMD");
					this.ButtonValue[i++]  = pluginConfig.ReadField("APPCONFIG/CMD");

					this.ButtonHandler[i]  = new CFSetupHandler(this.SetTopOffset);
					this.ButtonText[i]     = pluginLang.ReadField("APPLANG/SETUP/TOP_OFFSET");
					this.ButtonValue[i++]  = pluginConfig.ReadField("APPCONFIG/TOP_OFFSET");

					this.ButtonHandler[i]  = new CFSetupHandler(this.SetFullscreen);
					this.ButtonText[i]     = pluginLang.ReadField("APPLANG/SETUP/FULLSCREEN");
					this.ButtonValue[i++]  = pluginConfig.ReadField("APPCONFIG/FULLSCREEN");

					this.ButtonHandler[i]  = new CFSetupHandler(this.SetLogEvents);
					this.ButtonText[i]     = pluginLang.ReadField("APPLANG/SETUP/LOGEVENTS");
					this.ButtonValue[i++]  = pluginConfig.ReadField("APPCONFIG/LOGEVENTS");

					this.ButtonHandler[i]  = null;
					this.ButtonText[i]     = "";
					this.ButtonValue[i++]  = "";

					this.ButtonHandler[i]  = null;
					this.ButtonText[i]     = "";
					this.ButtonValue[i++]  = "";
				}
				else
				{
					this.ButtonHandler[i]  = new CFSetupHandler(this.SetBottomOffset);
					this.ButtonText[i]     = pluginLang.ReadField("APPLANG/SETUP/BOTTOM_OFFSET");
					this.ButtonValue[i++]  = pluginConfig.ReadField("APPCONFIG/BOTTOM_OFFSET");

					this.ButtonHandler[i]  = null;
					this.ButtonText[i]     = "";
					this.ButtonValue[i++]  = "";

					this.ButtonHandler[i]  = null;
					this.ButtonText[i]     = "";
					this.ButtonValue[i++]  = "";

					this.ButtonHandler[i]  = null;
					this.ButtonText[i]     = "";
					this.ButtonValue[i++]  = "";

					this.ButtonHandler[i]  = null;
					this.ButtonText[i]     = "";
					this.ButtonValue[i++]  = "";

					this.ButtonHandler[i]  = null;
					this.ButtonText[i]     = "";
					this.ButtonValue[i++]  = "";

					this.ButtonHandler[i]  = null;
					this.ButtonText[i]     = "";
					this.ButtonValue[i++]  = "";

					this.ButtonHandler[i]  = null;
					this.ButtonText[i]     = "";
					this.ButtonValue[i++]  = "";
				}				
				
			}
			catch(Exception e)
			{
				CFTools.writeError(e.Message, e.StackTrace);
			}
		}

		private void SetDisplayName(ref object value)
		{
			try
			{
				object NoObject = null;
				string MyRetVal;
				string MyRetVal1;
				DialogResult returnvalue = CF_systemDisplayDialog(CF_Dialogs.cfKeyboard,
					pluginLang.ReadField("/APPLANG/SETUP/DISPLAYNAME"), (string)this.ButtonValue[(int)value],
					null, out MyRetVal, out MyRetVal1, out NoObject, null, true, true, true, true, false, false, 1);

				if (returnvalue == DialogResult.OK)
				{		
					// The display name goes to the language file unencoded. AppLoader picks it up
					// through TranslateText when LoadSettings runs after setup returns OK.
					pluginLang.WriteField("/APPLANG/APPLOADER/DISPLAYNAME", MyRetVal);
					this.ButtonValue[(int)value] = MyRetVal;
				}
							
			}
			catch (Exception e)
			{
				CFTools.writeError(e.Message, e.StackTrace);
			}
		}

		private void SetExeName(ref object value)
		{		
			try
			{
				object NoObject = null;
				string MyRetVal;
				string MyRetVal1;
				DialogResult returnvalue = CF_systemDisplayDialog(CF_Dialogs.cfFile,
					pluginConfig.ReadField("/APPCONFIG/EXE"), (string)this.ButtonValue[(int)value],
					null, out MyRetVal, out MyRetVal1, out NoObject, null, true, true, true, true, false, false, 1);

				if (returnvalue == DialogResult.OK)
				{		
					// The stored path is what AppLoader launches, and it uses that path's folder
					// as the working directory on the next show.
					pluginConfig.WriteField("/APPCONFIG/EXE", HttpUtility.HtmlEncode(MyRetVal));
					this.ButtonValue[(int)value] = MyRetVal;
				}
							
			}
			catch (Exception e)
			{
				CFTools.writeError(e.Message, e.StackTrace);
			}
		}

		private void SetCmd(ref object value)
		{
			SetStringParam("CMD", ref value);
		}

		/// <summary>
		/// TOP_OFFSET moves the plugin's top down and also shortens its height in inset mode.
		/// </summary>
		private void SetTopOffset(ref object value)
		{
			SetIntegerParam("TOP_OFFSET", ref value);
		}

		private void SetBottomOffset(ref object value)
		{
			// BOTTOM_OFFSET is scaled by the skin's heightRatio before AppLoader subtracts it from
			// the height.
			SetIntegerParam("BOTTOM_OFFSET", ref value);
		}

		private void SetLogEvents(ref object value)
		{	
			// No dialog: value's own text is written directly. AppLoader reads LOGEVENTS with
			// bool.Parse, so only boolean text enables logging.
			pluginConfig.WriteField("/APPCONFIG/LOGEVENTS", value.ToString());
		}

		private void SetFullscreen(ref object value)
		{	
			// Written the same way. AppLoader applies the insets only when this text equals
			// "FALSE", ignoring case.
			pluginConfig.WriteField("/APPCONFIG/FULLSCREEN", value.ToString());
		}
	}
}
