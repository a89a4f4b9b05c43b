/*
 * Drives a shown MainForm as a user would: each test selects tree nodes through SelectedNode and
 * then reads, by control name, what ShowFormView placed in the right panel. Where a result may not
 * be ready at once, WaitFor pumps the message loop until a condition holds. The tests expect the
 * sample product to have a valid Professional license expiring 2099-12-31 with limits Projects=25
 * and Users=10, and an expired Trial one. The last test uses a nested activator whose GetLicenses
 * throws.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace LicenseManager.Tests
{
    // What a user does from the main window, on the sample product that the build installs
    // into the GAC folder named by MONO_GAC_PREFIX.
    public class MainFormTests
    {
        /// <summary>
        /// Runs Application.DoEvents between checks so queued window messages get handled on this
        /// thread, and sleeps 10 ms so the loop does not spin; a condition still false after 30
        /// seconds fails the test.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var stopwatch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Controls.Find with true searches all nested controls; Single fails when the name is
        /// missing or found twice.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T) parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Show raises Load, whose handler selects the root node before the tests look at the tree.
        /// </summary>
        private static MainForm Open(out TreeView tree)
        {
            var form = new MainForm();
            form.Show();
            tree = Find<TreeView>(form, "treeView");
            return form;
        }

        private static TreeNode ProductNode(TreeView tree)
        {
            TreeNode root = tree.Nodes[0];
            WaitFor(() => root.Nodes.Count > 0);
            return root.Nodes.Cast<TreeNode>().Single(n => n.Text == "Prirador Sample");
        }

        [Fact]
        public void Start_ShowsInstalledProductsSelected()
        {
            TreeView tree;
            using (Open(out tree))
            {
                Assert.Equal("Installed Products", tree.Nodes[0].Text);
                Assert.Same(tree.Nodes[0], tree.SelectedNode);
            }
        }

        [Fact]
        public void InstalledProducts_ListsSampleProduct_AndRefreshListsItAgain()
        {
            TreeView tree;
            using (Open(out tree))
            {
                ProductNode(tree);

                ((InstalledProductsScopeNode) tree.Nodes[0]).OnRefresh();

                ProductNode(tree);
                // Exactly one child after OnRefresh shows the product list was rebuilt rather than
                // appended to.
                Assert.Single(tree.Nodes[0].Nodes);
            }
        }

        [Fact]
        public void LicensesNode_ShowsRowPerLicense()
        {
            TreeView tree;
            using (var form = Open(out tree))
            {
                // Setting SelectedNode raises AfterSelect as a click would, so MainForm builds the
                // form view; Nodes["Licenses"] looks the child up by its Name key.
                tree.SelectedNode = ProductNode(tree).Nodes["Licenses"];

                var grid = Find<DataGridView>(form, "licencesDataGrid");
                WaitFor(() => grid.Rows.Count == 2);
                Assert.Equal(new object[] { "Prirador Sample Professional", "PS-4521-8830-1177", "Valid", "Prirador Ltd", "John Smith" },
                    grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                Assert.Equal("Expired", grid.Rows[1].Cells["Status"].Value);
            }
        }

        [Fact]
        public void LicenseNode_ShowsDetails_ExpiredInRedWithoutLimits()
        {
            TreeView tree;
            using (var form = Open(out tree))
            {
                TreeNode licenses = ProductNode(tree).Nodes["Licenses"];

                tree.SelectedNode = licenses.Nodes["Prirador Sample Professional"];
                Assert.Equal("PS-4521-8830-1177", Find<TextBox>(form, "textBoxSerialNumber").Text);
                Assert.Equal("Prirador Ltd", Find<TextBox>(form, "textBoxOrganization").Text);
                Assert.Equal("John Smith", Find<TextBox>(form, "textBoxUserName").Text);
                Assert.Equal("Valid", Find<TextBox>(form, "textBoxLicenseStatus").Text);
                Assert.Equal(Color.Green, Find<TextBox>(form, "textBoxLicenseStatus").ForeColor);
                Assert.Contains(Find<ListView>(form, "listViewRegistrationInfo").Items.Cast<ListViewItem>(),
                    i => i.Text == "Expiry Date" && i.SubItems[1].Text == "2099-12-31");
                Assert.Equal(new[] { "Projects=25", "Users=10" }, Find<ListView>(form, "listViewLimits").Items
                    .Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text).OrderBy(s => s));

                // Selecting another node disposes the previous control, so each Find below reads
                // the newly built one.
                tree.SelectedNode = licenses.Nodes["Prirador Sample Trial"];
                Assert.Equal("Expired", Find<TextBox>(form, "textBoxLicenseStatus").Text);
                Assert.Equal(Color.Red, Find<TextBox>(form, "textBoxLicenseStatus").ForeColor);
                // The sample activator throws from GetLicenseLimits for a license with no limits,
                // and through ActivatorTypeExtensions that arrives wrapped in a
                // TargetInvocationException.
                Assert.Empty(Find<ListView>(form, "listViewLimits").Items);
            }
        }

        public static class ThrowingActivator
        {
            public static object GetActiveLicense()
            {
                return null;
            }

            public static object[] GetLicenses()
            {
                throw new InvalidOperationException("The license file is damaged.");
            }
        }

        [Fact]
        public void ActivatorThatThrows_GivesNoLicenseNodeWithItsMessage()
        {
            TreeView tree;
            using (var form = Open(out tree))
            {
                var licenses = new LicencesScopeNode(typeof(ThrowingActivator));
                tree.Nodes.Add(licenses);
                licenses.OnExpand();

                tree.SelectedNode = licenses.Nodes.Cast<TreeNode>().Single();

                Assert.IsType<NoLicenseScopeNode>(tree.SelectedNode);
                // The expected text is the message thrown in GetLicenses, not that of the
                // TargetInvocationException that reflection wraps around it.
                Assert.Equal("The license file is damaged.", Find<TextBox>(form, "textBoxError").Text);
            }
        }
    }
}
