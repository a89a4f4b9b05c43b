/*
 * Displays why no license is available: the constructor builds the logo header and an info-colored
 * text box, then Initialize, given the view, reads the error stored on its scope node and shows
 * that message.
 */
using System;
using System.Windows.Forms;
using LicenseManager.Models;
using LicenseManager.Controls;
using LicenseManager.Properties;

namespace LicenseManager
{
	public class NoLicenseFormViewControl : UserControl, IFormViewControl
	{
		private System.ComponentModel.IContainer components;
		private TextBox textBoxError;
		private LicenseManager.Controls.LogoControl logoControl;

		private NoLicenseFormView _view;
		public NoLicenseFormView View
		{
			get { return _view; }
			set { _view = value; }
		}

		//Designer
		public NoLicenseFormViewControl()
		{
			InitializeComponent();
			// Filling the host lets the text box, anchored on all four sides, stretch with it.
			this.Dock = DockStyle.Fill;
		}

		//Interface
		void IFormViewControl.Initialize(IFormView view)
		{
			View = (NoLicenseFormView)view;
			// Precondition: the scope node must be a NoLicenseScopeNode with a non-null Error.
			Exception ex = (View.ScopeNode as NoLicenseScopeNode).Error;
			// Only one level is unwrapped: the inner exception's message wins if present.
			if (ex.InnerException != null)
				textBoxError.Text = ex.InnerException.Message;
			else
				textBoxError.Text = ex.Message;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NoLicenseFormViewControl));
			this.textBoxError = new System.Windows.Forms.TextBox();
			this.logoControl = new LicenseManager.Controls.LogoControl();
			this.SuspendLayout();
			// 
			// textBoxError
			// 
			this.textBoxError.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxError.BackColor = System.Drawing.SystemColors.Info;
			this.textBoxError.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxError.Location = new System.Drawing.Point(3, 63);
			this.textBoxError.Multiline = true;
			this.textBoxError.Name = "textBoxError";
			this.textBoxError.Size = new System.Drawing.Size(594, 444);
			this.textBoxError.TabIndex = 2;
			// 
			// logoControl
			// 
			this.logoControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("logoControl.BackgroundImage")));
			this.logoControl.Caption = "No license";
			this.logoControl.Location = new System.Drawing.Point(0, 0);
			this.logoControl.Name = "logoControl";
			this.logoControl.Size = new System.Drawing.Size(600, 57);
			this.logoControl.TabIndex = 3;
			// 
			// NoLicenseFormViewControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBoxError);
			this.Controls.Add(this.logoControl);
			this.Name = "NoLicenseFormViewControl";
			this.Size = new System.Drawing.Size(600, 521);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
