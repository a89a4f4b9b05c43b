using System.Drawing;
using System.Windows.Forms;

namespace LicenseManager.Controls
{
	/// <summary>
	/// The heading of a form view: its caption drawn over the background image.
	/// </summary>
	public class LogoControl : UserControl
	{
		private string _caption;
		/// <summary>
		/// Caption drawn over the background image
		/// </summary>
		public string Caption
		{
			get { return _caption; }
			set { _caption = value; this.Invalidate(); }
		}

		public LogoControl()
		{
			this.InitializeComponent();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			TextRenderer.DrawText(e.Graphics, this.Caption, this.Font, new Rectangle(12, 0, this.Width - 12, this.Height),
				this.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// LogoControl
			// 
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Name = "LogoControl";
			this.Size = new System.Drawing.Size(555, 57);
			this.ResumeLayout(false);
		}
	}
}
