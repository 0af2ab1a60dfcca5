/*
 * Hosts the AppLoader plugin in a window the way the front end would. Once shown, it records the
 * grey panel's screen rectangle as the skin area, hands itself to the plugin and initialises it.
 * One button then shows or hides the plugin and another opens its setup. The plugin is closed when
 * the window closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using centrafuse.Plugins;

namespace Host
{
	/// <summary>
	/// Example host: a main window that does the front end's part for the AppLoader plugin. Its grey
	/// area is the skin area where the plugin appears.
	/// </summary>
	public class MainWindow : Form, ICFMain
	{
		private AppLoader.AppLoader plugin = new AppLoader.AppLoader();
		private Button showButton = new Button();
		private Button setupButton = new Button();
		private Panel area = new Panel();

		public MainWindow()
		{
			Text = "Host";
			ClientSize = new Size(800, 600);
			showButton.SetBounds(0, 0, 200, 40);
			setupButton.SetBounds(200, 0, 200, 40);
			setupButton.Text = "Setup";
			area.SetBounds(0, 40, 800, 560);
			area.BackColor = Color.DimGray;
			Controls.AddRange(new Control[] { showButton, setupButton, area });

			showButton.Click += new EventHandler(OnShowButton);
			setupButton.Click += new EventHandler(OnSetupButton);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// The panel's client area in screen coordinates, since plugins are placed by screen
			// position.
			Rectangle skin = area.RectangleToScreen(area.ClientRectangle);
			SkinReader.CFDimensions.xPosition = skin.X;
			SkinReader.CFDimensions.yPosition = skin.Y;
			SkinReader.CFDimensions.width = skin.Width;
			SkinReader.CFDimensions.height = skin.Height;
			SkinReader.CFDimensions.heightRatio = 1;

			// The skin area and MainForm are set before init, which places the plugin's button
			// from the skin origin.
			plugin.MainForm = this;
			plugin.CF_pluginInit();
			showButton.Text = plugin.CF_params.displayName;
		}

		private void OnShowButton(object sender, EventArgs e)
		{
			if (plugin.Visible)
				plugin.CF_pluginHide();
			else
				plugin.CF_pluginShow();
		}

		private void OnSetupButton(object sender, EventArgs e)
		{
			plugin.CF_pluginShowSetup();
			// Setup can rename the plugin, so the caption is read again.
			showButton.Text = plugin.CF_params.displayName;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			plugin.CF_pluginClose();
			base.OnFormClosed(e);
		}

		[STAThread]
		public static void Main()
		{
			Application.Run(new MainWindow());
		}
	}
}
