using System;
using System.Drawing;
using System.Windows.Forms;

namespace GraphEMS
{
	/// <summary>
	/// The About window: the program's name and version.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelabout;
		
		private void InitializeComponent()
		{
			this.labelabout = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelabout
			// 
			this.labelabout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelabout.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelabout.Name = "labelabout";
			this.labelabout.TabIndex = 0;
			this.labelabout.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// About
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(284, 100);
			this.Controls.Add(this.labelabout);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
		
		public About()
		{
			InitializeComponent();
			// The version is read from the assembly, so it follows the assembly's version
			// attribute.
			labelabout.Text = "GraphEMS" + Environment.NewLine + "Version " + typeof(About).Assembly.GetName().Version;
		}
	}
}
