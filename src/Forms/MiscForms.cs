/*
 * Defines two WinForms pieces: TableForm, a designer-built form with a button and a multiline text
 * box in a 2-by-2 table that fills the form, and TaggedMenuItem, a menu item that carries a typed
 * value.
 */
using System.Windows.Forms;

namespace Forms
{
    public class TableForm : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Button button1;
        private TextBox textBox1;

        public TableForm()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.button1 = new Button();
            this.textBox1 = new TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 50F ) );
            this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 50F ) );
            this.tableLayoutPanel1.Controls.Add( this.button1, 0, 0 );
            this.tableLayoutPanel1.Controls.Add( this.textBox1, 1, 1 );
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point( 0, 0 );
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Percent, 50F ) );
            this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Percent, 50F ) );
            this.tableLayoutPanel1.Size = new System.Drawing.Size( 284, 264 );
            this.tableLayoutPanel1.TabIndex = 0;
            this.button1.Location = new System.Drawing.Point( 3, 3 );
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size( 75, 23 );
            this.button1.TabIndex = 0;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.textBox1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.textBox1.Location = new System.Drawing.Point( 145, 135 );
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size( 136, 126 );
            this.textBox1.TabIndex = 1;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size( 284, 264 );
            this.Controls.Add( this.tableLayoutPanel1 );
            this.Name = "TableForm";
            this.Text = "TableForm";
            this.tableLayoutPanel1.ResumeLayout( false );
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }

    class TaggedMenuItem<T> : ToolStripMenuItem
    {
        /// <summary>
        /// Declared with new, this field hides the base Tag; code that reads Tag through a
        /// ToolStripMenuItem reference gets the base property, not this value.
        /// </summary>
        public new T Tag;
        public TaggedMenuItem()
        {}
        public TaggedMenuItem( T value )
        {
            Tag = value;
        }
    }
}
