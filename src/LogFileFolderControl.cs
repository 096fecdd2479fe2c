/*
 * Edits the log file folder, a registry string, with a text box and a folder browser.
 * SetControlValue copies the stored path into the text box, and the browse button can replace it.
 * When the page is applied, SetValue stores whatever text the box then holds.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// Folder for the log files.
	/// </summary>
	public class LogFileFolderControl : PropertyValuePageControl
	{
		#region User interface variables

		private Label labelName;
		private TextBox textBoxPath;
		private Button buttonBrowse;
		private FolderBrowserDialog folderBrowserDialog1;

		// Initialize the control.
		private void InitializeComponent()
		{
			this.labelName = new Label();
			this.textBoxPath = new TextBox();
			this.buttonBrowse = new Button();
			this.folderBrowserDialog1 = new FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point (5, 5);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size (310, 26);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Log file folder";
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
			// LogFileFolderControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.buttonBrowse);
			this.Controls.Add (this.textBoxPath);
			this.Controls.Add (this.labelName);
			this.Name = "LogFileFolderControl";
			this.Size = new System.Drawing.Size (320, 150);
			this.ResumeLayout (false);
			this.PerformLayout();
		}

		#endregion

		#region Constructor

		// Constructor: the value is the REG_SZ LogFileFolder.
		public LogFileFolderControl( RegistryKey RegKey )
			: base( RegKey, "LogFileFolder", RegistryValueKind.String, "" )
		{
			InitializeComponent();
			// An empty string replaces a missing value, so the text box starts empty rather than
			// from null.
			if ( m_Value == null ) m_Value = "";
		}

		#endregion

		#region Overloaded functions

		//Called on form load.
		protected override void PropertyValuePage_Load(object sender, EventArgs e)
		{
			labelName.Text = Properties.Resources.LogFileFolder;
			buttonBrowse.Text = Properties.Resources.ButtonBrowse;
		}

		// Property name
		public override string GetDisplayName()
		{
			return Properties.Resources.LogFileFolder;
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
			textBoxPath.Text = m_Value as string;
			return true;
		}

		#endregion

		#region User interaction functions

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			// The dialog opens at the current path, and a cancelled dialog leaves the text box
			// unchanged.
			folderBrowserDialog1.SelectedPath = textBoxPath.Text;
			if ( DialogResult.OK == folderBrowserDialog1.ShowDialog() )
			{
				textBoxPath.Text = folderBrowserDialog1.SelectedPath;
			}
		}

		#endregion
	}
}
