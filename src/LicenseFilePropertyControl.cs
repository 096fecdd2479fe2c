/*
 * Keeps a list of license key files, stored as one multi-string registry value, and shows who the
 * selected file is licensed to. SetControlValue fills the list box and selects the first entry.
 * Each selection change runs CheckFile, which parses the file and verifies its signature, and also
 * enables Delete. Add and Delete edit the list, and SetValue copies the entries back in list order
 * for the base class to save.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.ComponentModel;

namespace WinMessengerPropertiesViewSnapIn
{
	public class LicenseFilePropertyControl : PropertyValuePageControl
	{
		#region Constructor

		public LicenseFilePropertyControl( RegistryKey RegKey )
			: base( RegKey, "KeyFileName", RegistryValueKind.MultiString, null )
		{
			InitializeComponent();
		}

		#endregion

		#region User interface variables

		private Label label1;
		private Label label2;
		private TextBox textBoxLicenseName;
		private LinkLabel linkLabelLicense;
		private Button buttonAdd;
		private Label label3;
		private OpenFileDialog openFileDialog1;
		private ListBox listBoxFiles;
		private Button buttonDel;

		// Initialize the control.
		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.label2 = new Label();
			this.textBoxLicenseName = new TextBox();
			this.linkLabelLicense = new LinkLabel();
			this.buttonAdd = new Button();
			this.label3 = new Label();
			this.openFileDialog1 = new OpenFileDialog();
			this.listBoxFiles = new ListBox();
			this.buttonDel = new Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point (43, 36);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size (65, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "&Licensed to:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point (43, 66);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size (68, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "License &files:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxLicenseName
			// 
			this.textBoxLicenseName.Location = new System.Drawing.Point (114, 33);
			this.textBoxLicenseName.Name = "textBoxLicenseName";
			this.textBoxLicenseName.ReadOnly = true;
			this.textBoxLicenseName.Size = new System.Drawing.Size (224, 20);
			this.textBoxLicenseName.TabIndex = 7;
			// 
			// linkLabelLicense
			// 
			this.linkLabelLicense.AutoSize = true;
			this.linkLabelLicense.Location = new System.Drawing.Point (64, 148);
			this.linkLabelLicense.Name = "linkLabelLicense";
			this.linkLabelLicense.Size = new System.Drawing.Size (223, 13);
			this.linkLabelLicense.TabIndex = 4;
			this.linkLabelLicense.TabStop = true;
			this.linkLabelLicense.Text = "Order WinMessenger online on secure server!";
			this.linkLabelLicense.LinkClicked += new LinkLabelLinkClickedEventHandler (this.linkLabelLicense_LinkClicked);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point (263, 85);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size (75, 23);
			this.buttonAdd.TabIndex = 2;
			this.buttonAdd.Text = "&Add";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler (this.buttonAdd_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point (4, 4);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size (310, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Enter the license information you have from BrareNex Research";
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.DefaultExt = "key";
			this.openFileDialog1.Filter = "Key files|*.key";
			// 
			// listBoxFiles
			// 
			this.listBoxFiles.FormattingEnabled = true;
			this.listBoxFiles.Location = new System.Drawing.Point (43, 85);
			this.listBoxFiles.Name = "listBoxFiles";
			this.listBoxFiles.ScrollAlwaysVisible = true;
			this.listBoxFiles.Size = new System.Drawing.Size (214, 56);
			this.listBoxFiles.TabIndex = 1;
			this.listBoxFiles.SelectedIndexChanged += new System.EventHandler (this.listBoxFiles_SelectedIndexChanged);
			// 
			// buttonDel
			// 
			this.buttonDel.Enabled = false;
			this.buttonDel.Location = new System.Drawing.Point (263, 114);
			this.buttonDel.Name = "buttonDel";
			this.buttonDel.Size = new System.Drawing.Size (75, 23);
			this.buttonDel.TabIndex = 3;
			this.buttonDel.Text = "&Delete";
			this.buttonDel.UseVisualStyleBackColor = true;
			this.buttonDel.Click += new System.EventHandler (this.buttonDel_Click);
			// 
			// LicenseFilePropertyControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.buttonDel);
			this.Controls.Add (this.listBoxFiles);
			this.Controls.Add (this.label3);
			this.Controls.Add (this.buttonAdd);
			this.Controls.Add (this.linkLabelLicense);
			this.Controls.Add (this.textBoxLicenseName);
			this.Controls.Add (this.label2);
			this.Controls.Add (this.label1);
			this.Name = "LicenseFilePropertyControl";
			this.Size = new System.Drawing.Size (350, 170);
			Load += new System.EventHandler (this.PropertyValuePage_Load);
			this.ResumeLayout (false);
			this.PerformLayout();

		}
	
		#endregion

		#region Link label user functions

		private void linkLabelLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			linkLabelLicense.LinkVisited = true;
			// Marks the link visited and opens the order page through the shell.
			System.Diagnostics.Process.Start( "http://www.brarenex.com/buy/" );
		}

		#endregion

		#region License file I/O functions

		// Function to check validity of license file.
		private void CheckFile( string strFileName )
		{
			// A null or empty name, as when nothing is selected, just clears the licensee box.
			if ( strFileName == null || strFileName == "" )
			{
				textBoxLicenseName.Text = "";
				return;
			}
			if ( !File.Exists(strFileName) ) 
			{
				textBoxLicenseName.Text = Properties.Resources.LicenseFileNotExist;
				return;
			}
			try
			{
				bool valid = false;
				byte[] buffer = File.ReadAllBytes( strFileName );
				int pos = 0;
				int nStr = 0;
				string strCompany = "";
				// The file is read as CR LF terminated ASCII lines: a header, the licensee, and a
				// line ending in Licenses, followed by exactly 128 signature bytes; pos marks
				// where the current line starts.
				for( int idx = 0; idx < buffer.Length; idx++ )
				{
					if ( buffer[idx] != '\r' ) continue;
					if ( idx >= buffer.Length-1 ) continue;
					if ( buffer[idx+1] != '\n' ) continue;
					string str = Encoding.ASCII.GetString( buffer, pos, idx-pos );
					pos = idx+2;
					switch( ++nStr )
					{
					case 1:
						if ( str == "WinMessenger KEY" ) continue;
						// A wrong header moves idx past the end, so the loop stops with valid
						// still false.
						idx = buffer.Length;
						continue;
					case 2:
						strCompany = str;
						continue;
					case 3:
						// A third line shorter than eight characters makes Substring throw, and
						// the catch below shows the invalid-file message.
						if ( str.Substring(str.Length-8,8) != "Licenses" ) continue;
						// The signature must fill the rest of the file exactly: with the third CR
						// at index 50, a 180-byte file leaves 180 - 50 - 2 = 128 bytes.
						if ( buffer.Length-idx-2 != 128 ) continue;
						byte[] exponent = new byte[]{ 0x01, 0x00, 0x01 };		// License exponent.
						byte[] modulus = new byte[128];		// License key modulus placeholder.
						RSAParameters RSAKey = new RSAParameters();
						RSAKey.Exponent = exponent;
						RSAKey.Modulus = modulus;
						RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(1024);
						RSA.PersistKeyInCsp = false;
						RSA.ImportParameters( RSAKey );
						// The signed block is everything up to and including the third line's CR
						// LF; VerifyData hashes it with MD5 and checks it against the trailing 128
						// bytes.
						byte[] block = new byte[idx+2];
						Array.Copy( buffer, block, block.Length );
						byte[] signature = new byte[128];
						Array.Copy( buffer, idx+2, signature, 0, signature.Length );
						valid = RSA.VerifyData( block, typeof(System.Security.Cryptography.MD5), signature );
						if ( valid )
						{
							textBoxLicenseName.Text = strCompany+" ("+str+")";
						}
						continue;
					}
				}
				// A file that never reaches a verified third line, including one with fewer than
				// three lines, ends here as invalid.
				if ( !valid )
				{
					textBoxLicenseName.Text = Properties.Resources.InvalidLicenseFile;
				}
			}
			catch( Exception )
			{
				textBoxLicenseName.Text = Properties.Resources.InvalidLicenseFile;
			}
		}

		// Function called on window load.
        protected override void PropertyValuePage_Load(object sender, EventArgs e)
        {
			label1.Text = Properties.Resources.LicensedTo;
			label2.Text = Properties.Resources.LicenseFileLocation;
			label3.Text = Properties.Resources.EnterlicenseInfo;
			linkLabelLicense.Text = Properties.Resources.OrderOnline;

			if ( listBoxFiles.SelectedItem != null )
				CheckFile( listBoxFiles.SelectedItem as string );
        }

		// Property page name.
		public override string GetDisplayName()
		{
			return Properties.Resources.LicenseFile;
		}

		// Set new value.
		public override bool SetValue()
		{
			string[] items = new string[listBoxFiles.Items.Count];
			for( int i = 0; i < items.Length; i++ )
			{
				items[i] = listBoxFiles.Items[i] as string;
			}
			m_Value = items;
			return true;
		}

		// Get final value for display.
		public override string GetControlValue()
		{
			// Joins the names for the result pane, e.g. a.key and b.key give "a.key; b.key"; a
			// non-array value gives an empty string.
			string[] names = m_Value as string[];

			if ( names == null ) return String.Empty;
			
			StringBuilder sb = new StringBuilder();
			for( int i = 0; i < names.Length; i++ )
			{
				if ( i > 0 ) sb.Append("; ");
				sb.Append( names[i] );
			}
			return sb.ToString();
		}

		// Set initial value for control.
		public override bool SetControlValue()
		{
			string[] names = m_Value as string[];
			// A missing or non-array value returns false and leaves the list as it was.
			if ( names == null ) return false;
			listBoxFiles.Items.Clear();
			listBoxFiles.Items.AddRange(names);
			if ( listBoxFiles.Items.Count > 0 )
			{
				// Selecting the first entry raises SelectedIndexChanged, which checks that file
				// and enables Delete.
				listBoxFiles.SetSelected( 0, true );
			}
			return true;
		}

		#endregion

		#region List box user function

		private void listBoxFiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			CheckFile( listBoxFiles.SelectedItem as string );
			buttonDel.Enabled = ( listBoxFiles.SelectedIndex >= 0 );
		}

		#endregion

		#region Button user functions

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			if ( listBoxFiles.SelectedItem != null )
			{
				string name = listBoxFiles.SelectedItem as string;
				if ( name != null && name.Length > 0 )
				{
					FileInfo fileInfo = new FileInfo(name);
					openFileDialog1.FileName = name;
					openFileDialog1.InitialDirectory = fileInfo.DirectoryName;
				}
			}
			if ( DialogResult.OK == openFileDialog1.ShowDialog() )
			{
				// The chosen file is appended even if already listed, and selecting it runs the
				// check on it.
				int idx = listBoxFiles.Items.Add( openFileDialog1.FileName );
				listBoxFiles.SetSelected( idx, true );
			}
		}

		private void buttonDel_Click(object sender, EventArgs e)
		{
			int oldIdx = listBoxFiles.SelectedIndex;
			// Remove first, then select the neighbour: not every list box moves the selection when
			// an item before it goes.
			listBoxFiles.Items.RemoveAt( oldIdx );
			// Example: deleting index 2 of four entries selects the new index 1, while deleting
			// index 0 selects whatever moved into index 0.
			if ( listBoxFiles.Items.Count > 0 )
			{
				if ( oldIdx < 1 )
				{
					listBoxFiles.SetSelected( 0, true );
				}
				else
				{
					listBoxFiles.SetSelected( oldIdx-1, true );
				}
			}
			// After the last entry is removed nothing is selected, so this call clears the
			// licensee box.
			CheckFile( listBoxFiles.SelectedItem as string );
		}
		#endregion
	}
}
