/*
 * Edits one string registry value as a file path, shown under the caption given to the
 * constructor. The Browse button opens a save-file dialog seeded with the current text.
 * SetControlValue copies the stored value into the text box and SetValue copies the text back. The
 * default is null, so saving deletes the registry value only while the value is still null.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// Summary description for FilePropertyControl.
	/// </summary>
	public class FilePropertyControl : PropertyValuePageControl
	{

		#region User interface variables

		private Label labelName;
		private TextBox textBoxPath;
		private Button buttonBrowse;
		private SaveFileDialog saveFileDialog1;

		// Initialize the control.
		private void InitializeComponent()
		{
			this.labelName = new Label();
			this.textBoxPath = new TextBox();
			this.buttonBrowse = new Button();
			this.saveFileDialog1 = new SaveFileDialog();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point (5, 5);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size (310, 26);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "label1";
			// 
			// textBoxPath
			// 
			this.textBoxPath.Location = new System.Drawing.Point (5, 45);
			this.textBoxPath.Name = "textBoxPath";
			this.textBoxPath.Size = new System.Drawing.Size (228, 20);
			this.textBoxPath.TabIndex = 1;
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point (239, 44);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size (75, 23);
			this.buttonBrowse.TabIndex = 2;
			this.buttonBrowse.Text = "Bro&wse";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += new System.EventHandler (this.buttonBrowse_Click);
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "log";
			this.saveFileDialog1.Filter = "All files|*.*";
			this.saveFileDialog1.SupportMultiDottedExtensions = true;
			// 
			// FilePropertyControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.buttonBrowse);
			this.Controls.Add (this.textBoxPath);
			this.Controls.Add (this.labelName);
			this.Name = "FilePropertyControl";
			this.Size = new System.Drawing.Size (320, 150);
			this.ResumeLayout (false);
			this.PerformLayout();
		}

		#endregion

		#region Control data
		
		private string m_strLabel;		// Display name for control.
		private string m_strFilter;		// Save file filter for file dialog.

		#endregion

		#region Constructor
        // Constructor
        public FilePropertyControl(
			RegistryKey RegKey,
			string RegName,
			string strLable,
			string strFilter )
			: base( RegKey, RegName, RegistryValueKind.String, null )
		{
			InitializeComponent();
			m_strLabel = strLable;
			m_strFilter = strFilter;
        }

		#endregion

		#region Overloaded functions

		//Called on form load.
        protected override void PropertyValuePage_Load(object sender, EventArgs e)
        {
            labelName.Text = m_strLabel;
            buttonBrowse.Text = Properties.Resources.ButtonBrowse;
            if (m_strFilter != null)
            {
                // A null filter keeps the all-files filter set in InitializeComponent.
                saveFileDialog1.Filter = m_strFilter;
            }
        }

		// Property name
		public override string GetDisplayName()
		{
			return m_strLabel;
		}
		// Set new value for control.
		public override bool SetValue()
		{
			m_Value = textBoxPath.Text;
			return true;
		}
		// Set initial value for control.
		public override bool SetControlValue()
		{
			// A missing or non-string value casts to null, which leaves the box empty.
			textBoxPath.Text = m_Value as string;
			return true;
		}

		#endregion

		#region User interaction functions

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			// Seeding FileName with the current text lets the dialog open on the path already
			// entered.
			saveFileDialog1.FileName = textBoxPath.Text;
			saveFileDialog1.ShowDialog();
			textBoxPath.Text = saveFileDialog1.FileName;
		}

		#endregion

	}
}
