/*
 * Edits an account stored as a registry multi-string, whose first entry is the user name and
 * second the password. SetControlValue splits the stored array into the two text boxes. SetValue
 * packs them back in that order. GetControlValue shows only the user name, so the password never
 * reaches the displayed value.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// Account the service uses to read the domain's users: user name and password.
	/// </summary>
	public class UserAccountControl : PropertyValuePageControl
	{
		#region User interface variables

		private Label labelName;
		private Label labelUser;
		private TextBox textBoxUser;
		private Label labelPassword;
		private TextBox textBoxPassword;

		// Initialize the control.
		private void InitializeComponent()
		{
			this.labelName = new Label();
			this.labelUser = new Label();
			this.textBoxUser = new TextBox();
			this.labelPassword = new Label();
			this.textBoxPassword = new TextBox();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point (5, 5);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size (310, 30);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Account to read the domain's users";
			// 
			// labelUser
			// 
			this.labelUser.AutoSize = true;
			this.labelUser.Location = new System.Drawing.Point (5, 48);
			this.labelUser.Name = "labelUser";
			this.labelUser.Size = new System.Drawing.Size (61, 13);
			this.labelUser.TabIndex = 1;
			this.labelUser.Text = "&User name:";
			// 
			// textBoxUser
			// 
			this.textBoxUser.Location = new System.Drawing.Point (90, 45);
			this.textBoxUser.Name = "textBoxUser";
			this.textBoxUser.Size = new System.Drawing.Size (225, 20);
			this.textBoxUser.TabIndex = 2;
			// 
			// labelPassword
			// 
			this.labelPassword.AutoSize = true;
			this.labelPassword.Location = new System.Drawing.Point (5, 74);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size (56, 13);
			this.labelPassword.TabIndex = 3;
			this.labelPassword.Text = "&Password:";
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point (90, 71);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.Size = new System.Drawing.Size (225, 20);
			this.textBoxPassword.TabIndex = 4;
			this.textBoxPassword.UseSystemPasswordChar = true;
			// 
			// UserAccountControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.textBoxPassword);
			this.Controls.Add (this.labelPassword);
			this.Controls.Add (this.textBoxUser);
			this.Controls.Add (this.labelUser);
			this.Controls.Add (this.labelName);
			this.Name = "UserAccountControl";
			this.Size = new System.Drawing.Size (320, 150);
			this.ResumeLayout (false);
			this.PerformLayout();
		}

		#endregion

		#region Constructor

		// Constructor: the value is a REG_MULTI_SZ of user name and password.
		public UserAccountControl( RegistryKey RegKey, string RegName )
			: base( RegKey, RegName, RegistryValueKind.MultiString, null )
		{
			// No default is given, so m_Value may be null here; the methods below handle that
			// case.
			InitializeComponent();
		}

		#endregion

		#region Overloaded functions

		// Called when page is loaded.
		protected override void PropertyValuePage_Load(object sender, EventArgs e)
		{
			labelName.Text = Properties.Resources.NetLogonAccount;
			labelUser.Text = Properties.Resources.UserName;
			labelPassword.Text = Properties.Resources.Password;
		}

		// Property name.
		public override string GetDisplayName()
		{
			return Properties.Resources.NetLogonAccount;
		}

		// Set new value.
		public override bool SetValue()
		{
			m_Value = new string[] { textBoxUser.Text, textBoxPassword.Text };
			return true;
		}

		// Get final value for display: the user name only.
		public override string GetControlValue()
		{
			string[] account = m_Value as string[];
			if ( account == null || account.Length < 1 ) return String.Empty;
			return account[0];
		}

		// Set initial value for control.
		public override bool SetControlValue()
		{
			string[] account = m_Value as string[];
			// A missing value, or one with fewer than two entries, shows as empty boxes. A
			// one-entry array loses its user name here, but GetControlValue still displays it.
			if ( account == null || account.Length < 2 ) account = new string[] { "", "" };
			textBoxUser.Text = account[0];
			textBoxPassword.Text = account[1];
			return true;
		}

		#endregion
	}
}
