using System;
using System.Drawing;
using System.Windows.Forms;

namespace CompressorGUI
{
	public class InfoForm : Form
	{
		public InfoForm()
		{
			SuspendLayout();
			infoLabel = new Label();
			infoLabel.Font = new Font( "Microsoft Sans Serif", 12, FontStyle.Bold, GraphicsUnit.Point, 0 );
			infoLabel.Location = new Point( 24, 16 );
			infoLabel.Size = new Size( 240, 32 );
			infoLabel.Text = "CompressorGUI 0.9.8";
			infoLabel.TextAlign = ContentAlignment.MiddleCenter;
			copyrightLabel = new Label();
			copyrightLabel.Location = new Point( 24, 64 );
			copyrightLabel.Size = new Size( 240, 32 );
			copyrightLabel.Text = "Copyright 2003 by Jane Doe";
			copyrightLabel.TextAlign = ContentAlignment.MiddleCenter;
			okButton = new Button();
			okButton.Location = new Point( 88, 112 );
			okButton.Size = new Size( 112, 24 );
			okButton.Text = "OK";
			okButton.Click += new System.EventHandler( OkButton_Click );
			Controls.AddRange( new Control[] { infoLabel, copyrightLabel, okButton } );
			AcceptButton = okButton;
			// Because OK is both the accept and the cancel button, Enter and Esc both run
			// OkButton_Click.
			CancelButton = okButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			Size = new Size( 298, 174 );
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Über CompressorGUI";
			ResumeLayout( false );
		}
	
		/// <summary>
		/// Only hides the form and, unlike ExtractDirForm, sets no DialogResult.
		/// </summary>
		private void OkButton_Click(object sender, EventArgs e)
		{
			Hide();
		}

		private Label infoLabel;
		private Label copyrightLabel;
		private Button okButton;
	}
}
