/*
 * Main window that shows measurement data arriving over a serial connection. Text frames fill
 * read-only fields and a log box, and graphic frames are added to a shared sample set that a
 * ChronoSamplePanel plots. The form does not own the connection: it attaches handlers to a shared
 * engine and port monitor when it is built and detaches them when it closes. Starting a
 * measurement stops port monitoring, clears the samples and opens the engine on the port stored in
 * the settings, which a Connected monitor status overwrites. Closing the connection restarts
 * monitoring, and only a later Connected status re-enables Start. The menus also load and save
 * sample files, print through a shared printer document and switch the translation language at run
 * time.
 */
namespace Forms {
 using System;
 public class MainForm : System.Windows.Forms.Form
 {
   /// <summary>
   /// Dispose checks this for null, because InitializeComponent as shown never creates it.
   /// </summary>
   private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button buttonStart;
    private System.Windows.Forms.Button buttonStop;
    private System.Windows.Forms.MenuStrip menuStrip;
    private System.Windows.Forms.ToolStripMenuItem menuItemFile;
    private System.Windows.Forms.ToolStripMenuItem menuItemFileOpen;
    private System.Windows.Forms.ToolStripMenuItem menuItemFileSave;
    private System.Windows.Forms.ToolStripMenuItem menuItemHelp;
    private System.Windows.Forms.ToolStripMenuItem menuItemHelpAbout;
    /// <summary>
    /// Plots the shared sample set, which the constructor hands it as AppContext.Instance.Samples.
    /// AddChronogramFrame refreshes it for each graphic frame.
    /// </summary>
    private ChronoSamplePanel chronoSamplePanel;
    private System.Windows.Forms.TextBox textBoxBeatRate;
    private System.Windows.Forms.ToolStripMenuItem menuItemSettings;
    private System.Windows.Forms.TextBox textBoxBeatError;
    private System.Windows.Forms.TextBox textBoxPeriod;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem menuItemFileExit;
    private System.Windows.Forms.TextBox textBoxProgress;
    private System.Windows.Forms.TextBox textBoxBeatNumber;
    private System.Windows.Forms.TextBox textBoxSelectedBeatNumber;
    private System.Windows.Forms.TextBox textBoxMode;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.ToolStripMenuItem menuItemHelpHelp;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripMenuItem menuItemTest;
    private System.Windows.Forms.ToolStripMenuItem menuItemTestStart;
    private System.Windows.Forms.ToolStripMenuItem menuItemTestStop;
    private System.Windows.Forms.Label labelProgress;
    private System.Windows.Forms.Label labelPeriod;
    private System.Windows.Forms.Label labelBeatRate;
    private System.Windows.Forms.Label labelBeatError;
    private System.Windows.Forms.Label labelBeatNumber;
    private System.Windows.Forms.Label labelMode;
    private System.Windows.Forms.Label labelSelectedBeatNumber;
    private System.Windows.Forms.ToolStripMenuItem menuItemFilePrint;
    private System.Windows.Forms.ToolStripMenuItem menuItemFilePrintPreview;
    private System.Windows.Forms.ToolStripMenuItem menuItemFilePrintSetup;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripMenuItem menuItemSettingsLanguage;
    /// <summary>
    /// Read-only multi-line log, filled by AppendLog for text frames and by PopulateAppData after a
    /// file load. Pressing Stop copies its content into the samples.
    /// </summary>
    private System.Windows.Forms.TextBox logTextBox;
    private System.Windows.Forms.StatusStrip statusStrip;
    /// <summary>
    /// Shows the port monitor state and is written only by UpdatePortStatus.
    /// </summary>
    private System.Windows.Forms.ToolStripStatusLabel statusStripConnMonitorState;
    private System.Windows.Forms.ToolStripMenuItem aToolStripMenuItem;
   /// <summary>
   /// Backing field for IsMinimized, set in MainForm_Resize when the window's width or height drops
   /// to zero.
   /// </summary>
   private bool minimized;
   protected override void Dispose(bool disposing)
   {
    if (disposing && components != null)
    {
     components.Dispose();
    }
    base.Dispose(disposing);
   }

   #region Windows Form Designer generated code
   /// <summary>
   /// Builds and lays out every control and wires the event handlers. Layout is suspended first and
   /// resumed at the end, so the many property changes cause one layout pass. The constructor
   /// overwrites the Text values set here with ApplyTranslations straight afterwards, and it also
   /// resets the panel's RefreshInterval of 1000 to 0.
   /// </summary>
   private void InitializeComponent()
   {
     System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
     this.buttonStart = new System.Windows.Forms.Button();
     this.buttonStop = new System.Windows.Forms.Button();
     this.menuStrip = new System.Windows.Forms.MenuStrip();
     this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemFileOpen = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemFileSave = new System.Windows.Forms.ToolStripMenuItem();
     this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
     this.menuItemFilePrint = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemFilePrintPreview = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemFilePrintSetup = new System.Windows.Forms.ToolStripMenuItem();
     this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
     this.menuItemFileExit = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemSettings = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemSettingsLanguage = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemHelpHelp = new System.Windows.Forms.ToolStripMenuItem();
     this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
     this.menuItemHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemTest = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemTestStart = new System.Windows.Forms.ToolStripMenuItem();
     this.menuItemTestStop = new System.Windows.Forms.ToolStripMenuItem();
     this.textBoxBeatRate = new System.Windows.Forms.TextBox();
     this.textBoxBeatError = new System.Windows.Forms.TextBox();
     this.textBoxPeriod = new System.Windows.Forms.TextBox();
     this.textBoxProgress = new System.Windows.Forms.TextBox();
     this.textBoxBeatNumber = new System.Windows.Forms.TextBox();
     this.textBoxSelectedBeatNumber = new System.Windows.Forms.TextBox();
     this.textBoxMode = new System.Windows.Forms.TextBox();
     this.groupBox1 = new System.Windows.Forms.GroupBox();
     this.labelMode = new System.Windows.Forms.Label();
     this.labelSelectedBeatNumber = new System.Windows.Forms.Label();
     this.labelBeatNumber = new System.Windows.Forms.Label();
     this.labelBeatRate = new System.Windows.Forms.Label();
     this.labelBeatError = new System.Windows.Forms.Label();
     this.labelPeriod = new System.Windows.Forms.Label();
     this.labelProgress = new System.Windows.Forms.Label();
     this.logTextBox = new System.Windows.Forms.TextBox();
     this.statusStrip = new System.Windows.Forms.StatusStrip();
     this.statusStripConnMonitorState = new System.Windows.Forms.ToolStripStatusLabel();
     this.aToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
     this.chronoSamplePanel = new ChronoSamplePanel();
     this.menuStrip.SuspendLayout();
     this.groupBox1.SuspendLayout();
     this.statusStrip.SuspendLayout();
     this.SuspendLayout();
     // 
     // buttonStart
     // 
     this.buttonStart.Enabled = false;
     this.buttonStart.Location = new System.Drawing.Point(121, 325);
     this.buttonStart.Name = "Button_Start";
     this.buttonStart.Size = new System.Drawing.Size(110, 23);
     this.buttonStart.TabIndex = 0;
     this.buttonStart.Text = "Start";
     this.buttonStart.UseVisualStyleBackColor = true;
     this.buttonStart.Click += new System.EventHandler(this.ButtonStart_Click);
     // 
     // buttonStop
     // 
     this.buttonStop.Enabled = false;
     this.buttonStop.Location = new System.Drawing.Point(348, 325);
     this.buttonStop.Name = "Button_Stop";
     this.buttonStop.Size = new System.Drawing.Size(114, 23);
     this.buttonStop.TabIndex = 1;
     this.buttonStop.Text = "Stop";
     this.buttonStop.UseVisualStyleBackColor = true;
     this.buttonStop.Click += new System.EventHandler(this.ButtonStop_Click);
     // 
     // menuStrip
     // 
     this.menuStrip.BackColor = System.Drawing.SystemColors.Control;
     this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
     this.menuItemFile,
     this.menuItemSettings,
     this.menuItemHelp});
     this.menuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
     this.menuStrip.Location = new System.Drawing.Point(0, 0);
     this.menuStrip.Name = "menuStrip";
     this.menuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
     this.menuStrip.Size = new System.Drawing.Size(631, 24);
     this.menuStrip.TabIndex = 2;
     this.menuStrip.Text = "menuStrip";
     // 
     // menuItemFile
     // 
     this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
     this.menuItemFileOpen,
     this.menuItemFileSave,
     this.toolStripSeparator1,
     this.menuItemFilePrint,
     this.menuItemFilePrintPreview,
     this.menuItemFilePrintSetup,
     this.toolStripSeparator3,
     this.menuItemFileExit});
     this.menuItemFile.Name = "MenuItem_File";
     this.menuItemFile.Size = new System.Drawing.Size(37, 20);
     this.menuItemFile.Text = "File";
     // 
     // menuItemFileOpen
     // 
     this.menuItemFileOpen.Name = "MenuItem_File_Open";
     this.menuItemFileOpen.Size = new System.Drawing.Size(143, 22);
     this.menuItemFileOpen.Text = "Open";
     this.menuItemFileOpen.Click += new System.EventHandler(this.MenuItemFileOpen_Click);
     // 
     // menuItemFileSave
     // 
     this.menuItemFileSave.Name = "MenuItem_File_Save";
     this.menuItemFileSave.Size = new System.Drawing.Size(143, 22);
     this.menuItemFileSave.Text = "Save as...";
     this.menuItemFileSave.Click += new System.EventHandler(this.MenuItemFileSave_Click);
     // 
     // toolStripSeparator1
     // 
     this.toolStripSeparator1.Name = "toolStripSeparator1";
     this.toolStripSeparator1.Size = new System.Drawing.Size(140, 6);
     // 
     // menuItemFilePrint
     // 
     this.menuItemFilePrint.Name = "MenuItem_File_Print";
     this.menuItemFilePrint.Size = new System.Drawing.Size(143, 22);
     this.menuItemFilePrint.Text = "Print";
     this.menuItemFilePrint.Click += new System.EventHandler(this.MenuItemFilePrint_Click);
     // 
     // menuItemFilePrintPreview
     // 
     this.menuItemFilePrintPreview.Name = "MenuItem_File_PrintPreview";
     this.menuItemFilePrintPreview.Size = new System.Drawing.Size(143, 22);
     this.menuItemFilePrintPreview.Text = "Print preview";
     this.menuItemFilePrintPreview.Click += new System.EventHandler(this.MenuItemFilePrintPreview_Click);
     // 
     // menuItemFilePrintSetup
     // 
     this.menuItemFilePrintSetup.Name = "MenuItem_File_PrintSetup";
     this.menuItemFilePrintSetup.Size = new System.Drawing.Size(143, 22);
     this.menuItemFilePrintSetup.Text = "Print setup";
     this.menuItemFilePrintSetup.Click += new System.EventHandler(this.MenuItemFilePrintSetup_Click);
     // 
     // toolStripSeparator3
     // 
     this.toolStripSeparator3.Name = "toolStripSeparator3";
     this.toolStripSeparator3.Size = new System.Drawing.Size(140, 6);
     // 
     // menuItemFileExit
     // 
     this.menuItemFileExit.Name = "MenuItem_File_Exit";
     this.menuItemFileExit.Size = new System.Drawing.Size(143, 22);
     this.menuItemFileExit.Text = "Exit";
     this.menuItemFileExit.Click += new System.EventHandler(this.MenuItemFileExit_Click);
     // 
     // menuItemSettings
     // 
     this.menuItemSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
     this.menuItemSettingsLanguage});
     this.menuItemSettings.Name = "MenuItem_Settings";
     this.menuItemSettings.Size = new System.Drawing.Size(61, 20);
     this.menuItemSettings.Text = "Settings";
     // 
     // menuItemSettingsLanguage
     // 
     this.menuItemSettingsLanguage.Name = "MenuItem_Settings_Language";
     this.menuItemSettingsLanguage.Size = new System.Drawing.Size(126, 22);
     this.menuItemSettingsLanguage.Text = "Language";
     // 
     // menuItemHelp
     // 
     this.menuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
     this.menuItemHelpHelp,
     this.toolStripSeparator2,
     this.menuItemHelpAbout});
     this.menuItemHelp.Name = "MenuItem_Help";
     this.menuItemHelp.Size = new System.Drawing.Size(44, 20);
     this.menuItemHelp.Text = "Help";
     // 
     // menuItemHelpHelp
     // 
     this.menuItemHelpHelp.Name = "MenuItem_Help_Help";
     this.menuItemHelpHelp.Size = new System.Drawing.Size(107, 22);
     this.menuItemHelpHelp.Text = "Help";
     this.menuItemHelpHelp.Click += new System.EventHandler(this.MenuItemHelpHelp_Click);
     // 
     // toolStripSeparator2
     // 
     this.toolStripSeparator2.Name = "toolStripSeparator2";
     this.toolStripSeparator2.Size = new System.Drawing.Size(104, 6);
     // 
     // menuItemHelpAbout
     // 
     this.menuItemHelpAbout.Name = "MenuItem_Help_About";
     this.menuItemHelpAbout.Size = new System.Drawing.Size(107, 22);
     this.menuItemHelpAbout.Text = "About";
     this.menuItemHelpAbout.Click += new System.EventHandler(this.MenuItemHelpAbout_Click);
     // 
     // menuItemTest
     // 
     this.menuItemTest.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
     this.menuItemTestStart,
     this.menuItemTestStop});
     this.menuItemTest.Name = "MenuItem_Test";
     this.menuItemTest.Size = new System.Drawing.Size(41, 20);
     this.menuItemTest.Text = "Test";
     // 
     // menuItemTestStart
     // 
     this.menuItemTestStart.Name = "MenuItem_Test_Start";
     this.menuItemTestStart.Size = new System.Drawing.Size(98, 22);
     this.menuItemTestStart.Text = "Start";
     this.menuItemTestStart.Click += new System.EventHandler(this.MenuItemTestStart_Click);
     // 
     // menuItemTestStop
     // 
     this.menuItemTestStop.Name = "MenuItem_Test_Stop";
     this.menuItemTestStop.Size = new System.Drawing.Size(98, 22);
     this.menuItemTestStop.Text = "Stop";
     this.menuItemTestStop.Click += new System.EventHandler(this.MenuItemTestStop_Click);
     // 
     // textBoxBeatRate
     // 
     this.textBoxBeatRate.BackColor = System.Drawing.SystemColors.Control;
     this.textBoxBeatRate.BorderStyle = System.Windows.Forms.BorderStyle.None;
     this.textBoxBeatRate.Location = new System.Drawing.Point(129, 19);
     this.textBoxBeatRate.Name = "TextBox_BeatRate";
     this.textBoxBeatRate.ReadOnly = true;
     this.textBoxBeatRate.Size = new System.Drawing.Size(76, 13);
     this.textBoxBeatRate.TabIndex = 5;
     this.textBoxBeatRate.Text = ".";
     this.textBoxBeatRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
     // 
     // textBoxBeatError
     // 
     this.textBoxBeatError.BorderStyle = System.Windows.Forms.BorderStyle.None;
     this.textBoxBeatError.Location = new System.Drawing.Point(142, 45);
     this.textBoxBeatError.Name = "TextBox_BeatError";
     this.textBoxBeatError.ReadOnly = true;
     this.textBoxBeatError.Size = new System.Drawing.Size(63, 13);
     this.textBoxBeatError.TabIndex = 6;
     this.textBoxBeatError.Text = ".";
     this.textBoxBeatError.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
     // 
     // textBoxPeriod
     // 
     this.textBoxPeriod.BorderStyle = System.Windows.Forms.BorderStyle.None;
     this.textBoxPeriod.Location = new System.Drawing.Point(142, 71);
     this.textBoxPeriod.Name = "TextBox_Period";
     this.textBoxPeriod.ReadOnly = true;
     this.textBoxPeriod.Size = new System.Drawing.Size(63, 13);
     this.textBoxPeriod.TabIndex = 7;
     this.textBoxPeriod.Text = ".";
     this.textBoxPeriod.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
     // 
     // textBoxProgress
     // 
     this.textBoxProgress.BorderStyle = System.Windows.Forms.BorderStyle.None;
     this.textBoxProgress.Location = new System.Drawing.Point(142, 96);
     this.textBoxProgress.Name = "TextBox_Progress";
     this.textBoxProgress.ReadOnly = true;
     this.textBoxProgress.Size = new System.Drawing.Size(63, 13);
     this.textBoxProgress.TabIndex = 8;
     this.textBoxProgress.Text = ".";
     this.textBoxProgress.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
     // 
     // textBoxBeatNumber
     // 
     this.textBoxBeatNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
     this.textBoxBeatNumber.Location = new System.Drawing.Point(498, 19);
     this.textBoxBeatNumber.Name = "TextBox_BeatNumber";
     this.textBoxBeatNumber.ReadOnly = true;
     this.textBoxBeatNumber.Size = new System.Drawing.Size(93, 13);
     this.textBoxBeatNumber.TabIndex = 9;
     this.textBoxBeatNumber.Text = ".";
     this.textBoxBeatNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
     // 
     // textBoxSelectedBeatNumber
     // 
     this.textBoxSelectedBeatNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
     this.textBoxSelectedBeatNumber.Location = new System.Drawing.Point(498, 45);
     this.textBoxSelectedBeatNumber.Name = "TextBox_SelectedBeatNumber";
     this.textBoxSelectedBeatNumber.ReadOnly = true;
     this.textBoxSelectedBeatNumber.Size = new System.Drawing.Size(93, 13);
     this.textBoxSelectedBeatNumber.TabIndex = 10;
     this.textBoxSelectedBeatNumber.Text = ".";
     this.textBoxSelectedBeatNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
     // 
     // textBoxMode
     // 
     this.textBoxMode.BorderStyle = System.Windows.Forms.BorderStyle.None;
     this.textBoxMode.Location = new System.Drawing.Point(498, 71);
     this.textBoxMode.Name = "TextBox_Mode";
     this.textBoxMode.ReadOnly = true;
     this.textBoxMode.Size = new System.Drawing.Size(93, 13);
     this.textBoxMode.TabIndex = 11;
     this.textBoxMode.Text = ".";
     this.textBoxMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
     // 
     // groupBox1
     // 
     this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
     | System.Windows.Forms.AnchorStyles.Right)));
     this.groupBox1.Controls.Add(this.labelMode);
     this.groupBox1.Controls.Add(this.labelSelectedBeatNumber);
     this.groupBox1.Controls.Add(this.labelBeatNumber);
     this.groupBox1.Controls.Add(this.labelBeatRate);
     this.groupBox1.Controls.Add(this.labelBeatError);
     this.groupBox1.Controls.Add(this.labelPeriod);
     this.groupBox1.Controls.Add(this.labelProgress);
     this.groupBox1.Controls.Add(this.textBoxBeatRate);
     this.groupBox1.Controls.Add(this.textBoxMode);
     this.groupBox1.Controls.Add(this.textBoxBeatError);
     this.groupBox1.Controls.Add(this.textBoxSelectedBeatNumber);
     this.groupBox1.Controls.Add(this.textBoxPeriod);
     this.groupBox1.Controls.Add(this.textBoxBeatNumber);
     this.groupBox1.Controls.Add(this.textBoxProgress);
     this.groupBox1.Location = new System.Drawing.Point(12, 197);
     this.groupBox1.Name = "groupBox1";
     this.groupBox1.Size = new System.Drawing.Size(607, 122);
     this.groupBox1.TabIndex = 12;
     this.groupBox1.TabStop = false;
     // 
     // labelMode
     // 
     this.labelMode.Location = new System.Drawing.Point(353, 71);
     this.labelMode.Name = "Label_Mode";
     this.labelMode.Size = new System.Drawing.Size(111, 13);
     this.labelMode.TabIndex = 18;
     this.labelMode.Text = "Label_Mode";
     // 
     // labelSelectedBeatNumber
     // 
     this.labelSelectedBeatNumber.Location = new System.Drawing.Point(353, 45);
     this.labelSelectedBeatNumber.Name = "Label_SelectedBeatNumber";
     this.labelSelectedBeatNumber.Size = new System.Drawing.Size(154, 13);
     this.labelSelectedBeatNumber.TabIndex = 17;
     this.labelSelectedBeatNumber.Text = "Label_SelectedBeatNumber";
     // 
     // labelBeatNumber
     // 
     this.labelBeatNumber.AutoSize = true;
     this.labelBeatNumber.Location = new System.Drawing.Point(353, 19);
     this.labelBeatNumber.Name = "Label_BeatNumber";
     this.labelBeatNumber.Size = new System.Drawing.Size(98, 13);
     this.labelBeatNumber.TabIndex = 16;
     this.labelBeatNumber.Text = "Label_BeatNumber";
     // 
     // labelBeatRate
     // 
     this.labelBeatRate.AutoSize = true;
     this.labelBeatRate.Location = new System.Drawing.Point(6, 19);
     this.labelBeatRate.Name = "Label_BeatRate";
     this.labelBeatRate.Size = new System.Drawing.Size(84, 13);
     this.labelBeatRate.TabIndex = 15;
     this.labelBeatRate.Text = "Label_BeatRate";
     // 
     // labelBeatError
     // 
     this.labelBeatError.AutoSize = true;
     this.labelBeatError.Location = new System.Drawing.Point(6, 45);
     this.labelBeatError.Name = "Label_BeatError";
     this.labelBeatError.Size = new System.Drawing.Size(83, 13);
     this.labelBeatError.TabIndex = 14;
     this.labelBeatError.Text = "Label_BeatError";
     // 
     // labelPeriod
     // 
     this.labelPeriod.AutoSize = true;
     this.labelPeriod.Location = new System.Drawing.Point(6, 71);
     this.labelPeriod.Name = "Label_Period";
     this.labelPeriod.Size = new System.Drawing.Size(69, 13);
     this.labelPeriod.TabIndex = 13;
     this.labelPeriod.Text = "Label_Period";
     // 
     // labelProgress
     // 
     this.labelProgress.AutoSize = true;
     this.labelProgress.Location = new System.Drawing.Point(6, 96);
     this.labelProgress.Name = "Label_Progress";
     this.labelProgress.Size = new System.Drawing.Size(80, 13);
     this.labelProgress.TabIndex = 12;
     this.labelProgress.Text = "Label_Progress";
     // 
     // logTextBox
     // 
     this.logTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
     | System.Windows.Forms.AnchorStyles.Left)
     | System.Windows.Forms.AnchorStyles.Right)));
     this.logTextBox.BackColor = System.Drawing.SystemColors.Window;
     this.logTextBox.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
     this.logTextBox.Location = new System.Drawing.Point(12, 354);
     this.logTextBox.Multiline = true;
     this.logTextBox.Name = "LogTextBox";
     this.logTextBox.ReadOnly = true;
     this.logTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
     this.logTextBox.Size = new System.Drawing.Size(607, 231);
     this.logTextBox.TabIndex = 3;
     // 
     // statusStrip
     // 
     this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
     this.statusStripConnMonitorState});
     this.statusStrip.Location = new System.Drawing.Point(0, 588);
     this.statusStrip.Name = "statusStrip";
     this.statusStrip.Size = new System.Drawing.Size(631, 22);
     this.statusStrip.TabIndex = 13;
     this.statusStrip.Text = "statusStrip";
     // 
     // statusStripConnMonitorState
     // 
     this.statusStripConnMonitorState.Name = "statusStrip_ConnMonitorState";
     this.statusStripConnMonitorState.Size = new System.Drawing.Size(105, 17);
     this.statusStripConnMonitorState.Text = "ConnMonitorState";
     // 
     // aToolStripMenuItem
     // 
     this.aToolStripMenuItem.Name = "aToolStripMenuItem";
     this.aToolStripMenuItem.Size = new System.Drawing.Size(25, 20);
     this.aToolStripMenuItem.Text = "a";
     // 
     // chronoSamplePanel
     // 
     this.chronoSamplePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
     | System.Windows.Forms.AnchorStyles.Right)));
     this.chronoSamplePanel.RefreshInterval = 1000;
     this.chronoSamplePanel.BackColor = System.Drawing.SystemColors.Control;
     this.chronoSamplePanel.PlotBackColor = System.Drawing.Color.White;
     this.chronoSamplePanel.PlotForeColor = System.Drawing.Color.Black;
     this.chronoSamplePanel.ScrollOffset = 0;
     this.chronoSamplePanel.Location = new System.Drawing.Point(12, 27);
     this.chronoSamplePanel.Name = "chronoSamplePanel";
     this.chronoSamplePanel.Size = new System.Drawing.Size(600, 144);
     this.chronoSamplePanel.TabIndex = 4;
     this.chronoSamplePanel.LineWidth = 1;
     this.chronoSamplePanel.Zoom = 2;
     // 
     // MainForm
     // 
     this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
     this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
     this.ClientSize = new System.Drawing.Size(631, 610);
     this.Controls.Add(this.statusStrip);
     this.Controls.Add(this.groupBox1);
     this.Controls.Add(this.chronoSamplePanel);
     this.Controls.Add(this.logTextBox);
     this.Controls.Add(this.buttonStop);
     this.Controls.Add(this.buttonStart);
     this.Controls.Add(this.menuStrip);
     this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
     this.MainMenuStrip = this.menuStrip;
     this.MinimumSize = new System.Drawing.Size(639, 608);
     this.Name = "MainForm";
     this.Text = "Chronoport";
     this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
     this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
     this.Resize += new System.EventHandler(this.MainForm_Resize);
     this.menuStrip.ResumeLayout(false);
     this.menuStrip.PerformLayout();
     this.groupBox1.ResumeLayout(false);
     this.groupBox1.PerformLayout();
     this.statusStrip.ResumeLayout(false);
     this.statusStrip.PerformLayout();
     this.ResumeLayout(false);
     this.PerformLayout();
   }
   #endregion
   /// <summary>
   /// True while the window has zero width or height. Only the form itself can change it.
   /// </summary>
   public bool IsMinimized {
     get { return minimized; }
     private set { minimized = value; }
   }
   /// <summary>
   /// InitializeComponent must run first, because ApplyTranslations and PopulateLanguageMenu write
   /// into the controls it creates.
   /// </summary>
   public MainForm() {
     InitializeComponent();
     ApplyTranslations();
     PopulateLanguageMenu();
     
     chronoSamplePanel.Samples = global::Protocol.AppContext.Instance.Samples;
     // No timed refresh until StartMeasurement sets 1000. This overrides the value set in
     // InitializeComponent.
     chronoSamplePanel.RefreshInterval = 0;
     // The engine and monitor are shared through AppContext, so these handlers may be raised from
     // their own threads; OnDataReceived and OnPortStatusChanged marshal onto the UI thread.
     // MainForm_FormClosed removes all three handlers.
     global::Protocol.AppContext.Instance.Engine.AddDataReceivedHandler(new global::Codec.SerialConnection.DataReceivedHandler(OnDataReceived));
     global::Protocol.AppContext.Instance.Engine.AddClosedHandler(new global::Codec.SerialConnection.PortEventHandler(OnConnectionClosed));
     global::Protocol.AppContext.Instance.Monitor.StatusChanged += new global::Utilities.PortMonitor.PortStatusHandler(OnPortStatusChanged);
   }
      
   /// <summary>
   /// Writes the current translation into every menu item, label and button, so it can run again
   /// after SetLanguage loads another language. It refreshes the status strip only for the
   /// Connected and Searching states; any other state keeps its current text. It greys out the
   /// three print items when no printers are installed.
   /// </summary>
   private void ApplyTranslations() {
     menuItemFile.Text = global::Utilities.Localizer.Translate("MenuItem_File");
     menuItemFileOpen.Text = global::Utilities.Localizer.Translate("MenuItem_File_Open");
     menuItemFileSave.Text = global::Utilities.Localizer.Translate("MenuItem_File_Save");
     menuItemFileExit.Text = global::Utilities.Localizer.Translate("MenuItem_File_Exit");
     menuItemFilePrint.Text = global::Utilities.Localizer.Translate("MenuItem_File_Print");
     menuItemFilePrintPreview.Text = global::Utilities.Localizer.Translate("MenuItem_File_PrintPreview");
     menuItemFilePrintSetup.Text = global::Utilities.Localizer.Translate("MenuItem_File_PrintSetup");

	 menuItemTest.Text = global::Utilities.Localizer.Translate("MenuItem_Test");
     menuItemTestStart.Text = global::Utilities.Localizer.Translate("MenuItem_Test_Start");
     menuItemTestStop.Text = global::Utilities.Localizer.Translate("MenuItem_Test_Stop");

	 menuItemSettings.Text = global::Utilities.Localizer.Translate("MenuItem_Settings");
     menuItemSettingsLanguage.Text = global::Utilities.Localizer.Translate("MenuItem_Settings_Language");
     
     menuItemHelp.Text = global::Utilities.Localizer.Translate("MenuItem_Help");
     menuItemHelpHelp.Text = global::Utilities.Localizer.Translate("MenuItem_Help_Help");
     menuItemHelpAbout.Text = global::Utilities.Localizer.Translate("MenuItem_Help_About");
     
	 labelProgress.Text = global::Utilities.Localizer.Translate("MainForm_Label_Progress");    
     labelBeatRate.Text = global::Utilities.Localizer.Translate("MainForm_Label_BeatRate");
     labelBeatError.Text = global::Utilities.Localizer.Translate("MainForm_Label_BeatError");    
     labelPeriod.Text = global::Utilities.Localizer.Translate("MainForm_Label_Period");
     labelBeatNumber.Text = global::Utilities.Localizer.Translate("MainForm_Label_BeatNumber");
     labelSelectedBeatNumber.Text = global::Utilities.Localizer.Translate("MainForm_Label_SelectedBeatNumber");    
     labelMode.Text = global::Utilities.Localizer.Translate("MainForm_Label_Mode");

     buttonStart.Text = global::Utilities.Localizer.Translate("MainForm_Button_Start");
     buttonStop.Text = global::Utilities.Localizer.Translate("MainForm_Button_Stop");
     
     if (global::Protocol.AppContext.Instance.Monitor.State == global::Utilities.PortMonitor.PortState.Connected)
       UpdatePortStatus(global::Protocol.AppContext.Instance.Monitor.State, global::Protocol.AppContext.Instance.Monitor.PortName);
     if (global::Protocol.AppContext.Instance.Monitor.State == global::Utilities.PortMonitor.PortState.Searching)
       UpdatePortStatus(global::Protocol.AppContext.Instance.Monitor.State, "");
     
     if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0) {
       menuItemFilePrint.Enabled = false;
       menuItemFilePrintPreview.Enabled = false;
       menuItemFilePrintSetup.Enabled = false;
     }
   }
   
   private void PopulateLanguageMenu() {
     // Languages come from the texts folder named in the settings. Each entry's Key serves as the
     // item's name suffix, its caption and its Tag, so the caption shows the key itself
     // untranslated. Items are appended to the Language submenu.
     global::Utilities.Localizer.TranslationList languages = global::Utilities.Localizer.LoadLanguageList(global::Protocol.AppSettings.Instance.TextsPath);
     
     global::Graphics.Pair<string, string> language_pair;
     for(int i=0; i<languages.Entries().Count; i++) {
       language_pair = languages.Entries()[i];
       TaggedMenuItem<string> language_menu_item = new TaggedMenuItem<string>();
       language_menu_item.Name = "MenuItem_Settings_Language_" + language_pair.Key();
       language_menu_item.Text = language_pair.Key();
       // LanguageMenuItem_Click reads this Tag back and passes it to SetLanguage.
       language_menu_item.Tag = language_pair.Key();
       language_menu_item.Click += new System.EventHandler(this.LanguageMenuItem_Click);
       
       menuItemSettingsLanguage.DropDownItems.Add(language_menu_item);
     }
   }
   
   
   /// <summary>
   /// The language is stored in the settings before loading, because LoadTranslations is given it
   /// from there. The help file path and the settings saved in FormClosed also use the stored
   /// value.
   /// </summary>
   private void SetLanguage(string language) {
     global::Protocol.AppSettings.Instance.language = language;
     global::Utilities.Localizer.Instance().LoadTranslations(global::Protocol.AppSettings.Instance.TextsPath, global::Protocol.AppSettings.Instance.language);
     ApplyTranslations();
   }
   
   /// <summary>
   /// Treats a window with zero width or height as minimized and stops panel refresh. On restore,
   /// the 1000 interval comes back only while the engine is not Closed. For example, restoring to
   /// 631x610 with the port open sets 1000, while with the port closed the interval stays 0.
   /// </summary>
   private void MainForm_Resize(object sender, System.EventArgs e) {
     System.Console.WriteLine("[i] MainForm::Resize");
     
     // The sender is the form itself, as this handler is attached to this.Resize.
     System.Windows.Forms.Control control = (System.Windows.Forms.Control)sender;
     System.Drawing.Size size = control.Size;
     if (size.Width == 0 || control.Size.Height == 0) {
       chronoSamplePanel.RefreshInterval = 0;
       this.IsMinimized = true;
     }
     else {
       if (global::Protocol.AppContext.Instance.Engine.State() != global::Codec.SerialConnection.ConnectionState.Closed) {
         chronoSamplePanel.RefreshInterval = 1000;
       }
       this.IsMinimized = false;
     }
   }
   
   private void LanguageMenuItem_Click(object sender, System.EventArgs e) {
     // Only the TaggedMenuItem<string> items built by PopulateLanguageMenu use this handler, so
     // the cast yields an item whose Tag holds the language key.
     TaggedMenuItem<string> item = sender as TaggedMenuItem<string>;
     this.SetLanguage(item.Tag);
   }
   
   private void MenuItemHelpAbout_Click(object sender, System.EventArgs e) {
     // Shown modal and centred on this form, then disposed right after it closes, since ShowDialog
     // does not dispose the form.
     AboutForm form = new AboutForm();
     form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
     form.ShowDialog();
     form.Dispose();
   }
   
   private void MenuItemFileExit_Click(object sender, System.EventArgs e) {
     // Close raises FormClosing, which stops any measurement, and then FormClosed, which detaches
     // the handlers and saves the settings.
     this.Close();
   }
   
   private void MenuItemTestStart_Click(object sender, System.EventArgs e) {
     StartMeasurement();
   }
   
   private void MenuItemTestStop_Click(object sender, System.EventArgs e) {
     StopMeasurement();
   }
   
   private void MenuItemHelpHelp_Click(object sender, System.EventArgs e) {
     // The help file name carries the current language, relative to the working directory. For
     // example, language "en" gives Data/ChronoportHelp-en.chm.
     string path = "Data/ChronoportHelp-" + global::Protocol.AppSettings.Instance.language + ".chm";
     
     try {
       // Mono's shell execute on Linux never hands a document on to xdg-open, so there the viewer
       // is started through xdg-open itself.
       if (System.Environment.OSVersion.Platform == System.PlatformID.Unix && System.IO.File.Exists(path))
         System.Diagnostics.Process.Start("xdg-open", path);
       else
         System.Diagnostics.Process.Start(path);
     }
     catch {
       // Any failure to start a viewer is reported together with the path, which fills the {0}
       // slot of the translated message.
       string message = string.Format(global::Utilities.Localizer.Translate("ERR_Missing_file"), path);
       System.Windows.Forms.MessageBox.Show(message);
     }
   }
   
   private void ButtonStart_Click(object sender, System.EventArgs e) {
     StartMeasurement();
   }
   
   private void ButtonStop_Click(object sender, System.EventArgs e) {
     StopMeasurement();
     // Copies the log as shown into the sample set, so a later Save includes it. This runs while
     // the connection may still be closing on its background thread.
     global::Protocol.AppContext.Instance.Samples.SetLogText(this.logTextBox.Text);
   }
   
   /// <summary>
   /// Sets a TextBox's text from any thread. Off the creating thread, the change is posted with
   /// BeginInvoke and applied later without waiting, so the new text may not be visible yet when
   /// this returns. The target must be a TextBox, or the cast throws InvalidCastException.
   /// </summary>
   public void SetTextSafe(object target, string text) {
     System.Windows.Forms.TextBox box = (System.Windows.Forms.TextBox)target;
     
     // InvokeRequired required compares the thread ID of the
     // calling thread to the thread ID of the creating thread.
     // If these threads are different, it returns true.
     if (box.InvokeRequired) {
       box.BeginInvoke(new System.Windows.Forms.MethodInvoker(delegate {
       box.Text = text;}));              
     }
     else {
       box.Text = text;
     }
   }
   /// <summary>
   /// The engine can raise this from another thread. In that case the frame is queued with
   /// BeginInvoke through logTextBox, which shares the form's thread. ProcessFrame therefore always
   /// runs on the UI thread, and frames are handled in the order they were queued.
   /// </summary>
   private void OnDataReceived(object sender, global::Codec.SerialConnection.DataReceivedEventArgs e) {
     if (!this.InvokeRequired) {
       this.ProcessFrame(sender, e);
     }
     else {
       logTextBox.BeginInvoke(new System.Windows.Forms.MethodInvoker(delegate {
       this.ProcessFrame(sender, e);}));
     }
   }
   
   private void ProcessFrame(object sender, global::Codec.SerialConnection.DataReceivedEventArgs e) {
     // Each value frame is cast to TextFrame and stored in its Samples field, so Save and
     // PopulateAppData can bring it back, then shown in its box. Text frames go to the log,
     // Graphics frames go to the plot, and any other type is ignored.
     switch(e.Data.Type()) {
       case global::Protocol.Frame.FrameType.BeatError:
         global::Protocol.AppContext.Instance.Samples.BeatErrorValue = ((global::Presentation.TextFrame)e.Data).Text;
         SetTextSafe(textBoxBeatError, global::Protocol.AppContext.Instance.Samples.BeatErrorValue);
         break;
       case global::Protocol.Frame.FrameType.BeatNumber:
         global::Protocol.AppContext.Instance.Samples.BeatNumberValue = ((global::Presentation.TextFrame)e.Data).Text;
         SetTextSafe(textBoxBeatNumber, global::Protocol.AppContext.Instance.Samples.BeatNumberValue);
         break;
       case global::Protocol.Frame.FrameType.Mode:
         global::Protocol.AppContext.Instance.Samples.ModeValue = ((global::Presentation.TextFrame)e.Data).Text;
         SetTextSafe(textBoxMode, global::Protocol.AppContext.Instance.Samples.ModeValue);
         break;
       case global::Protocol.Frame.FrameType.PeriodTime:
         global::Protocol.AppContext.Instance.Samples.PeriodValue = ((global::Presentation.TextFrame)e.Data).Text;
         SetTextSafe(textBoxPeriod, global::Protocol.AppContext.Instance.Samples.PeriodValue);
         break;
       case global::Protocol.Frame.FrameType.SelectedBeatNumber:
         global::Protocol.AppContext.Instance.Samples.SelectedBeatNumberValue = ((global::Presentation.TextFrame)e.Data).Text;
         SetTextSafe(textBoxSelectedBeatNumber, global::Protocol.AppContext.Instance.Samples.SelectedBeatNumberValue);
         break;
       case global::Protocol.Frame.FrameType.Text:
         ShowTextFrame(e.Data);
         break;
       case global::Protocol.Frame.FrameType.BeatRate:
         global::Protocol.AppContext.Instance.Samples.BeatRateValue = ((global::Presentation.TextFrame)e.Data).Text;
         SetTextSafe(textBoxBeatRate, global::Protocol.AppContext.Instance.Samples.BeatRateValue);
         break;
       case global::Protocol.Frame.FrameType.Progress:
         global::Protocol.AppContext.Instance.Samples.ProgressValue = ((global::Presentation.TextFrame)e.Data).Text;
         SetTextSafe(textBoxProgress, global::Protocol.AppContext.Instance.Samples.ProgressValue);
         break;
       case global::Protocol.Frame.FrameType.Graphics:
         AddChronogramFrame(e.Data);
         break;
     }
   }
   
   private void ShowTextFrame(global::Protocol.Frame frame) {
     global::Presentation.TextFrame textFrame = (global::Presentation.TextFrame)frame;     
     AppendLog(textFrame.Text);
   }
   
   /// <summary>
   /// Handles the ClearScreen character: if the text contains it, the log is cleared and only what
   /// follows its last occurrence is appended. Newlines become CRLF, and the two characters
   /// backslash and t become a tab. For example, "ab" + ClearScreen + "cd\n" gives index 2, clears
   /// the log and appends "cd\r\n". Text without the marker is appended whole, and text ending in
   /// it only clears the log.
   /// </summary>
   private void AppendLog(string text)
   {
     int starting_index = text.LastIndexOf((char)global::Codec.Checksum.ClearScreen);
     
     if (starting_index != -1)
       logTextBox.Clear();
     
     string text_to_append = text.Substring(starting_index+1).Replace("\n", "\r\n").Replace("\\t", "\t");
        
     // Skips the append when nothing follows the marker. This includes empty text, where the index
     // is -1 and 0 < 0 is false.
     if (starting_index+1 < text.Length) {
       logTextBox.AppendText(text_to_append);
     }
   }
   
   /// <summary>
   /// Copies the frame's raw data into a new BitBlock appended to the shared samples. The panel
   /// then re-reads them, scrolls to the newest data and repaints itself and its children.
   /// </summary>
   private void AddChronogramFrame(global::Protocol.Frame frame)
   {
     global::Graphics.CloneableFrame chronogram = (global::Graphics.CloneableFrame)frame;     
     global::Protocol.AppContext.Instance.Samples.AddBlock(new global::Codec.BitBlock(chronogram.data));
     chronoSamplePanel.RefreshData();
     chronoSamplePanel.ScrollToEnd();
     chronoSamplePanel.Invalidate(true);
   }
   
   private void MenuItemFilePrintSetup_Click(object sender, System.EventArgs e) {
     System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
     
     // The footer format receives the current date as {0} and the time as {1}. Each print action
     // sets it anew, so the output carries the time it was made.
     global::Protocol.AppContext.Instance.Printer.FooterText = string.Format(
       global::Utilities.Localizer.Translate("Print_Footer"), 
       System.DateTime.Now.ToShortDateString(), 
       System.DateTime.Now.ToShortTimeString());
          
     // The dialog edits settings on the shared printer document that Print and Print preview also
     // use.
     dialog.Document = global::Protocol.AppContext.Instance.Printer.Document;
     dialog.ShowDialog();
   }
   
   private void MenuItemFilePrintPreview_Click(object sender, System.EventArgs e) {
     System.Windows.Forms.PrintPreviewDialog dialog = new System.Windows.Forms.PrintPreviewDialog();

     global::Protocol.AppContext.Instance.Printer.FooterText = string.Format(
       global::Utilities.Localizer.Translate("Print_Footer"), 
       System.DateTime.Now.ToShortDateString(), 
       System.DateTime.Now.ToShortTimeString());

     dialog.Document = global::Protocol.AppContext.Instance.Printer.Document;
     dialog.ShowDialog();
     dialog.Dispose();
   }
   
   private void MenuItemFilePrint_Click(object sender, System.EventArgs e) {

     global::Protocol.AppContext.Instance.Printer.FooterText = string.Format(
       global::Utilities.Localizer.Translate("Print_Footer"), 
       System.DateTime.Now.ToShortDateString(), 
       System.DateTime.Now.ToShortTimeString());
          
     // Prints straight away with the document's current settings, without a dialog.
     global::Protocol.AppContext.Instance.Printer.Document.Print();
   }
   
   private void MenuItemFileOpen_Click(object sender, System.EventArgs e) {
     System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
         
     dialog.CheckFileExists = true;
     dialog.Filter = global::Utilities.Localizer.Translate("Var_Filename_Filter");

     if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
       try {
         // Any exception from Load or from the refresh after it is caught and shown as a load
         // error naming the file.
         global::Protocol.AppContext.Instance.Samples.Load(dialog.FileName);
         
         // The panel re-reads the loaded samples, and PopulateAppData restores the value fields
         // and the log from them.
         chronoSamplePanel.RefreshData();
         this.PopulateAppData();
         this.Invalidate(true);
       }
       catch {
         System.Windows.Forms.MessageBox.Show(this, string.Format(
           global::Utilities.Localizer.Translate("ERR_FileLoad_Error"), dialog.FileName),
           global::Utilities.Localizer.Translate("ERR_File_Error"),
           System.Windows.Forms.MessageBoxButtons.OK,
           System.Windows.Forms.MessageBoxIcon.Hand);
       }

     }
   }
   
   private void MenuItemFileSave_Click(object sender, System.EventArgs e) {
     System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
     
     // The proposed name is the current time formatted with a translated pattern. Because
     // AddExtension and DefaultExt are set, a name typed without an extension gets .chr appended.
     dialog.FileName = System.DateTime.Now.ToString(global::Utilities.Localizer.Translate("Var_Save_Filename_Format"));
     dialog.CheckFileExists = false;
     dialog.AddExtension = true;
     dialog.Filter = global::Utilities.Localizer.Translate("Var_Filename_Filter");
     dialog.DefaultExt = "chr";
     
     if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
       try {
         // Any exception while saving is caught and shown as a save error naming the file.
         global::Protocol.AppContext.Instance.Samples.Save(dialog.FileName);
       }
       catch {
         System.Windows.Forms.MessageBox.Show(this, string.Format(
           global::Utilities.Localizer.Translate("ERR_FileSave_Error"), dialog.FileName),
           global::Utilities.Localizer.Translate("ERR_File_Error"),
           System.Windows.Forms.MessageBoxButtons.OK,
           System.Windows.Forms.MessageBoxIcon.Hand);
       }
     }     
   }
   
   private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
     // Stops any running measurement before the window goes. The close itself runs on a background
     // thread and does not delay closing.
     StopMeasurement();
   }
   
   private void MainForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e) {
     // The engine and the monitor outlive the form, so its handlers are detached from them.
     global::Protocol.AppContext.Instance.Engine.RemoveDataReceivedHandler(new global::Codec.SerialConnection.DataReceivedHandler(OnDataReceived));
     global::Protocol.AppContext.Instance.Engine.RemoveClosedHandler(new global::Codec.SerialConnection.PortEventHandler(OnConnectionClosed));
     // Removing a new delegate instance works because delegates compare equal when their target
     // and method match.
     global::Protocol.AppContext.Instance.Monitor.StatusChanged -= new global::Utilities.PortMonitor.PortStatusHandler(OnPortStatusChanged);
     // Persists the settings, including the chosen language and the port name from the last
     // Connected status.
     global::Protocol.AppSettings.Instance.Save();
   }
   
   /// <summary>
   /// Must run on the UI thread and throws ApplicationException otherwise. So the SetTextSafe calls
   /// here always take their direct path, and the boxes hold the new text when this returns.
   /// </summary>
   private void PopulateAppData() {
     if (this.InvokeRequired) {
       throw new System.ApplicationException("PopulateAppData() called from the non-GUI thread");
     }
       
     global::Application.SampleSet appdata = global::Protocol.AppContext.Instance.Samples;
     SetTextSafe(textBoxProgress, appdata.ProgressValue);
     SetTextSafe(textBoxBeatRate, appdata.BeatRateValue);
     SetTextSafe(textBoxBeatError, appdata.BeatErrorValue);
     SetTextSafe(textBoxPeriod, appdata.PeriodValue);
     SetTextSafe(textBoxBeatNumber, appdata.BeatNumberValue);
     SetTextSafe(textBoxSelectedBeatNumber, appdata.SelectedBeatNumberValue);
     SetTextSafe(textBoxMode, appdata.ModeValue);
     
     logTextBox.Clear();
     // Rebuilds the log from the stored lines with CRLF after each one, replacing whatever was
     // shown.
     foreach(string line in appdata.LogLines) { logTextBox.AppendText(line);  logTextBox.AppendText("\r\n"); }
         
     this.Invalidate();
   }
   
   /// <summary>
   /// Monitoring stops before the port is opened, so the monitor and the measurement never hold the
   /// port at the same time. The samples are cleared even if the port then fails to open; monitoring
   /// then starts again.
   /// </summary>
   private void StartMeasurement() {
     StopMonitoring();
       
     global::Protocol.AppContext.Instance.Samples.Clear();
     
     // comPort is set by UpdatePortStatus on a Connected status. While it is empty, the user is
     // told and monitoring resumes.
     if (global::Protocol.AppSettings.Instance.comPort == "") {
       System.Windows.Forms.MessageBox.Show(string.Format(
         global::Utilities.Localizer.Translate("ERR_Unspecified_Com_Port"), global::Protocol.AppSettings.Instance.comPort));
       StartMonitoring();
     }
     else {
       // An engine that is already open is kept as it is; only a closed one gets the port name and
       // is opened.
       if (global::Protocol.AppContext.Instance.Engine.State() == global::Codec.SerialConnection.ConnectionState.Closed) {
         global::Protocol.AppContext.Instance.Engine.PortName(global::Protocol.AppSettings.Instance.comPort);
         global::Protocol.AppContext.Instance.Engine.Open();
       }
       
       // The state is checked again after Open to find out whether opening succeeded.
       if (global::Protocol.AppContext.Instance.Engine.State() == global::Codec.SerialConnection.ConnectionState.Closed) {
         global::Utilities.Checksums.ShowMessage(string.Format(global::Utilities.Localizer.Translate("ERR_Cannot_open_port"), global::Protocol.AppSettings.Instance.comPort));
         StartMonitoring();
         return;
       }
      
       // On success, the plot starts from a fresh view with a 1000 refresh interval. Start is
       // disabled and Stop enabled until StopMeasurement.
       chronoSamplePanel.ResetView();
       chronoSamplePanel.RefreshInterval = 1000;
       buttonStart.Enabled  = false;
       buttonStop.Enabled = true;
     }
   }
   
   private void StopMeasurement() {
     // Stop is disabled at once. Start stays disabled until a Connected monitor status re-enables
     // it after OnConnectionClosed restarts monitoring.
     buttonStop.Enabled = false;
     
     if (global::Protocol.AppContext.Instance.Engine.State() != global::Codec.SerialConnection.ConnectionState.Closed) {
       // Engine.Close runs on its own thread so the UI thread does not block, and IsBackground
       // keeps that thread from holding the process open on exit. If the engine is already Closed,
       // no thread is started.
       System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(global::Protocol.AppContext.Instance.Engine.Close));
       t.Name = "COM disconnect thread";
       t.IsBackground = true;
       t.Start();
     }     
   }
   
   /// <summary>
   /// Raised by the engine once the connection closes. Plot refresh stops and monitoring restarts
   /// so the port can be found again.
   /// </summary>
   private void OnConnectionClosed(global::Codec.SerialConnection connection) {
     chronoSamplePanel.RefreshInterval = 0;
     StartMonitoring();
   }
   
   private void OnPortStatusChanged(object sender, global::Utilities.PortMonitor.PortStatusEventArgs e) {
     if (this.InvokeRequired) {
     // Uses Invoke rather than BeginInvoke, so the monitor's thread waits until the status strip
     // and the Start button are updated.
     statusStrip.Invoke(new System.Windows.Forms.MethodInvoker(delegate { 
       UpdatePortStatus(e.State, e.PortName); }));
     }
     else {
       UpdatePortStatus(e.State, e.PortName);
     }
   
   }
   
   private void StartMonitoring() {
     global::Utilities.PortMonitor monitor = global::Protocol.AppContext.Instance.Monitor;

     // The handler is attached before Start, so a status raised as monitoring begins reaches the
     // form. StopMonitoring detaches it again.
     monitor.StatusChanged += new global::Utilities.PortMonitor.PortStatusHandler(OnPortStatusChanged);
     monitor.Start();
     
   }
   
   private void StopMonitoring() {
     // The handler is detached before Stop, so no status raised while stopping reaches
     // UpdatePortStatus and re-enables Start during a measurement.
     global::Protocol.AppContext.Instance.Monitor.StatusChanged -= new global::Utilities.PortMonitor.PortStatusHandler(OnPortStatusChanged);
     global::Protocol.AppContext.Instance.Monitor.Stop();     
   }
   
   private void UpdatePortStatus(global::Utilities.PortMonitor.PortState state, string portName) {
     // Start is enabled only for Connected, which also stores the port name in the settings for
     // StartMeasurement. For example, port COM3 shows the Connected text followed by " (COM3)".
     // Any other state leaves everything unchanged.
     switch(state) {
       case global::Utilities.PortMonitor.PortState.Disabled:
         statusStripConnMonitorState.Text = global::Utilities.Localizer.Translate("StatusBar_Monitoring_Disabled");
         buttonStart.Enabled = false;
         break;
       case global::Utilities.PortMonitor.PortState.Searching:
         statusStripConnMonitorState.Text = global::Utilities.Localizer.Translate("StatusBar_Monitoring_Searching");
         buttonStart.Enabled = false;
         break;
       case global::Utilities.PortMonitor.PortState.Connected:
         global::Protocol.AppSettings.Instance.comPort = portName;
         statusStripConnMonitorState.Text = global::Utilities.Localizer.Translate("StatusBar_Monitoring_Connected") + " (" + global::Protocol.AppSettings.Instance.comPort + ")";
         buttonStart.Enabled = true;
         break;
     }
   }
 }    
}
