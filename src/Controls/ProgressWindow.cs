/*
 * A fixed dialog with no title-bar buttons or taskbar entry, centred on its parent, showing
 * ProgressMessage in a label that fills it.
 */
using System.Windows.Forms;

namespace LicenseManager.Controls
{
	/// <summary>
	/// A small window showing a progress message.
	/// </summary>
	public class ProgressWindow : Form
	{
		private Label labelMessage;

		/// <summary>
		/// Message shown in the window
		/// </summary>
		public string ProgressMessage
		{
			get { return labelMessage.Text; }
			set { labelMessage.Text = value; }
		}

		public ProgressWindow()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ProgressWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(240, 60);
			this.ControlBox = false;
			this.Controls.Add(this.labelMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ProgressWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
