/*
 * Shows one license in a read-only panel: common fields in text boxes, and registration
 * information and limits as name/value rows in two list views. Initialize takes the ActivatorType
 * and License from the view's LicenseScopeNode and passes both to the extension methods that
 * supply each section. It clears every control before reloading, so a second Initialize replaces
 * the content. If either value is null it returns early and leaves the controls as they were.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using LicenseManager.Models;

namespace LicenseManager
{
    public class LicenceFormViewControl : UserControl, IFormViewControl
    {
        public LicenceFormViewControl()
        {
            this.InitializeComponent();
            // Fill docking makes the control take the whole client area of its host.
            this.Dock = DockStyle.Fill;
        }

        public LicenceFormView View { get; set; }

        /// <summary>
        /// The casts expect a LicenceFormView whose ScopeNode is a LicenseScopeNode; any other type
        /// throws InvalidCastException.
        /// </summary>
        void IFormViewControl.Initialize(IFormView view)
        {
            this.View = (LicenceFormView) view;

            Type activatorType = ((LicenseScopeNode) this.View.ScopeNode).ActivatorType;
            object license = ((LicenseScopeNode) this.View.ScopeNode).License;
            
            if (activatorType == null || license == null)
            {
                return;
            }

            this.ClearControls();

            LoadCommonInformation(activatorType, license);

            this.LoadRegistrationInfo(activatorType, license);

            // Only the limits section is guarded: an exception there is swallowed and leaves
            // whatever rows were already added, while failures in the earlier sections propagate
            // to the caller.
            try
            {
                this.LoadLimits(activatorType, license);
            }
            catch (Exception)
            {
            }
        }

        private void LoadCommonInformation(Type activatorType, object license)
        {
            // The returned array is read by position: index 0 fills Organization, 1 fills User
            // Name and 2 fills Serial Number.
            string[] data = activatorType.GetLicenseNameOrgSn(license);

            // The license name is the license object's ToString, not an entry from the array.
            this.textBoxLicenseName.Text = license.ToString();
            this.textBoxSerialNumber.Text = data[2];
            this.textBoxOrganization.Text = data[0];
            this.textBoxUserName.Text = data[1];
            this.textBoxLicenseStatus.Text = LicenseStatusFormatter.GetStatusText(activatorType, license);
            this.textBoxLicenseStatus.ForeColor = LicenseStatusFormatter.GetStatusColor(activatorType, license);
        }

        private void LoadRegistrationInfo(Type activatorType, object license)
        {
            // Each key becomes a row, with the key in the Name column and the value in the Value
            // column. Rows follow the Hashtable's enumeration order, which is unsorted. A null
            // value shows as an empty cell, and keys and values must be strings or the casts
            // throw.
            Hashtable registrationInfo = activatorType.GetLicenseRegistrationInfo(license);

            string memberValue;
            ListViewItem item;
            foreach (string memberName in registrationInfo.Keys)
            {
                memberValue = (string) registrationInfo[memberName];

                item = new ListViewItem(memberName);
                item.SubItems.Add(memberValue == null ? string.Empty : memberValue);
                
                this.listViewRegistrationInfo.Items.Add(item);
            }
        }

        private void LoadLimits(Type activatorType, object license)
        {
            // Builds rows the same way as LoadRegistrationInfo, into the Limits list, whose second
            // column is headed Summary.
            Hashtable licenseLimits = activatorType.GetLicenseLimits(license);

            string memberValue;
            ListViewItem item;
            foreach (string memberName in licenseLimits.Keys)
            {
                memberValue = (string) licenseLimits[memberName];

                item = new ListViewItem(memberName);
                item.SubItems.Add(memberValue == null ? string.Empty : memberValue);
                
                this.listViewLimits.Items.Add(item);
            }
        }

        /// <summary>
        /// Needed before every reload because both lists only append rows; without it a second
        /// Initialize would show each row twice.
        /// </summary>
        private void ClearControls()
        {
            this.textBoxLicenseName.Text = string.Empty;
            this.textBoxSerialNumber.Text = string.Empty;
            this.textBoxOrganization.Text = string.Empty;
            this.textBoxUserName.Text = string.Empty;
            this.textBoxLicenseStatus.Text = string.Empty;

            this.listViewRegistrationInfo.Items.Clear();
            this.listViewLimits.Items.Clear();
        }

        // UserControl overrides ------------------------------------------

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The Location values put Common Information at the top (y=7), Registration Information
        /// below it (y=115) and Limits beneath (y=228), with Limits docked Fill to take the
        /// remaining height. The value boxes are borderless, read-only and on the window color, so
        /// they read as plain text.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel = new System.Windows.Forms.Panel();
            this.groupBoxLimits = new System.Windows.Forms.GroupBox();
            this.listViewLimits = new System.Windows.Forms.ListView();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.groupBoxRegistrationInfo = new System.Windows.Forms.GroupBox();
            this.listViewRegistrationInfo = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.groupBoxCommonInformation = new System.Windows.Forms.GroupBox();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxOrganization = new System.Windows.Forms.TextBox();
            this.labelOrganization = new System.Windows.Forms.Label();
            this.textBoxLicenseStatus = new System.Windows.Forms.TextBox();
            this.labelLicenseStatus = new System.Windows.Forms.Label();
            this.textBoxSerialNumber = new System.Windows.Forms.TextBox();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.textBoxLicenseName = new System.Windows.Forms.TextBox();
            this.labelLicenseName = new System.Windows.Forms.Label();
            this.panel.SuspendLayout();
            this.groupBoxLimits.SuspendLayout();
            this.groupBoxRegistrationInfo.SuspendLayout();
            this.groupBoxCommonInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.SystemColors.Window;
            this.panel.Controls.Add(this.groupBoxLimits);
            this.panel.Controls.Add(this.groupBoxRegistrationInfo);
            this.panel.Controls.Add(this.groupBoxCommonInformation);
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Padding = new System.Windows.Forms.Padding(7);
            this.panel.Size = new System.Drawing.Size(547, 419);
            this.panel.TabIndex = 4;
            // 
            // groupBoxLimits
            // 
            this.groupBoxLimits.Controls.Add(this.listViewLimits);
            this.groupBoxLimits.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxLimits.Location = new System.Drawing.Point(7, 228);
            this.groupBoxLimits.Name = "groupBoxLimits";
            this.groupBoxLimits.Size = new System.Drawing.Size(533, 184);
            this.groupBoxLimits.TabIndex = 2;
            this.groupBoxLimits.TabStop = false;
            this.groupBoxLimits.Text = "Limits";
            // 
            // listViewLimits
            // 
            this.listViewLimits.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewLimits.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewLimits.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader11,
            this.columnHeader12});
            this.listViewLimits.FullRowSelect = true;
            this.listViewLimits.GridLines = true;
            this.listViewLimits.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewLimits.Location = new System.Drawing.Point(8, 19);
            this.listViewLimits.Name = "listViewLimits";
            this.listViewLimits.Scrollable = false;
            this.listViewLimits.Size = new System.Drawing.Size(516, 159);
            this.listViewLimits.TabIndex = 1;
            this.listViewLimits.UseCompatibleStateImageBehavior = false;
            this.listViewLimits.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "Name";
            this.columnHeader11.Width = 150;
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "Summary";
            this.columnHeader12.Width = 350;
            // 
            // groupBoxRegistrationInfo
            // 
            this.groupBoxRegistrationInfo.Controls.Add(this.listViewRegistrationInfo);
            this.groupBoxRegistrationInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxRegistrationInfo.Location = new System.Drawing.Point(7, 115);
            this.groupBoxRegistrationInfo.Name = "groupBoxRegistrationInfo";
            this.groupBoxRegistrationInfo.Size = new System.Drawing.Size(533, 113);
            this.groupBoxRegistrationInfo.TabIndex = 1;
            this.groupBoxRegistrationInfo.TabStop = false;
            this.groupBoxRegistrationInfo.Text = "Registration Information";
            // 
            // listViewRegistrationInfo
            // 
            this.listViewRegistrationInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewRegistrationInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewRegistrationInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listViewRegistrationInfo.FullRowSelect = true;
            this.listViewRegistrationInfo.GridLines = true;
            this.listViewRegistrationInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewRegistrationInfo.Location = new System.Drawing.Point(6, 19);
            this.listViewRegistrationInfo.Name = "listViewRegistrationInfo";
            this.listViewRegistrationInfo.Scrollable = false;
            this.listViewRegistrationInfo.Size = new System.Drawing.Size(516, 88);
            this.listViewRegistrationInfo.TabIndex = 0;
            this.listViewRegistrationInfo.UseCompatibleStateImageBehavior = false;
            this.listViewRegistrationInfo.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 150;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 350;
            // 
            // groupBoxCommonInformation
            // 
            this.groupBoxCommonInformation.Controls.Add(this.textBoxUserName);
            this.groupBoxCommonInformation.Controls.Add(this.labelUserName);
            this.groupBoxCommonInformation.Controls.Add(this.textBoxOrganization);
            this.groupBoxCommonInformation.Controls.Add(this.labelOrganization);
            this.groupBoxCommonInformation.Controls.Add(this.textBoxLicenseStatus);
            this.groupBoxCommonInformation.Controls.Add(this.labelLicenseStatus);
            this.groupBoxCommonInformation.Controls.Add(this.textBoxSerialNumber);
            this.groupBoxCommonInformation.Controls.Add(this.labelSerialNumber);
            this.groupBoxCommonInformation.Controls.Add(this.textBoxLicenseName);
            this.groupBoxCommonInformation.Controls.Add(this.labelLicenseName);
            this.groupBoxCommonInformation.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxCommonInformation.Location = new System.Drawing.Point(7, 7);
            this.groupBoxCommonInformation.Margin = new System.Windows.Forms.Padding(8);
            this.groupBoxCommonInformation.Name = "groupBoxCommonInformation";
            this.groupBoxCommonInformation.Padding = new System.Windows.Forms.Padding(8);
            this.groupBoxCommonInformation.Size = new System.Drawing.Size(533, 108);
            this.groupBoxCommonInformation.TabIndex = 0;
            this.groupBoxCommonInformation.TabStop = false;
            this.groupBoxCommonInformation.Text = "Common Information";
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxUserName.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxUserName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxUserName.Location = new System.Drawing.Point(107, 78);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.ReadOnly = true;
            this.textBoxUserName.Size = new System.Drawing.Size(415, 13);
            this.textBoxUserName.TabIndex = 4;
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
            ((byte)(204)));
            this.labelUserName.Location = new System.Drawing.Point(11, 78);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(73, 13);
            this.labelUserName.TabIndex = 8;
            this.labelUserName.Text = "User Name:";
            // 
            // textBoxOrganization
            // 
            this.textBoxOrganization.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOrganization.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxOrganization.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxOrganization.Location = new System.Drawing.Point(107, 59);
            this.textBoxOrganization.Name = "textBoxOrganization";
            this.textBoxOrganization.ReadOnly = true;
            this.textBoxOrganization.Size = new System.Drawing.Size(415, 13);
            this.textBoxOrganization.TabIndex = 3;
            // 
            // labelOrganization
            // 
            this.labelOrganization.AutoSize = true;
            this.labelOrganization.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
            ((byte)(204)));
            this.labelOrganization.Location = new System.Drawing.Point(11, 59);
            this.labelOrganization.Name = "labelOrganization";
            this.labelOrganization.Size = new System.Drawing.Size(82, 13);
            this.labelOrganization.TabIndex = 6;
            this.labelOrganization.Text = "Organization:";
            // 
            // textBoxLicenseStatus
            // 
            this.textBoxLicenseStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLicenseStatus.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxLicenseStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxLicenseStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
            ((byte)(204)));
            this.textBoxLicenseStatus.Location = new System.Drawing.Point(404, 21);
            this.textBoxLicenseStatus.Name = "textBoxLicenseStatus";
            this.textBoxLicenseStatus.ReadOnly = true;
            this.textBoxLicenseStatus.Size = new System.Drawing.Size(118, 13);
            this.textBoxLicenseStatus.TabIndex = 1;
            // 
            // labelLicenseStatus
            // 
            this.labelLicenseStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLicenseStatus.AutoSize = true;
            this.labelLicenseStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
            ((byte)(204)));
            this.labelLicenseStatus.Location = new System.Drawing.Point(351, 21);
            this.labelLicenseStatus.Name = "labelLicenseStatus";
            this.labelLicenseStatus.Size = new System.Drawing.Size(47, 13);
            this.labelLicenseStatus.TabIndex = 4;
            this.labelLicenseStatus.Text = "Status:";
            // 
            // textBoxSerialNumber
            // 
            this.textBoxSerialNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSerialNumber.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxSerialNumber.Location = new System.Drawing.Point(107, 40);
            this.textBoxSerialNumber.Name = "textBoxSerialNumber";
            this.textBoxSerialNumber.ReadOnly = true;
            this.textBoxSerialNumber.Size = new System.Drawing.Size(415, 13);
            this.textBoxSerialNumber.TabIndex = 2;
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.AutoSize = true;
            this.labelSerialNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
            ((byte)(204)));
            this.labelSerialNumber.Location = new System.Drawing.Point(11, 40);
            this.labelSerialNumber.Name = "labelSerialNumber";
            this.labelSerialNumber.Size = new System.Drawing.Size(90, 13);
            this.labelSerialNumber.TabIndex = 2;
            this.labelSerialNumber.Text = "Serial Number:";
            // 
            // textBoxLicenseName
            // 
            this.textBoxLicenseName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLicenseName.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxLicenseName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxLicenseName.Location = new System.Drawing.Point(107, 21);
            this.textBoxLicenseName.Name = "textBoxLicenseName";
            this.textBoxLicenseName.ReadOnly = true;
            this.textBoxLicenseName.Size = new System.Drawing.Size(238, 13);
            this.textBoxLicenseName.TabIndex = 0;
            // 
            // labelLicenseName
            // 
            this.labelLicenseName.AutoSize = true;
            this.labelLicenseName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
            ((byte)(204)));
            this.labelLicenseName.Location = new System.Drawing.Point(11, 21);
            this.labelLicenseName.Name = "labelLicenseName";
            this.labelLicenseName.Size = new System.Drawing.Size(43, 13);
            this.labelLicenseName.TabIndex = 0;
            this.labelLicenseName.Text = "Name:";
            // 
            // LicenceFormViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel);
            this.Name = "LicenceFormViewControl";
            this.Size = new System.Drawing.Size(547, 419);
            this.panel.ResumeLayout(false);
            this.groupBoxLimits.ResumeLayout(false);
            this.groupBoxRegistrationInfo.ResumeLayout(false);
            this.groupBoxCommonInformation.ResumeLayout(false);
            this.groupBoxCommonInformation.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// This stays null unless designer components are added, which is why Dispose checks it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.GroupBox groupBoxLimits;
        private System.Windows.Forms.ListView listViewLimits;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.ColumnHeader columnHeader12;
        private System.Windows.Forms.GroupBox groupBoxRegistrationInfo;
        private System.Windows.Forms.ListView listViewRegistrationInfo;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.GroupBox groupBoxCommonInformation;
        private System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.TextBox textBoxOrganization;
        private System.Windows.Forms.Label labelOrganization;
        private System.Windows.Forms.TextBox textBoxLicenseStatus;
        private System.Windows.Forms.Label labelLicenseStatus;
        private System.Windows.Forms.TextBox textBoxSerialNumber;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.TextBox textBoxLicenseName;
        private System.Windows.Forms.Label labelLicenseName;
    }
}
