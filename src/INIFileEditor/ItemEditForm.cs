/*
 * A modal dialog that takes a field name and value and writes them into the IniFile's current
 * section when OK is pressed. The one-argument constructor starts an empty entry. The two-argument
 * constructor chains to it, locks the name and preloads the stored value. Execute shows the
 * dialog, disposes it and returns the ItemEditResult that the OK handler filled in. After a
 * cancel, only OldFieldValue may have been set, and this code never sets Success.
 */
#region Using Directives

using System;
using System.Windows.Forms;

using LanriLin.Utility;

#endregion

namespace LanriLin.INIFileEditor
{
	/// <summary>
	/// Asks for a field's name and value, and writes them into the file's current section.
	/// </summary>
	public class ItemEditForm : System.Windows.Forms.Form
	{
		#region Controls

		private System.Windows.Forms.Label labelSection;
		private System.Windows.Forms.Label labelFieldName;
		private System.Windows.Forms.TextBox textFieldName;
		private System.Windows.Forms.Label labelFieldValue;
		private System.Windows.Forms.TextBox textFieldValue;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		#endregion

		#region Member Variables

		private LanriLin.Utility.IniFile _iniFile = null;
		private ItemEditResult _result = new ItemEditResult();

		#endregion

		/// <summary>
		/// a new field in the file's current section
		/// </summary>
		public ItemEditForm( IniFile iniFile )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_iniFile = iniFile;
			// Section is read from the IniFile here and again on OK, so the dialog works on
			// whichever section is current on that object.
			labelSection.Text = "Section: " + _iniFile.Section;
		}

		/// <summary>
		/// an existing field: its name is fixed, its value can be changed
		/// </summary>
		public ItemEditForm( IniFile iniFile, string fieldName ) : this( iniFile )
		{
			textFieldName.Text = fieldName;
			textFieldName.ReadOnly = true;
			// The stored value is kept in the result next to the new one; GetValue reads from the
			// current section.
			_result.OldFieldValue = _iniFile.GetValue( fieldName );
			textFieldValue.Text = _result.OldFieldValue;
			// Focus starts in the value box, because the name box cannot be edited here.
			this.ActiveControl = textFieldValue;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelSection = new System.Windows.Forms.Label();
			this.labelFieldName = new System.Windows.Forms.Label();
			this.textFieldName = new System.Windows.Forms.TextBox();
			this.labelFieldValue = new System.Windows.Forms.Label();
			this.textFieldValue = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelSection
			// 
			this.labelSection.Location = new System.Drawing.Point(8, 8);
			this.labelSection.Name = "labelSection";
			this.labelSection.Size = new System.Drawing.Size(304, 16);
			this.labelSection.TabIndex = 0;
			// 
			// labelFieldName
			// 
			this.labelFieldName.Location = new System.Drawing.Point(8, 32);
			this.labelFieldName.Name = "labelFieldName";
			this.labelFieldName.Size = new System.Drawing.Size(304, 16);
			this.labelFieldName.TabIndex = 1;
			this.labelFieldName.Text = "Field Name:";
			// 
			// textFieldName
			// 
			this.textFieldName.Location = new System.Drawing.Point(8, 50);
			this.textFieldName.Name = "textFieldName";
			this.textFieldName.Size = new System.Drawing.Size(304, 20);
			this.textFieldName.TabIndex = 2;
			// 
			// labelFieldValue
			// 
			this.labelFieldValue.Location = new System.Drawing.Point(8, 78);
			this.labelFieldValue.Name = "labelFieldValue";
			this.labelFieldValue.Size = new System.Drawing.Size(304, 16);
			this.labelFieldValue.TabIndex = 3;
			this.labelFieldValue.Text = "Value:";
			// 
			// textFieldValue
			// 
			this.textFieldValue.Location = new System.Drawing.Point(8, 96);
			this.textFieldValue.Name = "textFieldValue";
			this.textFieldValue.Size = new System.Drawing.Size(304, 20);
			this.textFieldValue.TabIndex = 4;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(156, 128);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(237, 128);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			// 
			// ItemEditForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(320, 160);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelSection,
																		  this.labelFieldName,
																		  this.textFieldName,
																		  this.labelFieldValue,
																		  this.textFieldValue,
																		  this.buttonOK,
																		  this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ItemEditForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Field";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// shows the dialog; Success is true only when OK wrote the field
		/// </summary>
		public ItemEditResult Execute()
		{
			ShowDialog();
			// The result was filled in before disposal, so it stays readable after the form is
			// gone.
			Dispose();
			return _result;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			_result.SectionName = _iniFile.Section;
			// The name is trimmed but the value is kept as typed, so leading or trailing spaces in
			// a value reach the file.
			_result.FieldName = textFieldName.Text.Trim();
			_result.FieldValue = textFieldValue.Text;
			// The field is written before the dialog closes, so the file already holds the change
			// when Execute returns. IniFileTests show that an empty value removes the field
			// instead.
			_iniFile.SetValue( _result.FieldName, _result.FieldValue );
			_result.Success = true;
			// The OK button has no DialogResult of its own, so without this line the dialog would
			// stay open.
			this.DialogResult = DialogResult.OK;
		}
	}
}
