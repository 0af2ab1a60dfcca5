/*
 * Drives the AppLoader plugin through init, show, hide, close and its toggle button, with each
 * test first writing its config fields through PluginTest.Start. Results are read from the
 * plugin's bounds, its private button form, the lines the test program records for each start, and
 * the log file. The skin area is at 10,20, sized 400 by 300, with heightRatio 1.5.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

using centrafuse.Plugins;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>The plugin's jobs as the host drives them.</summary>
	public class AppLoaderTests : PluginTest
	{
		[Fact]
		public void InitPlacesButtonAndSetsDisplayName()
		{
			Start("BTN_TOP", "5", "BTN_LEFT", "7");

			// The button lands at the skin origin 10,20 plus BTN_LEFT 7 and BTN_TOP 5.
			Assert.Equal(new Point(17, 25), ToggleButton.Location);
			Assert.Equal(new Size(48, 48), ToggleButton.Size);
			Assert.Equal("App Loader", plugin.CF_params.displayName);

			// With an empty display name in the language file, reloading settings leaves the
			// field's own name as the display name.
			plugin.pluginLang.WriteField("/APPLANG/APPLOADER/DISPLAYNAME", "");
			plugin.LoadSettings();
			Assert.Equal("DISPLAYNAME", plugin.CF_params.displayName);
		}

		/// <summary>
		/// Text that is not a number and 150 both give 0.8.
		/// </summary>
		[Theory]
		[InlineData("50", 0.5)]
		[InlineData("half", 0.8)]
		[InlineData("150", 0.8)]
		public void OpacityIsPercentWithFallback(string opacity, double expected)
		{
			Start("BTN_OPACITY", opacity);
			Assert.Equal(expected, ToggleButton.Opacity);
		}

		[Fact]
		public void ShowSizesToOffsetAreaAndStartsProgramOnce()
		{
			Start("EXE", Program, "CMD", "-x two", "FULLSCREEN", "False", "TOP_OFFSET", "30", "BOTTOM_OFFSET", "40");
			plugin.CF_pluginShow();

			// The y position is 20 plus the top offset 30, and the height loses 30 and 60, which
			// is the bottom offset 40 times heightRatio 1.5.
			Assert.Equal(new Rectangle(10, 50, 400, 300 - 30 - 60), plugin.Bounds);
			Assert.Equal(new[] { Path.GetDirectoryName(Program) + "|-x two" }, Started);
			Assert.True(ToggleButton.Visible);

			// A second show doesn't start the program again.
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

			// A second release returns to the full skin area at 10,20, sized 400 by 300.
			Raise(ToggleButton, "OnMouseUp", Click);
			Assert.Equal(new Rectangle(10, 20, 400, 300), plugin.Bounds);
		}

		[Fact]
		public void FailedLaunchStillShowsButtonAndHideHidesIt()
		{
			Start("EXE", "");
			plugin.CF_pluginShow();
			Assert.True(ToggleButton.Visible);
			Raise(ToggleButton, "OnMouseUp", Click);

			plugin.CF_pluginHide();
			Assert.False(ToggleButton.Visible);
			Assert.False(plugin.Visible);
		}

		[Fact]
		public void ShowWithoutButtonWhenInitFailed()
		{
			Start("BTN_TOP", "");
			plugin.CF_pluginShow();
			Assert.True(plugin.Visible);
			Assert.False(ToggleButton.Visible);
		}

		[Fact]
		public void CloseEndsProgram()
		{
			Start("EXE", Program);
			plugin.CF_pluginShow();
			Process program = Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(Dir, "data", "pid.txt"))));

			plugin.CF_pluginClose();
			// Cleared so Dispose doesn't close the plugin a second time.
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
