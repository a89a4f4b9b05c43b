/*
 * Shows the licenses under the selected licenses scope node as a read-only grid of LicenseInfo
 * rows. Initialize stores the view and starts LoadList, which builds the rows on a thread-pool
 * task in LoadLicenses and then puts them into the shared binding source back on the UI thread.
 * The Load handler first binds the grid to that binding source, and LoadList binds it again once
 * the data arrives. Progress reports go through a Progress<bool>, which posts them to the thread
 * that created it.
 */
using System;
using System.Windows.Forms;
using LicenseManager.Models;
using LicenseManager.Controls;
using LicenseManager.Properties;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LicenseManager
{
	public class LicencesFormViewControl : UserControl, IFormViewControl
	{
		private ProgressWindow progressForm;
		private System.ComponentModel.IContainer components;
		private DataGridView licencesDataGrid;
		private BindingSource _bindingSource;
		private LicenseManager.Controls.LogoControl logoControl;

		private LicencesFormView _view;
		public LicencesFormView View
		{
			get { return _view; }
			set { _view = value; }
		}

		//Designer
		public LicencesFormViewControl()
		{
			this.InitializeComponent();
			this.Dock = DockStyle.Fill;
		}

		//Interface
		void IFormViewControl.Initialize(IFormView view)
		{
			// The cast throws if Initialize is given any other kind of IFormView.
			View = (LicencesFormView)view;
			LoadList();
		}

		/// <summary>
		/// Because this is async void, the code after the await resumes on the UI context, and an
		/// exception from LoadLicenses does not reach Initialize.
		/// </summary>
		private async void LoadList()
		{
			if ((View.ScopeNode as LicencesScopeNode).Nodes == null)
				return;
			progressForm = new ProgressWindow { ProgressMessage = "Loading..." };
			var progress = new Progress<bool>(ShowProgressWindow);
			// We need to wait
			List<LicenseInfo> list = await LoadLicenses(progress);
			_bindingSource.DataSource = list;
			// Mono: a grid bound in Load does not follow this later change of the DataSource; bind it again
			licencesDataGrid.DataSource = null;
			licencesDataGrid.DataSource = _bindingSource;
		}

		Task<List<LicenseInfo>> LoadLicenses(IProgress<bool> progress)
		{
			return Task.Run(() =>
			{
				progress.Report(false);
				List<LicenseInfo> licensesInfo = new List<LicenseInfo>();
				foreach (TreeNode node in (View.ScopeNode as LicencesScopeNode).Nodes)
				{
					if (node is NoLicenseScopeNode)
						continue;
					LicenseScopeNode licScopeNode = node as LicenseScopeNode;
					// This is a break, not a continue: the first license node without an activator
					// type or license ends the scan, so that node and every later node are left
					// out of the grid.
					if (licScopeNode.ActivatorType == null || licScopeNode.License == null)
						break;
					Type activatorType = licScopeNode.ActivatorType;
					object license = licScopeNode.License;

					// The returned array is read by position: index 0 is the organization, 1 the
					// user name and 2 the serial number.
					string[] licInfo = licScopeNode.ActivatorType.GetLicenseNameOrgSn(license);
					if (licInfo == null)
						break;

					LicenseInfo info = new LicenseInfo();
					info.Name = license.ToString();
					info.SerialNumber = licInfo[2];
					info.Organization = licInfo[0];
					info.Status = LicenseStatusFormatter.GetStatusText(activatorType, license);
					info.UserName = licInfo[1];
					licensesInfo.Add(info);
				}
				progress.Report(false);
				return licensesInfo;
			});
		}

		private void ShowProgressWindow(bool show)
		{
			if (show)
				progressForm.ShowDialog();
			else
				progressForm.Close();
		}

		private void LicencesFormViewControl_Load(Object sender, EventArgs e)
		{
			licencesDataGrid.DataSource = _bindingSource;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				// _bindingSource was created with this container, so disposing it here disposes
				// the binding source too.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicencesFormViewControl));
			this.licencesDataGrid = new System.Windows.Forms.DataGridView();
			this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.logoControl = new LicenseManager.Controls.LogoControl();
			((System.ComponentModel.ISupportInitialize)(this.licencesDataGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// licencesDataGrid
			// 
			this.licencesDataGrid.AllowUserToAddRows = false;
			this.licencesDataGrid.AllowUserToDeleteRows = false;
			this.licencesDataGrid.AllowUserToResizeColumns = false;
			this.licencesDataGrid.AllowUserToResizeRows = false;
			this.licencesDataGrid.BackgroundColor = System.Drawing.Color.White;
			this.licencesDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.licencesDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.licencesDataGrid.Location = new System.Drawing.Point(0, 57);
			this.licencesDataGrid.Name = "licencesDataGrid";
			this.licencesDataGrid.ReadOnly = true;
			this.licencesDataGrid.Size = new System.Drawing.Size(555, 362);
			this.licencesDataGrid.TabIndex = 0;
			// 
			// logoControl
			// 
			this.logoControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("logoControl.BackgroundImage")));
			this.logoControl.Caption = "Licenses";
			this.logoControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.logoControl.Location = new System.Drawing.Point(0, 0);
			this.logoControl.Name = "logoControl";
			this.logoControl.Size = new System.Drawing.Size(555, 57);
			this.logoControl.TabIndex = 4;
			// 
			// LicencesFormViewControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.licencesDataGrid);
			this.Controls.Add(this.logoControl);
			this.Name = "LicencesFormViewControl";
			this.Size = new System.Drawing.Size(555, 419);
			this.Load += new System.EventHandler(this.LicencesFormViewControl_Load);
			((System.ComponentModel.ISupportInitialize)(this.licencesDataGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
			this.ResumeLayout(false);
		}
	}

	/// <summary>
	/// Each instance is one grid row; since the designer declares no columns, the grid builds them
	/// from these public properties.
	/// </summary>
	public class LicenseInfo
	{
		private string _name;
		/// <summary>
		/// Name of a license
		/// </summary>
		public string Name { get { return _name; } set { _name = value; } }
		private string _serialNumber;
		/// <summary>
		/// SerialNumber of a license
		/// </summary>
		public string SerialNumber { get { return _serialNumber; } set { _serialNumber = value; } }
		private string _status;
		/// <summary>
		/// Status of a license
		/// </summary>
		public string Status { get { return _status; } set { _status = value; } }
		private string _organization;
		/// <summary>
		/// Organization for which license was issued
		/// </summary>
		public string Organization { get { return _organization; } set { _organization = value; } }
		private string _userName;
		/// <summary>
		/// Name of the user for which license was issued
		/// </summary>
		public string UserName { get { return _userName; } set { _userName = value; } }
	}
}
