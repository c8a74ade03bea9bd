/*
 * Shows a language-specific splash image, with the window sized to the image, and closes it after
 * three seconds. Program runs this window to completion before it starts the main window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace Forms
{
    public class SplashForm : Form
    {
        System.ComponentModel.IContainer components;
        PictureBox pictureBox;
        Timer timer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The picture box does not dispose the image it shows.
            if (disposing && this.pictureBox.Image != null)
            {
                // This also releases the file that Image.FromFile keeps open.
                this.pictureBox.Image.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.ImageLocation = "";
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Name = "PictureBox_";
            this.pictureBox.Size = new System.Drawing.Size(99, 51);
            this.pictureBox.TabIndex = 0;
            this.pictureBox.TabStop = false;
            this.pictureBox.WaitOnLoad = true;
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 3000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // SplashForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Splash";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = " ";
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.SplashForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        public SplashForm()
        {
            this.InitializeComponent();
            this.pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
        }

        /// <summary>
        /// Fires when the 3000 ms timer elapses; the timer is enabled from construction.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            this.Close();
        }

        void SplashForm_Shown(object sender, EventArgs e)
        {
            // The path is relative, so it resolves against the working directory. If the
            // language's image is missing the English one is used, and with neither file the form
            // stops its timer and closes at once.
            string path = "Data/Splash-" + Protocol.AppSettings.Instance.language + ".bmp";
            if (!File.Exists(path))
            {
                path = "Data/Splash-en.bmp";
            }
            if (!File.Exists(path))
            {
                this.timer.Stop();
                this.Close();
                return;
            }
            Image image = Image.FromFile(path);
            this.pictureBox.Image = image;
            this.pictureBox.Width = image.Width;
            this.pictureBox.Height = image.Height;
            this.ClientSize = new Size(this.pictureBox.Width, this.pictureBox.Height);
        }
    }
}
