/*
 * Checks DragForm, the draggable button. A press, move and release that goes far enough moves the
 * form and saves its place, relative to the skin origin, in config.xml. A small move snaps back
 * and counts as a click, and a lockable button flips its pressed state only on clicks. Each test
 * instance reads the config text first and writes it back in Dispose.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

using centrafuse.Plugins;
using MultiAppLoader;

namespace Tests
{
	/// <summary>
	/// DragForm over MultiAppLoader's shipped config and skin, moved with the pointer through its own
	/// mouse handlers; the config file is restored afterwards.
	/// </summary>
	public class DragFormTests : IDisposable
	{
		private static readonly string Folder = Path.Combine(PluginTest.Dir, "MultiAppLoader");
		private static readonly string ConfigFile = Path.Combine(Folder, "config.xml");
		private readonly string config = File.ReadAllText(ConfigFile);
		private DragForm button;

		public void Dispose()
		{
			button.Hide();
			button.Dispose();
			File.WriteAllText(ConfigFile, config);
		}

		/// <summary>Shows the button at its saved place, 100,100 from the skin origin 10,20.</summary>
		private void Show(bool lockable, string opacity)
		{
			SkinReader.CFDimensions.xPosition = 10;
			SkinReader.CFDimensions.yPosition = 20;
			ConfigReader file = new ConfigReader(ConfigFile);
			file.WriteField("/APPCONFIG/BTN_OPACITY", opacity);
			CFPlugin.CFParams skin = new CFPlugin.CFParams();
			skin.pluginSkinPath = Path.Combine(Folder, "Skins");
			button = new DragForm(file, skin, "btn_up.png", "btn_down.png");
			button.lockable = lockable;
			// ShowButton takes top 120 and then left 110, so the button starts at 110,120.
			button.ShowButton(0, 120, 110);
		}

		/// <summary>Presses, moves the pointer by dx,dy and releases.</summary>
		private void Move(int dx, int dy)
		{
			Cursor.Position = new Point(120, 120);
			PluginTest.Raise(button, "OnMouseDown", PluginTest.Click);
			Cursor.Position = new Point(120 + dx, 120 + dy);
			PluginTest.Raise(button, "OnMouseMove", PluginTest.Click);
			PluginTest.Raise(button, "OnMouseUp", PluginTest.Click);
		}

		[Fact]
		public void DragMovesAndSavesPlace()
		{
			Show(false, "80");
			Move(30, 15);

			Assert.Equal(new Point(140, 135), button.Location);
			// The saved place is relative to the skin origin, 135 minus 20 and 140 minus 10, under
			// the fields ending in 1 for button index 0.
			Assert.Contains("<BTN_TOP1>115</BTN_TOP1>", File.ReadAllText(ConfigFile));
			Assert.Contains("<BTN_LEFT1>130</BTN_LEFT1>", File.ReadAllText(ConfigFile));
			Assert.True(button.IsWasDrag());
			// Reading the drag flag clears it.
			Assert.False(button.IsWasDrag());

			// A press and release in place leaves the button where it was dragged.
			Move(0, 0);
			Assert.Equal(new Point(140, 135), button.Location);
		}

		[Fact]
		public void SmallMoveSnapsBack()
		{
			Show(false, "80");
			Move(8, 3);

			// The 8,3 move is undone, and the config file is left byte for byte as it was.
			Assert.Equal(new Point(110, 120), button.Location);
			Assert.False(button.IsWasDrag());
			Assert.Equal(config, File.ReadAllText(ConfigFile));
		}

		[Fact]
		public void LockableFlipsOnClickNotOnDrag()
		{
			Show(true, "80");
			Image up = button.BackgroundImage;

			Move(0, 0);
			Assert.True(button.is_pressed);
			Assert.NotSame(up, button.BackgroundImage);

			// A drag doesn't flip the lockable state.
			Move(30, 0);
			Assert.True(button.is_pressed);
			Assert.NotSame(up, button.BackgroundImage);

			Move(0, 0);
			Assert.False(button.is_pressed);
			Assert.Same(up, button.BackgroundImage);
		}

		[Theory]
		[InlineData("50", 0.5)]
		[InlineData("half", 0.8)]
		[InlineData("150", 0.8)]
		public void OpacityIsPercentWithFallback(string opacity, double expected)
		{
			Show(false, opacity);
			Assert.Equal(expected, button.Opacity);
		}
	}
}
