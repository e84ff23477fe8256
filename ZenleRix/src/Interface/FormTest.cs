/*
 * An empty WinForms form with a 292 by 266 client area, whose Resize handler does nothing, and
 * whose Dispose releases the designer's component container.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenleRix.Interface
{
	public class FormTest : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		public FormTest()
		{
			InitializeComponent();
		}

		private void FormTest_Resize(object sender, EventArgs e)
		{

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "FormTest";
			this.Text = "FormTest";
			this.Resize += new System.EventHandler(this.FormTest_Resize);
			this.ResumeLayout(false);
		}
	}
}
