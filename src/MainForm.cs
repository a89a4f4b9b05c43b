/*
 * Shows the scope tree beside a panel holding a control for the selected node. The constructor
 * adds one InstalledProductsScopeNode root, and Load selects it. Each selection calls the node's
 * OnExpand and then ShowFormView, which disposes the right panel's controls and picks a new
 * control by the node's type. F5 reaches the form first because KeyPreview is set, and calls
 * OnRefresh on the selected node. Every tree node is cast to IScopeNode.
 */
namespace LicenseManager
{
	using System;
	using System.Windows.Forms;
	using Models;

	/// <summary>
	/// The main window: the scope tree and the form view of the selected node.
	/// </summary>
	public class MainForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private SplitContainer splitContainer;
		private TreeView treeView;

		public MainForm()
		{
			this.InitializeComponent();
			this.treeView.Nodes.Add(new InstalledProductsScopeNode());
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			this.treeView.SelectedNode = this.treeView.Nodes[0];
		}

		private void MainForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F5 && this.treeView.SelectedNode != null)
			{
				((IScopeNode) this.treeView.SelectedNode).OnRefresh();
			}
		}

		private void TreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			((IScopeNode) e.Node).OnExpand();
		}

		private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			((IScopeNode) e.Node).OnExpand();
			this.ShowFormView(e.Node);
		}

		private void ShowFormView(TreeNode node)
		{
			IFormView view = null;
			IFormViewControl control = null;

			// Any other node type leaves control null, so the right panel is only emptied.
			if (node is LicenseScopeNode)
			{
				view = ((LicenseScopeNode) node).LicenseFormView;
				control = new LicenceFormViewControl();
			}
			else if (node is LicencesScopeNode)
			{
				view = ((LicencesScopeNode) node).LicencesFormView;
				control = new LicencesFormViewControl();
			}
			else if (node is NoLicenseScopeNode)
			{
				view = ((NoLicenseScopeNode) node).NoLicenseFormView;
				control = new NoLicenseFormViewControl();
			}

			// Disposing a control removes it from Panel2.Controls, so index 0 holds the next one
			// until the collection is empty.
			while (this.splitContainer.Panel2.Controls.Count > 0)
			{
				this.splitContainer.Panel2.Controls[0].Dispose();
			}

			if (control != null)
			{
				this.splitContainer.Panel2.Controls.Add((Control) control);
				control.Initialize(view);
			}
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
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.treeView = new System.Windows.Forms.TreeView();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.treeView);
			this.splitContainer.Size = new System.Drawing.Size(800, 480);
			this.splitContainer.SplitterDistance = 240;
			this.splitContainer.TabIndex = 0;
			// 
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.HideSelection = false;
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.Name = "treeView";
			this.treeView.Size = new System.Drawing.Size(240, 480);
			this.treeView.TabIndex = 0;
			this.treeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.TreeView_BeforeExpand);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 480);
			this.Controls.Add(this.splitContainer);
			this.KeyPreview = true;
			this.Name = "MainForm";
			this.Text = "License Manager";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.splitContainer.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
