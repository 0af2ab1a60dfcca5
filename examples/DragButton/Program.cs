using System;
using System.IO;
using System.Windows.Forms;

using centrafuse.Plugins;
using MultiAppLoader;

namespace DragButton
{
	/// <summary>
	/// Example: a main window whose position is the skin origin, with one lockable DragForm over
	/// MultiAppLoader's config and skin, shown at its saved place as a plugin would show it.
	/// </summary>
	public class MainWindow : Form
	{
		private DragForm button;

		public MainWindow()
		{
			Text = "DragButton";
			StartPosition = FormStartPosition.Manual;
			SetBounds(0, 0, 640, 480);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			SkinReader.CFDimensions.xPosition = Left;
			SkinReader.CFDimensions.yPosition = Top;

			string folder = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "MultiAppLoader");
			ConfigReader config = new ConfigReader(Path.Combine(folder, "config.xml"));
			CFPlugin.CFParams skin = new CFPlugin.CFParams();
			skin.pluginSkinPath = Path.Combine(folder, "Skins");

			button = new DragForm(config, skin, "btn_up.png", "btn_down.png");
			button.lockable = true;
			button.ShowButton(0, Top + int.Parse(config.ReadField("/APPCONFIG/BTN_TOP1")), Left + int.Parse(config.ReadField("/APPCONFIG/BTN_LEFT1")));
		}

		[STAThread]
		public static void Main()
		{
			Application.Run(new MainWindow());
		}
	}
}
