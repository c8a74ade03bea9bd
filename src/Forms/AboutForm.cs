/*
 * A fixed-size dialog that shows the program name and the running assembly's version; its OK
 * button is both the accept button and the source of DialogResult.OK, so Enter or a click closes
 * it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Forms
{
    /// <summary>
    /// Help > About: the program's name and version.
    /// </summary>
    public class AboutForm : Form
    {
        System.ComponentModel.IContainer components;
        Label labelName;
        Label labelVersion;
        Button buttonOk;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.labelName.Location = new System.Drawing.Point(12, 12);
            this.labelName.Name = "Label_Name";
            this.labelName.Size = new System.Drawing.Size(240, 24);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Chronoport";
            this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelVersion
            // 
            this.labelVersion.Location = new System.Drawing.Point(12, 40);
            this.labelVersion.Name = "Label_Version";
            this.labelVersion.Size = new System.Drawing.Size(240, 20);
            this.labelVersion.TabIndex = 1;
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(95, 70);
            this.buttonOk.Name = "Button_OK";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // AboutForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(264, 105);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.Text = "Chronoport";
            this.ResumeLayout(false);
        }

        public AboutForm()
        {
            this.InitializeComponent();
            // The version is read from the executing assembly at run time, so the label follows
            // each build without changes to the layout.
            this.labelVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
