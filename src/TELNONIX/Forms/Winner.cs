/*
 * Shows a fixed-size, borderless-control dialog that displays the given winner text beneath a
 * picture, and closes when its single button is clicked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TELNONIX.Forms
{
	/// <summary>
	/// Summary description for Winner.
	/// </summary>
	public class Winner : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Panel winnerPanel;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.PictureBox pictureBox1;

		/// <summary>
		/// Lets callers change the shown text after construction.
		/// </summary>
		public void SetText(string text) { labelName.Text = text; }

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Winner(string winnerText)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// This must follow InitializeComponent, which creates labelName and fills it with the
			// "Someone!" placeholder that this assignment replaces.
			labelName.Text = winnerText;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Winner));
			this.buttonClose = new System.Windows.Forms.Button();
			this.winnerPanel = new System.Windows.Forms.Panel();
			this.labelName = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.winnerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			this.buttonClose.BackColor = System.Drawing.SystemColors.Control;
			this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonClose.Location = new System.Drawing.Point(192, 96);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 2;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// winnerPanel
			// 
			this.winnerPanel.Controls.Add(this.labelName);
			this.winnerPanel.Controls.Add(this.pictureBox1);
			this.winnerPanel.Enabled = false;
			this.winnerPanel.Location = new System.Drawing.Point(5, 8);
			this.winnerPanel.Name = "winnerPanel";
			this.winnerPanel.Size = new System.Drawing.Size(264, 80);
			this.winnerPanel.TabIndex = 3;
			// 
			// labelName
			// 
			this.labelName.Font = new System.Drawing.Font("Franklin Gothic Heavy", 14.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelName.Location = new System.Drawing.Point(8, 48);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(248, 24);
			this.labelName.TabIndex = 1;
			this.labelName.Text = "Someone!";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(250, 31);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// Winner
			// 
			this.AcceptButton = this.buttonClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(274, 128);
			this.ControlBox = false;
			this.Controls.Add(this.winnerPanel);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Winner";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Winner!";
			this.winnerPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			// With ControlBox off, this button is the dialog's only close control; as the
			// AcceptButton, Enter also triggers it.
			this.Close();
		}
	}
}
