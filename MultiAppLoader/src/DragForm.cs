/*
 * Shows a skin image as a borderless, always-on-top button form that the user can drag around the
 * screen. Pressing the mouse hooks the move handler, and releasing it either saves the new place
 * to the plugin config or, for a short drag, snaps the form back to its saved place. Saved places
 * are offsets from the skin origin in SkinReader.CFDimensions, keyed by button_num, so ShowButton
 * should set the index before any drag. Lockable forms toggle a pressed state on each click, and
 * requests to close the form are cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using centrafuse.Plugins;

namespace MultiAppLoader
{
    public class DragForm : Form
    {
        /// <summary>
        /// Hooked to MouseMove only from MouseDown until MouseUp, so the form follows the cursor
        /// only while a mouse button is held.
        /// </summary>
        private MouseEventHandler moveDelegate;
        /// <summary>
        /// Last cursor screen position, used to work out the step for each move event.
        /// </summary>
        private int oldX, oldY;
        /// <summary>
        /// Cursor screen position at MouseDown, used to measure the whole drag distance on release.
        /// </summary>
        private int startX, startY;
        /// <summary>
        /// Set by any nonzero cursor step, and cleared by a snap-back or by IsWasDrag.
        /// </summary>
        private bool wasMove = false;
        private Image img_up;
        private Image img_down;
        private ConfigReader plugin_config;
        /// <summary>
        /// Zero-based index, and the config keys add one to it.
        /// </summary>
        public int button_num = 0;
        private bool pressed = false;
        /// <summary>
        /// When true, each click toggles the pressed state instead of showing the down image only
        /// while the button is held.
        /// </summary>
        public bool lockable = false;

        public DragForm(ConfigReader pluginConfig, CFPlugin.CFParams CF_params, string img_up_path, string img_down_path)
        {
            this.TopMost = true;            
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.Manual;
            plugin_config = pluginConfig;
            // BTN_OPACITY is a percent, so "60" gives 0.6. A parse failure keeps 0.8, and a value
            // such as 150 (1.5) is also replaced by 0.8.
            double opac = 0.8;
            try
            {
                opac = double.Parse(pluginConfig.ReadField("/APPCONFIG/BTN_OPACITY")) / 100d;
            }
            catch { }
            this.Opacity = (opac < 0) || (opac > 1) ? 0.8 : opac ;
            // Set images
            if (System.IO.File.Exists(System.IO.Path.Combine(CF_params.pluginSkinPath, img_up_path)))
            {
                img_up = Image.FromFile(System.IO.Path.Combine(CF_params.pluginSkinPath, img_up_path));
            }
            if (System.IO.File.Exists(System.IO.Path.Combine(CF_params.pluginSkinPath, img_down_path)))
            {
                img_down = Image.FromFile(System.IO.Path.Combine(CF_params.pluginSkinPath, img_down_path));
            }            
            // Setup form
            
            this.BackgroundImage = img_up;
            this.Width = img_up.Width;
            this.Height = img_up.Height;
            // BackColor equals TransparencyKey, so the bare form and any image pixels of that
            // colour are see-through.
            this.BackColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.TransparencyKey = System.Drawing.Color.FromArgb(100,100,100);
            // Setup events
            FormClosing += new FormClosingEventHandler(OnCloseButton);
            this.MouseDown += new MouseEventHandler(this.DragForm_MouseDown);
            this.MouseUp += new MouseEventHandler(this.DragForm_MouseUp);
            moveDelegate += new MouseEventHandler(DragForm_MouseMove);
        }

        private void DragForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!lockable)
            {
                this.BackgroundImage = img_down;
            }
            this.MouseMove += moveDelegate;
            oldX = Cursor.Position.X;
            oldY = Cursor.Position.Y;
            startX = Cursor.Position.X;
            startY = Cursor.Position.Y;
        }

        private void OnCloseButton(object sender, FormClosingEventArgs e)
        {
            // The form is never closed by a close request.
            e.Cancel = true;
        }

        private void DragForm_MouseMove(object sender, MouseEventArgs e)
        {
            // Unhooking while Location changes keeps this handler from running again for the move
            // it causes itself.
            this.MouseMove -= moveDelegate;
            if ((Cursor.Position.X - oldX) != 0 || (Cursor.Position.Y - oldY) != 0) wasMove = true;
            this.Location = new Point(this.Location.X + Cursor.Position.X - oldX, this.Location.Y + Cursor.Position.Y - oldY);
            oldX = Cursor.Position.X;
            oldY = Cursor.Position.Y;
            this.MouseMove += moveDelegate;
        }

        private void DragForm_MouseUp(object sender, MouseEventArgs e)
        {
            // Example: press at (100,100) and release at (105,108); neither axis moves more than
            // 10, so the form goes back to its saved place and wasMove is cleared, making this a
            // click.
            if (Math.Abs(Cursor.Position.X - startX) > 10 || Math.Abs(Cursor.Position.Y - startY) > 10)
            {
                if (wasMove)
                {
                    // Keys count from 1, so button_num 0 writes BTN_TOP1 and BTN_LEFT1. The place is
                    // stored as an offset from the skin origin, as the snap-back reads it.
                    plugin_config.WriteField("/APPCONFIG/BTN_TOP" + (button_num + 1).ToString(), (this.Top - SkinReader.CFDimensions.yPosition).ToString());
                    plugin_config.WriteField("/APPCONFIG/BTN_LEFT" + (button_num + 1).ToString(), (this.Left - SkinReader.CFDimensions.xPosition).ToString());
                    plugin_config.Save();
                }
            }
            else
            {
                // This adds the saved offset back to the skin origin, which reverses the
                // subtraction done when saving.
                this.Top = SkinReader.CFDimensions.yPosition + int.Parse(plugin_config.ReadField("/APPCONFIG/BTN_TOP" + (button_num + 1).ToString()));
                this.Left = SkinReader.CFDimensions.xPosition + int.Parse(plugin_config.ReadField("/APPCONFIG/BTN_LEFT" + (button_num + 1).ToString()));
                wasMove = false;
            }
            if (lockable)
            {
                // A click flips the state and the image, while a drag leaves the state alone and
                // shows the image that matches it.
                if (!wasMove)
                {
                    if (pressed)
                    {
                        this.BackgroundImage = img_up;
                    }
                    else
                    {
                        this.BackgroundImage = img_down;
                    }
                    pressed = !pressed;
                }
                else
                {
                    if (pressed)
                    {
                        this.BackgroundImage = img_down;
                    }
                    else
                    {
                        this.BackgroundImage = img_up;
                    }
                }                
            }                        
            else
            {
                this.BackgroundImage = img_up;
            }
            // Unhooking here ends dragging until the next MouseDown.
            this.MouseMove -= moveDelegate;
        }

        /// <summary>
        /// Reading the flag clears it, so only the first call after a drag returns true.
        /// </summary>
        public bool IsWasDrag()
        {
            bool tmp =  wasMove;
            wasMove = false;
            return tmp;
        }

        public void ShowButton(int but_num, int top, int left)
        {
            button_num = but_num;
            this.Top = top;
            this.Left = left;
            this.Show();
            // The size is reset from the current background image once the form is shown.
            this.Width = this.BackgroundImage.Width;
            this.Height = this.BackgroundImage.Height;
        }

        public bool is_pressed
        {
            get
            {
                return pressed;
            }
        }
    }
}
