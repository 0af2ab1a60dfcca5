using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

using centrafuse.Plugins;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The AppLoader plugin as the host drives it, over the shipped config and language files;
	/// each test writes the fields it needs to config.xml and the files are restored afterwards.
	/// </summary>
	public class AppLoaderTests : IDisposable
	{
		public static readonly string Dir = Path.GetDirectoryName(typeof(AppLoaderTests).Assembly.Location);
		public static readonly string ConfigFile = Path.Combine(Dir, "config.xml");
		public static readonly string LangFile = Path.Combine(Dir, "Languages", "English.xml");
		public static readonly string Program = Path.Combine(Dir, "data", "record.sh");
		private static readonly string Runs = Path.Combine(Dir, "data", "runs.txt");
		private static readonly string LogFile = Path.Combine(Dir, "Log.txt");

		private readonly string config = File.ReadAllText(ConfigFile);
		private readonly string lang = File.ReadAllText(LangFile);
		protected AppLoader.AppLoader plugin;

		public AppLoaderTests()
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
		protected AppLoader.AppLoader Start(params string[] fields)
		{
			ConfigReader file = new ConfigReader(ConfigFile);
			for (int i = 0; i < fields.Length; i += 2)
				file.WriteField("/APPCONFIG/" + fields[i], fields[i + 1]);
			file.Save();
			plugin = new AppLoader.AppLoader();
			plugin.CF_pluginInit();
			return plugin;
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

		[Fact]
		public void InitPlacesButtonAndSetsDisplayName()
		{
			Start("BTN_TOP", "5", "BTN_LEFT", "7");

			Assert.Equal(new Point(17, 25), ToggleButton.Location);
			Assert.Equal(new Size(48, 48), ToggleButton.Size);
			Assert.Equal(0.8, ToggleButton.Opacity);
			Assert.Equal("App Loader", plugin.CF_params.displayName);

			plugin.pluginLang.WriteField("/APPLANG/APPLOADER/DISPLAYNAME", "");
			plugin.LoadSettings();
			Assert.Equal("DISPLAYNAME", plugin.CF_params.displayName);
		}

		[Theory]
		[InlineData("half")]
		[InlineData("150")]
		public void BadOpacityFallsBack(string opacity)
		{
			Start("BTN_OPACITY", opacity);
			Assert.Equal(0.8, ToggleButton.Opacity);
		}

		[Fact]
		public void ShowSizesToOffsetAreaAndStartsProgramOnce()
		{
			Start("EXE", Program, "CMD", "-x two", "FULLSCREEN", "False", "TOP_OFFSET", "30", "BOTTOM_OFFSET", "40");
			plugin.CF_pluginShow();

			Assert.Equal(new Rectangle(10, 50, 400, 230), plugin.Bounds);
			Assert.Equal(new[] { Path.GetDirectoryName(Program) + "|-x two" }, Started);
			Assert.True(ToggleButton.Visible);

			plugin.CF_pluginShow();
			Assert.Single(Started);
		}

		[Fact]
		public void ToggleSwitchesBetweenFullAndOffsetHeight()
		{
			Start("EXE", Program, "TOP_OFFSET", "30", "BOTTOM_OFFSET", "20");
			plugin.CF_pluginShow();
			Image up = ToggleButton.BackgroundImage;

			Raise(ToggleButton, "OnMouseDown", Click);
			Assert.NotSame(up, ToggleButton.BackgroundImage);
			Raise(ToggleButton, "OnMouseUp", Click);
			Assert.Same(up, ToggleButton.BackgroundImage);
			Assert.Equal(new Rectangle(10, 50, 400, 300 - 30 - 30), plugin.Bounds);

			Raise(ToggleButton, "OnMouseUp", Click);
			Assert.Equal(new Rectangle(10, 20, 400, 300), plugin.Bounds);
		}

		[Fact]
		public void FailedLaunchStillShowsButtonAndHideHidesIt()
		{
			Start("EXE", "");
			plugin.CF_pluginShow();
			Assert.True(ToggleButton.Visible);

			plugin.CF_pluginHide();
			Assert.False(ToggleButton.Visible);
			Assert.False(plugin.Visible);
		}

		[Fact]
		public void CloseEndsProgram()
		{
			Start("EXE", Program);
			plugin.CF_pluginShow();
			Process program = Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(Dir, "data", "pid.txt"))));

			plugin.CF_pluginClose();
			plugin = null;
			Assert.True(program.WaitForExit(1000));
		}

		[Theory]
		[InlineData("True")]
		[InlineData("False")]
		public void LogIsWrittenOnlyWhenLogEventsIsTrue(string logEvents)
		{
			Start("LOGEVENTS", logEvents, "EXE", "");
			plugin.CF_pluginShow();

			if (logEvents == "True")
				Assert.Contains("Starting process", File.ReadAllText(LogFile));
			else
				Assert.False(File.Exists(LogFile));
		}
	}
}
