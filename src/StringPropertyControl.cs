/*
 * Edits one string registry value in a text box under a caption given to the constructor.
 * SetControlValue copies the stored value into the box and SetValue copies the text back. The
 * default is null, so saving deletes the registry value only while the value is still null.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// Summary description for StringPropertyControl.
	/// </summary>
	public class StringPropertyControl : PropertyValuePageControl
	{
		#region Constructor
		
		public StringPropertyControl( RegistryKey RegKey, string RegName, string strLable )
			: base( RegKey, RegName, RegistryValueKind.String, null )
		{
			InitializeComponent();
			m_strLabel = strLable;
		}

		#endregion
		
		#region Overloaded functions

		// Function called at control load.
        protected override void PropertyValuePage_Load(object sender, EventArgs e)
        {
			labelName.Text = m_strLabel;
        }

		// Property page name.
		public override string GetDisplayName()
		{
			return m_strLabel;
		}
		
		// Set new value.
		public override bool SetValue()
		{
			m_Value = textBoxValue.Text;
			return true;
		}
		// Set initial value for control.
		public override bool SetControlValue()
		{
			// A missing or non-string value casts to null, which leaves the box empty.
			textBoxValue.Text = m_Value as string;
			return true;
		}

		#endregion

		#region User interface variables

		private string m_strLabel;
		private Label labelName;
		private TextBox textBoxValue;
		private void InitializeComponent()
		{
			this.labelName = new Label();
			this.textBoxValue = new TextBox();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point (5, 5);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size (310, 30);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Name of property";
			// 
			// textBoxValue
			// 
			this.textBoxValue.Location = new System.Drawing.Point (5, 45);
			this.textBoxValue.Name = "textBoxValue";
			this.textBoxValue.Size = new System.Drawing.Size (310, 20);
			this.textBoxValue.TabIndex = 1;
			// 
			// StringPropertyControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.textBoxValue);
			this.Controls.Add (this.labelName);
			this.Name = "StringPropertyControl";
			this.Size = new System.Drawing.Size (320, 150);
			this.ResumeLayout (false);
			this.PerformLayout();

		}

		#endregion
	}
}
