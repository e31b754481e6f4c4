/*
 * A modal one-line text prompt. The constructor is private, so it can only be opened through the
 * static Show. Show fills in the caption, prompt and default text, runs the box, and copies the
 * outcome before disposing it. On OK an optional validator is consulted; if it cancels, its
 * message is shown and the box stays open for another try.
 */
using System;
using System.Windows.Forms;

namespace LanriLin.Utility
{
	/// <summary>
	/// A modal box that asks for one line of text.
	/// </summary>
	public class InputBox : System.Windows.Forms.Form
	{
		#region Controls

		private System.Windows.Forms.Label labelPrompt;
		private System.Windows.Forms.TextBox textResponse;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		#endregion

		#region Member Variables

		/// <summary>
		/// When this is null, OK accepts any text.
		/// </summary>
		private InputBoxValidatingHandler _validator = null;

		#endregion

		private InputBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelPrompt = new System.Windows.Forms.Label();
			this.textResponse = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelPrompt
			// 
			this.labelPrompt.Location = new System.Drawing.Point(8, 8);
			this.labelPrompt.Name = "labelPrompt";
			this.labelPrompt.Size = new System.Drawing.Size(280, 16);
			this.labelPrompt.TabIndex = 0;
			// 
			// textResponse
			// 
			this.textResponse.Location = new System.Drawing.Point(8, 28);
			this.textResponse.Name = "textResponse";
			this.textResponse.Size = new System.Drawing.Size(280, 20);
			this.textResponse.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(132, 58);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(213, 58);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// InputBox
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(296, 90);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelPrompt,
																		  this.textResponse,
																		  this.buttonOK,
																		  this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// shows the box; OK is false when it was cancelled
		/// </summary>
		public static InputBoxResult Show( string prompt, string title, string defaultResponse, InputBoxValidatingHandler validator )
		{
			InputBox box = new InputBox();
			box.Text = title;
			box.labelPrompt.Text = prompt;
			box.textResponse.Text = defaultResponse;
			box._validator = validator;

			InputBoxResult result = new InputBoxResult();
			result.OK = ( box.ShowDialog() == DialogResult.OK );
			// Text is copied even after a cancel, so callers must check OK before using it.
			result.Text = box.textResponse.Text;
			box.Dispose();

			return result;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// a validator that cancels keeps the box open and tells why
			if( _validator != null )
			{
				InputBoxValidatingArgs args = new InputBoxValidatingArgs();
				args.Text = textResponse.Text;
				_validator( this, args );
				if( args.Cancel )
				{
					// The message box takes the box's own caption, which is the title passed to
					// Show.
					MessageBox.Show( this, args.Message, this.Text );
					return;
				}
			}

			// The OK button has no DialogResult of its own; setting it here is what closes the box
			// after validation passes.
			this.DialogResult = DialogResult.OK;
		}
	}
}
