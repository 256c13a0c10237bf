/*
 * Shows a fixed-size, centered dialog that asks whether to extract files and takes a target
 * directory in a text box. The caller sets NrFiles to choose the question and may preset DirName,
 * then reads DirName back after the dialog ends. OK marks the result as DialogResult.OK before
 * hiding the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CompressorGUI
{
	public class ExtractDirForm : Form
	{
		public ExtractDirForm()
		{
			SuspendLayout();
			textBox = new TextBox();
			textBox.Font = new Font( "Microsoft Sans Serif", 10, FontStyle.Regular, GraphicsUnit.Point, 0 );
			textBox.Location = new Point( 88, 48 );
			textBox.Size = new Size( 192, 23 );
			okButton = new Button();
			okButton.Location = new Point( 88, 88 );
			okButton.Size = new Size( 80, 24 );
			okButton.Text = "OK";
			okButton.Click += new System.EventHandler( OkButton_Click );
			cancelButton = new Button();
			cancelButton.Location = new Point( 200, 88 );
			cancelButton.Size = new Size( 80, 24 );
			cancelButton.Text = "Abbrechen";
			textLabel = new Label();
			textLabel.Location = new Point( 16, 16 );
			textLabel.Size = new Size( 264, 24 );
			textLabel.Text = "Sollen alle Dateien entpackt werden?";
			textLabel.TextAlign = ContentAlignment.MiddleCenter;
			dirLabel = new Label();
			dirLabel.Location = new Point( 8, 48 );
			dirLabel.Size = new Size( 72, 23 );
			dirLabel.Text = "Verzeichnis:";
			dirLabel.TextAlign = ContentAlignment.MiddleLeft;
			Controls.AddRange( new Control[] { textBox, okButton, cancelButton, textLabel, dirLabel } );
			// Enter triggers the OK handler and Esc triggers the Abbrechen button.
			AcceptButton = okButton;
			CancelButton = cancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			Size = new Size( 296, 144 );
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Zielverzeichnis";
			ResumeLayout( false );
		}

		/// <summary>
		/// Write-only. Zero selects the question about all files, and any other count is put into
		/// the text; for example, 3 gives "Soll(en) diese 3 Datei(en) entpackt werden?".
		/// </summary>
		public int NrFiles
		{
			set
			{
				nrFiles = value;
				if( nrFiles == 0 )
					textLabel.Text = "Sollen alle Dateien entpackt werden?";
				else
					textLabel.Text = "Soll(en) diese " + nrFiles + " Datei(en) entpackt werden?";
			}
		}

		/// <summary>
		/// Reads and writes the text box directly, so the value is whatever was typed, unchecked.
		/// </summary>
		public String DirName
		{
			get
			{
				return textBox.Text;
			}
			set
			{
				textBox.Text = value;
			}
		}

		/// <summary>
		/// Setting DialogResult to OK lets the caller tell confirmation apart from the other ways
		/// the dialog can end.
		/// </summary>
		private void OkButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Hide();
		}

		private int nrFiles = 0;
		private Button okButton;
		private Button cancelButton;
		private Label dirLabel;
		private Label textLabel;
		private TextBox textBox;
	}
}
