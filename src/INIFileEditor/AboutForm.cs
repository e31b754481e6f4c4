/*
 * A fixed-size modal dialog whose label shows the running application's product name and version.
 * Its only button is both the accept and the cancel button, so Enter or Escape closes it with
 * DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace LanriLin.INIFileEditor
{
	/// <summary>
	/// Shows the product's name and version.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		#region Controls

		private System.Windows.Forms.Label labelProduct;
		private System.Windows.Forms.Button buttonOK;

		#endregion

		public AboutForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// This is set after InitializeComponent because that method creates the label; any
			// earlier, the field is still null.
			labelProduct.Text = Application.ProductName + " " + Application.ProductVersion;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelProduct = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelProduct
			// 
			this.labelProduct.Location = new System.Drawing.Point(8, 16);
			this.labelProduct.Name = "labelProduct";
			this.labelProduct.Size = new System.Drawing.Size(232, 32);
			this.labelProduct.TabIndex = 0;
			this.labelProduct.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(86, 60);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(248, 96);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelProduct,
																		  this.buttonOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
