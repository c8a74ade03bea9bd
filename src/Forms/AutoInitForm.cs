#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace Forms
{
/// <summary>
/// Small form holding a continuous progress bar and a background worker.
/// </summary>
public class AutoInitForm : Form
{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.ComponentModel.BackgroundWorker backgroundWorker;
	/// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so this branch does nothing
            // unless the designer later adds components.
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
		this.progressBar = new System.Windows.Forms.ProgressBar();
                this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
                this.SuspendLayout();
                this.progressBar.Location = new System.Drawing.Point(13, 13);
                this.progressBar.Name = "progressBar";
                this.progressBar.Size = new System.Drawing.Size(267, 23);
                this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
                this.progressBar.TabIndex = 0;
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.ClientSize = new System.Drawing.Size(292, 48);
                this.Controls.Add(this.progressBar);
                this.Name = "AutoInit";
                this.Text = "AutoInit";
                this.ResumeLayout(false);
        }

	public AutoInitForm()
	{
		InitializeComponent();
	}

}

}
