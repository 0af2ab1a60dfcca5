/*
 * Hosts an external program inside a Centrafuse plugin window. When the plugin is shown, it starts
 * the configured EXE with its CMD arguments, waits for the program's main window, strips that
 * window's style and reparents it into the plugin, sized to the plugin's client area. A separate
 * borderless topmost form shows a button image, and each release of that button toggles the plugin
 * between full skin height and a height inset by TOP_OFFSET and BOTTOM_OFFSET. _process survives
 * hide and show, so the running program is reused; DidSettingsChange, set when setup returns OK,
 * forces a restart on the next show.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Web;
using System.Diagnostics;

using centrafuse.Plugins;

namespace AppLoader
{
	public class AppLoader : CFPlugin
	{
		private const string ConfigurationFile = "config.xml";
		private const string ConfigSection = "/APPCONFIG/";
		private const int ImageFolderIndex = 0;
		private const int ImageEmptyIndex = 1;

		/// <summary>
		/// GWL_STYLE selects the window style slot for SetWindowLong, and WS_VISIBLE becomes the
		/// entire new style, dropping caption and borders from the hosted window.
		/// </summary>
		private const int GWL_STYLE = -16;
		private const int WS_VISIBLE = 0x10000000;
		private const int SW_SHOW = 5;
		
		/// <summary>
		/// Ends with a backslash, so LogFilePath, which adds another, contains a doubled separator;
		/// Windows path handling accepts this.
		/// </summary>
		private string ConfigurationFileDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";

		private string PluginName = "";
		private string PluginPath = "";
		private string PluginPathSkins = "";
		private string PluginPathLanguages = "";
		private string PluginPathIcons = "";
		private string LanguageSection = "";
		private string LogFile = "";
		public string LogFilePath = "";
					
		private Form frm;

		private System.Drawing.Image img_up;
		private System.Drawing.Image img_down;

		private Process	_process;
		private ProcessStartInfo _processInfo;
		private bool DidSettingsChange;
		private Timer timer;
		private int tmr_cnt;

		public AppLoader()
		{	
			// The plugin name is the last folder of the assembly path; for example
			// "...\plugins\AppLoader" gives "AppLoader", and that name builds the relative plugin
			// paths below.
			string pluginFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			int lastslash = pluginFolder.LastIndexOf("\\");
			if(lastslash != 0)
				pluginFolder = pluginFolder.Substring(lastslash + 1);					
			PluginName = pluginFolder;
			PluginPath = "plugins\\" + PluginName + "\\";
			PluginPathSkins = PluginPath + "Skins\\";
			PluginPathLanguages = PluginPath + "Languages\\";
			PluginPathIcons = PluginPath + "Icons\\";
			LanguageSection = "/APPLANG/APPLOADER/";	
			LogFile = "Log.txt";

			// The timer ticks every 10 ms, but it only runs when CF_pluginShow reuses a running
			// program.
			timer = new Timer();
			timer.Interval = 10;
			timer.Tick += new EventHandler(OnTimer);

			LogFilePath = ConfigurationFileDir + "\\" + LogFile;
		}

		public override void CF_pluginInit()
		{ 
			try
			{
				CF3_initPlugin(PluginName, true);
				CF_localskinsetup();

				//Setting initial size of plugin
				Top = 100;
				Left = 100;
				Width = 2;
				Height = 2;

				LoadSettings();
								
				frm = new Form();
				frm.TopMost = true;
				frm.ShowIcon = false;
				frm.ShowInTaskbar = false;
				frm.FormBorderStyle = FormBorderStyle.None;
				frm.StartPosition = FormStartPosition.Manual;									
				// The button form sits at the skin origin plus BTN_TOP and BTN_LEFT. int.Parse
				// throws on a missing or non-numeric value, and the outer catch then leaves frm
				// only partly set up.
				frm.Top = SkinReader.CFDimensions.yPosition + int.Parse(pluginConfig.ReadField(ConfigSection + "BTN_TOP"));
				frm.Left = SkinReader.CFDimensions.xPosition + int.Parse(pluginConfig.ReadField(ConfigSection + "BTN_LEFT"));

				double opacity = 0.8;
				try
				{ 
					// BTN_OPACITY is a percentage, so 65 gives 0.65. A parse failure keeps 0.8,
					// and an out-of-range result such as 150 giving 1.5 also falls back to 0.8.
					opacity = (double.Parse(pluginConfig.ReadField(ConfigSection + "BTN_OPACITY"))/100);
				}
				catch { }
				frm.Opacity = (opacity < 0 || opacity > 1) ? 0.8 : opacity;

				// Each skin image is loaded only if its file exists. The button form takes its
				// size from img_up.
				if (File.Exists(Path.Combine(CF_params.pluginSkinPath, "btn_up.png")))
					img_up = Image.FromFile(Path.Combine(CF_params.pluginSkinPath, "btn_up.png"));					
				if (File.Exists(Path.Combine(CF_params.pluginSkinPath, "btn_down.png")))					
					img_down = Image.FromFile(Path.Combine(CF_params.pluginSkinPath, "btn_down.png"));					
				frm.BackgroundImage = img_up;	
				frm.Width = img_up.Width;
				frm.Height = img_up.Height;

				// With BackColor equal to TransparencyKey, form areas of that exact color,
				// including image pixels of that color, become see-through.
				frm.BackColor = System.Drawing.Color.FromArgb(100,100,100);
				frm.TransparencyKey = System.Drawing.Color.FromArgb(100,100,100);

			    // Cancelling the close keeps the button form alive; it is only hidden, in
			    // CF_pluginHide.
			    frm.FormClosing += new FormClosingEventHandler(OnCloseButton);
                frm.MouseDown += new MouseEventHandler(OnFulscrDown);
				frm.MouseUp += new MouseEventHandler(OnFulscrUp);
			}
			catch (Exception e)
			{
				CFTools.writeError(e.ToString());
			}
		}

		private void OnCloseButton(object sender, FormClosingEventArgs e)
		{
			e.Cancel = true;			
		}

		/// <summary>
		/// Shows the pressed image while the mouse is held down; OnFulscrUp restores the normal
		/// image.
		/// </summary>
		private void OnFulscrDown(object sender, MouseEventArgs e)
		{			
			frm.BackgroundImage = img_down;			
		}

		private void OnFulscrUp(object sender, MouseEventArgs e)
		{			
			frm.BackgroundImage = img_up;
			
			// At full skin height, the plugin switches to inset mode. For example, height 600,
			// TOP_OFFSET 40, BOTTOM_OFFSET 50 and heightRatio 1.2 give 600 - 60 - 40 = 500. Any
			// other height restores the full skin area.
			if (Height == SkinReader.CFDimensions.height)
			{				
				Top = SkinReader.CFDimensions.yPosition + int.Parse(pluginConfig.ReadField(ConfigSection + "TOP_OFFSET"));
				Height = SkinReader.CFDimensions.height - (int)(double.Parse(pluginConfig.ReadField(ConfigSection + "BOTTOM_OFFSET")) * SkinReader.CFDimensions.heightRatio) - int.Parse(pluginConfig.ReadField(ConfigSection + "TOP_OFFSET"));
			}
			else
			{
				Top = SkinReader.CFDimensions.yPosition;
				Height = SkinReader.CFDimensions.height;
			}

			// The embedded window is a child of this plugin, so it is placed at 0,0 in client
			// coordinates; when no program was launched there is no window to size.
			if (_process != null)
				Win32.SetWindowPos(_process.MainWindowHandle, IntPtr.Zero,
					0, 0, Width, Height, 0);
		}

		public override void CF_localskinsetup()
		{
			CF3_initSection(PluginName);
		}

		public override void CF_pluginClose()
		{
			if (_process != null)
			{
				// Refresh clears cached process data, so HasExited reflects the current state. The
				// 2000 ms wait happens only if the close message was sent, and the process is
				// killed if it is still running afterwards.
				_process.Refresh();
				if (_process.HasExited == false)
				{
					WriteLog("Closing process");
					if (_process.CloseMainWindow() == true)
						_process.WaitForExit(2000);
					if (_process.HasExited == false)
						_process.Kill();
				}
			}
			base.CF_pluginClose();
		}

		public override void CF_pluginShow()
		{
			try
			{
				Top = SkinReader.CFDimensions.yPosition;
			
				// FULLSCREEN is compared case-insensitively with "FALSE" and only that value
				// applies the insets; any other value gives the full skin area, matching
				// OnFulscrUp.
				if (pluginConfig.ReadField(ConfigSection + "FULLSCREEN").ToUpper() == "FALSE")
					Top += int.Parse(pluginConfig.ReadField(ConfigSection + "TOP_OFFSET"));		
			
				Height = SkinReader.CFDimensions.height;

				if (pluginConfig.ReadField(ConfigSection + "FULLSCREEN").ToUpper() == "FALSE")
				{
					// BOTTOM_OFFSET is scaled by heightRatio, as in OnFulscrUp.
					Height -= (int)(double.Parse(pluginConfig.ReadField(ConfigSection + "BOTTOM_OFFSET")) * SkinReader.CFDimensions.heightRatio);
					Height -= int.Parse(pluginConfig.ReadField(ConfigSection + "TOP_OFFSET"));
				}
			
				Left = SkinReader.CFDimensions.xPosition;
				Width = SkinReader.CFDimensions.width;

				// Lets pending window messages, such as the resize above, run before the program
				// is launched or repositioned.
				Application.DoEvents();			
			
				// Launches when settings changed, when nothing was started yet, or when the
				// previous program exited. A previous program is stopped only if it is still
				// running; an exited one is simply replaced.
				if (DidSettingsChange == true || _process == null || _process.HasExited)
				{						
					if (DidSettingsChange == true && _process != null)
					{
						if (_process.HasExited == false)
						{
							WriteLog("Closing previous process");

							if (_process.CloseMainWindow() == true)
								_process.WaitForExit(2000);
							if (_process.HasExited == false)
								_process.Kill();

							_process = null;
							_processInfo = null;
						}
					}

					WriteLog("Starting process");					
				
					string exe = pluginConfig.ReadField(ConfigSection + "EXE");
					string cmd = pluginConfig.ReadField(ConfigSection + "CMD");

					_processInfo = new ProcessStartInfo();
					_processInfo.FileName = exe;
					_processInfo.Arguments = cmd;
					// Runs the program from its own folder, so it resolves relative files from
					// there.
					_processInfo.WorkingDirectory = Path.GetDirectoryName(exe);
					_processInfo.WindowStyle = ProcessWindowStyle.Maximized;

					_process = Process.Start(_processInfo);
					// Blocks until the new program's message loop is idle, which gives it time to
					// create its window before the polling below.
					_process.WaitForInputIdle();

					// Polls up to 200 times at 50 ms intervals, about 10 seconds, refreshing so
					// MainWindowHandle picks up the window once it exists. The steps below run
					// even if the wait times out.
					int i = 200;
					while (Win32.IsWindow(_process.MainWindowHandle) == false && i > 0) 
					{
						i--;
						System.Threading.Thread.Sleep(50);
						_process.Refresh();
					}

					// Replacing the style, then parenting the window to this plugin's Handle, then
					// showing it makes the program draw as a borderless child; SetWindowPos then
					// fills the client area.
					Win32.SetWindowLong(_process.MainWindowHandle, GWL_STYLE, WS_VISIBLE);
					Win32.SetParent(_process.MainWindowHandle, Handle);
					Win32.ShowWindow(_process.MainWindowHandle, SW_SHOW);
					Win32.SetWindowPos(_process.MainWindowHandle, IntPtr.Zero,
						0, 0, Width, Height, 0);			

					Invalidate(true);
				
					//*** Remember that we are currently running your previously saved configruation.
					DidSettingsChange = false;
					Refresh();
				}
				else
				{
					// Reuses the running program and only resizes it. tmr_cnt can be set after
					// Start because Tick runs on this UI thread and cannot fire before this method
					// returns.
					Win32.SetWindowPos(_process.MainWindowHandle, IntPtr.Zero,
						0, 0, Width, Height, 0);
				
					timer.Start();
					tmr_cnt = 100;				
				}			
			}
			catch (Exception e)
			{
				WriteLog(e.Message);
			}
			
			// Runs even when the launch failed, so the toggle button appears with the plugin
			// whenever init could make it.
			if (frm != null && frm.BackgroundImage != null)
			{
				frm.Show();
				frm.Width = frm.BackgroundImage.Width;
				frm.Height = frm.BackgroundImage.Height;
			}
			base.CF_pluginShow();
		}		

		public override void CF_pluginHide()
		{
			if (frm != null)
				frm.Hide();
			base.CF_pluginHide();
		}

		private void OnTimer(object sender, EventArgs e)
		{			
			// Counts down each tick and repaints once, then stops, when Opacity reaches 1 or about
			// 100 ticks have passed.
			if (Opacity == 1 || tmr_cnt <= 0)
			{
				Refresh();
				timer.Stop();
				return;
			}
			tmr_cnt--;
		}
		
		public override DialogResult CF_pluginShowSetup()
		{
			DialogResult rVal = DialogResult.Cancel;
			
			try
			{
				// The setup form receives this plugin's config and language readers, so its writes
				// go to the same objects this class reads.
				Setup tempForm = new Setup(MainForm, pluginConfig, pluginLang);
				tempForm.MainForm = MainForm;
				
				rVal = tempForm.ShowDialog();
				if (rVal == DialogResult.OK)
				{
					//*** Set this if upon closing setup you need the show() function to fire
					DidSettingsChange = true;
					LoadSettings();
				}
				
				tempForm.Close();
				tempForm = null;
			}
			catch (Exception e)
			{
				CFTools.writeError(e.ToString());
			}
			
			return rVal;
		}

		private void WriteLog(string msg)
		{
			try
			{
				// Logs only when LOGEVENTS parses as true. A missing or non-boolean value throws,
				// and the catch swallows it, so nothing is logged.
				if (bool.Parse(pluginConfig.ReadField(ConfigSection + "LOGEVENTS")) == true)
				{
					CFTools.writeModuleLog(msg, LogFilePath);
				}
			}
			catch {}
		}

		public void LoadSettings()
		{
			// Refreshes the plugin's display name from the language file, which
			// Setup.SetDisplayName writes.
			CF_params.displayName = TranslateText("DISPLAYNAME");			
			
		}
		
		private string TranslateText(string text)
		{
			string l = pluginLang.ReadField(LanguageSection + text);
			// A missing translation returns the key itself, for example "DISPLAYNAME". Literal
			// backslash-n sequences become real line breaks.
			if (l == "")
				return text;
			return l.Replace("\\n", "\n");
		} 
			
		private void ScalePlugin()
		{
		}						
	}
}
