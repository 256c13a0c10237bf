/*
 * Main application window and entry point. The constructor builds the list view, toolbar, status
 * bar, a hidden progress panel and the file dialogs; menu and toolbar actions then call the public
 * methods here. The archive field holds at most one Archive and is null when none is open: Create
 * and Open replace it, Close drops it, and Add, Remove and Extract delegate to it, turning its
 * exceptions into message boxes. After each change UpdateListView rebuilds the rows and the status
 * bar totals from the archive's entries. The progress bar and label are handed to every Archive,
 * and their panel is shown only while files are added or extracted.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Resources;

namespace CompressorGUI
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// Title prefix; the open archive's path is appended after " - ".
		/// </summary>
		public const string AppName = "CompressorGUI 0.9.8";

		private GUIToolBar			toolBar;
		private ListView			listView;
		private StatusBar			statusBar;
		private Label				progressLabel;
		private ProgressBar			progressBar;
		private Panel				progressPanel;

		private SaveFileDialog		createArchiveDialog;
		private OpenFileDialog		openArchiveDialog;
		private OpenFileDialog		addFilesDialog;
		private ExtractDirForm		extractDirForm;

		/// <summary>
		/// Null whenever no archive is open; several methods check this before using it.
		/// </summary>
		private Archive				archive				= null;

		public MainForm()
		{
			this.SuspendLayout();

			// GUIMenu keeps this form so that it can forward menu clicks.
			this.Menu = new GUIMenu(this);

			// Looks up the resource set named Icons in this assembly; its Disk entry serves as
			// window icon and row icon.
			ResourceManager rm = new ResourceManager("Icons", Assembly.GetExecutingAssembly());
			
			this.FormBorderStyle	= FormBorderStyle.FixedSingle;
			this.Icon				= (Icon)rm.GetObject("Disk");
			this.Size				= new Size(600, 500);
			this.StartPosition		= FormStartPosition.CenterScreen;
			this.Text				= AppName;

			// toolBar
			this.toolBar = new GUIToolBar();
			this.toolBar.TabIndex = 0;

			// listView
			this.listView = new ListView();
			// Fill docking, together with being added first to Controls below, gives the list the
			// space left by the other docked controls.
			this.listView.Dock				= DockStyle.Fill;
			this.listView.Enabled			= false;
			this.listView.FullRowSelect		= true;
			// Rows are ordered by their name text, whatever order the archive lists them in.
			this.listView.Sorting			= SortOrder.Ascending;
			this.listView.View				= View.Details;
			
			this.listView.Columns.Add("Dateiname", 320, HorizontalAlignment.Left);
			// A width of -2 sizes each column to its header text.
			this.listView.Columns.Add("unkomprimierte Größe", -2, HorizontalAlignment.Right);
			this.listView.Columns.Add("komprimierte Größe", -2, HorizontalAlignment.Right);
			this.listView.Columns.Add("Prozent", -2, HorizontalAlignment.Right);

			ImageList iList = new ImageList();
			iList.Images.Add((Icon)rm.GetObject("Disk"));
			this.listView.SmallImageList	= iList;


			// statusBar
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusBar.Text = "kein Archiv geöffnet";

			// progressLabel
			this.progressLabel				= new Label();
			this.progressLabel.Dock			= DockStyle.Fill;
			this.progressLabel.TextAlign	= ContentAlignment.MiddleLeft;

			// progressBar
			this.progressBar	=  new ProgressBar();
			this.progressBar.Dock	= DockStyle.Right;
			this.progressBar.Size	= new Size(232, 16);
			
			// progressPanel
			this.progressPanel				= new System.Windows.Forms.Panel();
			this.progressPanel.BorderStyle	= BorderStyle.Fixed3D;
			this.progressPanel.Dock			= DockStyle.Bottom;
			this.progressPanel.Size			= new Size(592, 20);
			// Hidden until an add or extract runs.
			this.progressPanel.Visible		= false;
			this.progressPanel.Controls.AddRange(new Control[] {this.progressLabel, this.progressBar});
			
			// Add controls to MainForm
            this.Controls.AddRange(new Control[] { this.listView, this.toolBar, this.progressPanel, this.statusBar });

			this.ResumeLayout(false);
			
			// createArchiveDialog
			this.createArchiveDialog				= new SaveFileDialog();
			this.createArchiveDialog.Filter         = "Compressed Archive Format (*.caf)|*.caf";
			this.createArchiveDialog.OverwritePrompt= true;
			this.createArchiveDialog.RestoreDirectory	= true;
			this.createArchiveDialog.Title			= "Archiv erzeugen";
			this.createArchiveDialog.ValidateNames	= true;
			
			// openArchiveDialog
			this.openArchiveDialog					= new OpenFileDialog();
			this.openArchiveDialog.Filter           = "Compressed Archive Format (*.caf)|*.caf";
			this.openArchiveDialog.Multiselect		= false;
			this.openArchiveDialog.RestoreDirectory	= true;
			this.openArchiveDialog.Title			= "Archiv öffnen";
			
			// addFilesDialog
			this.addFilesDialog						= new OpenFileDialog();
			this.addFilesDialog.Filter				= "Alle Dateien (*.*)|*.*";
			this.addFilesDialog.Multiselect			= true;
			this.addFilesDialog.RestoreDirectory	= true;
			this.addFilesDialog.Title				= "Dateien hinzufügen";

			// extractDirForm
			this.extractDirForm				= new ExtractDirForm();
		}

		/// <summary>
		/// Creating writes a new file holding only the marker byte; the dialog asks before an
		/// existing file is replaced. On an exception the current archive and window stay
		/// unchanged.
		/// </summary>
		public void CreateArchive()
		{
			if (this.createArchiveDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					this.archive = new Archive(createArchiveDialog.FileName,
						new HuffmanCompressor.HuffmanCompressor(), this.progressBar, this.progressLabel, FileMode.Create);
				}
				catch (Exception)
				{
					MessageBox.Show("Fehler beim Erstellen des Archivs:\n" + createArchiveDialog.FileName, "Fehler !!!",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// Reached only on success; the archive controls are enabled and the list shows the
				// empty archive.
				this.Text = AppName + " - " + createArchiveDialog.FileName;
				
				toolBar.ShowButtons(true);
				((GUIMenu)this.Menu).ShowMenus(true);
				this.listView.Enabled		= true;
				
				this.UpdateListView();
			}
		}

		public void OpenArchive()
		{
			if (this.openArchiveDialog.ShowDialog() == DialogResult.OK)
			{
				Archive opened;
				try
				{
					opened = new Archive(this.openArchiveDialog.FileName,
						new HuffmanCompressor.HuffmanCompressor(), this.progressBar, this.progressLabel, FileMode.Open);
				}
				catch (Exception)
				{
					MessageBox.Show("Fehler beim Öffnen des Archivs:\n" + this.openArchiveDialog.FileName, "Fehler !!!",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// An UnknownArchive is not kept: the archive shown before stays in place.
				if (opened.Status == Archive.OK)
				{
					this.archive = opened;
					this.Text = AppName + " - " + openArchiveDialog.FileName;
					
					toolBar.ShowButtons(true);
					((GUIMenu)this.Menu).ShowMenus(true);
					this.listView.Enabled		= true;

					this.UpdateListView();
				}
				else
				{
					MessageBox.Show("Fehler beim Öffnen des Archivs:\n" + this.openArchiveDialog.FileName, "Fehler !!!",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		
		/// <summary>
		/// Resets the window to its no-archive state; does nothing if no archive is open.
		/// </summary>
		public void CloseArchive()
		{
			if (this.archive != null)
			{
				this.listView.Items.Clear();
				this.archive = null;
				this.Text = AppName;
				toolBar.ShowButtons(false);
				((GUIMenu)this.Menu).ShowMenus(false);
				this.listView.Enabled		= false;
				this.statusBar.Text			= "kein Archiv geöffnet";
			}
		}

		public void ExtractFiles()
		{
			// Nothing happens while the list is empty, which is the case whenever no archive is
			// open.
			if (this.listView.Items.Count > 0)
			{
				// Suggests the archive path without its extension as target, so C:\x\data.caf
				// gives C:\x\data.
				this.extractDirForm.DirName		= this.archive.ArchiveName.Substring(0, this.archive.ArchiveName.LastIndexOf('.'));
				this.extractDirForm.NrFiles		= this.listView.SelectedItems.Count;
				if (this.extractDirForm.ShowDialog() == DialogResult.OK)
				{
					if (Directory.Exists(this.extractDirForm.DirName))
					{
						// Uses the selected rows when there are any, otherwise every row; a row's
						// text is the stored name that Archive looks up.
						string[] selectedItems = new string[1];
						if (this.listView.SelectedItems.Count > 0)
						{
							selectedItems = new string[this.listView.SelectedItems.Count];
							for (int i = 0; i < this.listView.SelectedItems.Count; i++)
							{
								selectedItems[i]	= this.listView.SelectedItems[i].Text;
							}
						}
						else
						{
							selectedItems = new string[this.listView.Items.Count];
							for (int i = 0; i < this.listView.Items.Count; i++)
							{
								selectedItems[i]	= this.listView.Items[i].Text;
							}
						}

						this.progressPanel.Visible = true;
						try
						{
							// With overWrite false, Archive asks before replacing each existing
							// file.
							this.archive.ExtractFiles(selectedItems, this.extractDirForm.DirName, false);
						}
						catch (Exception)
						{
							this.progressPanel.Visible = false;
							MessageBox.Show("Fehler beim Entpacken der Dateien", "Fehler !!!",
								MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
						this.progressPanel.Visible = false;
					}
					else
					{
						// The user may create the missing directory; Cancel ends the extraction.
						if (MessageBox.Show(("Soll das Verzeichnis " + this.extractDirForm.DirName + " erzeugt werden?"),
							"Verzeichnis existiert nicht", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
						{
							try
							{
								Directory.CreateDirectory(this.extractDirForm.DirName);
							}
							catch (Exception)
							{
								MessageBox.Show("Fehler beim Erstellen des Verzeichnisses:\n"+ this.extractDirForm.DirName,
									"Fehler !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}

							string[] selectedItems = new string[1];
							if (this.listView.SelectedItems.Count > 0)
							{
								selectedItems = new string[this.listView.SelectedItems.Count];
								for (int i = 0; i < this.listView.SelectedItems.Count; i++)
								{
									selectedItems[i]	= this.listView.SelectedItems[i].Text;
								}
							}
							else
							{
								selectedItems = new string[this.listView.Items.Count];
								for (int i = 0; i < this.listView.Items.Count; i++)
								{
									selectedItems[i]	= this.listView.Items[i].Text;
								}
							}

							this.progressPanel.Visible = true;
							try
							{
								this.archive.ExtractFiles(selectedItems, this.extractDirForm.DirName, false);
							}
							catch (Exception)
							{
								this.progressPanel.Visible = false;
								MessageBox.Show("Fehler beim Entpacken der Dateien", "Fehler !!!",
									MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}
							this.progressPanel.Visible = false;
						}
					}
				}
			}
		}
		
		public void AddFiles()
		{
			// The dialog is shown before the archive check, so with no archive the choice is
			// discarded.
			if ((this.addFilesDialog.ShowDialog() == DialogResult.OK) && (this.archive != null))
			{
				this.progressPanel.Visible = true;
				try
				{
					// Full paths are passed; Archive stores only the file name and skips names
					// already present.
					this.archive.AddFiles(this.addFilesDialog.FileNames);
				}
				catch (Exception)
				{
					this.progressPanel.Visible = false;
					MessageBox.Show("Fehler beim Hinzufügen der Dateien", "Fehler !!!",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				this.progressPanel.Visible = false;

				this.UpdateListView();
			}
		}

		public void RemoveSelectedFiles()
		{
			// Requires an open archive, at least one selected row and the user's OK.
			if ((this.archive != null) && (this.listView.SelectedItems.Count > 0) &&
				(MessageBox.Show(("Soll(en) diese " + this.listView.SelectedItems.Count + " Datei(en) gelöscht werden?"), "Löschen bestätigen",
				MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
			{
				string[] selectedItems = new string[this.listView.SelectedItems.Count];
				for (int i = 0; i < this.listView.SelectedItems.Count; i++)
				{
					selectedItems[i]	= this.listView.SelectedItems[i].Text;
				}
				try
				{
					this.archive.RemoveFiles(selectedItems);
				}
				catch (Exception)
				{
					MessageBox.Show("Fehler beim Löschen der Dateien", "Fehler !!!",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// Runs only on success; after an exception the list keeps its previous rows.
				this.UpdateListView();
			}
		}

		/// <summary>
		/// Percent is compressed size times 100 divided by uncompressed size in integer arithmetic,
		/// so 250 of 1000 shows 25 %, and a zero uncompressed size shows 0 %.
		/// </summary>
		private void UpdateListView()
		{
			if (this.archive != null)
			{
				this.listView.Items.Clear();
				foreach (ArchiveEntry ae in this.archive.ArchiveEntries)
				{
					ListViewItem lvi = new ListViewItem(ae.FileName, 0);
					
					// N0 formats with group separators and no decimals, following the current
					// culture.
					lvi.SubItems.Add(ae.UncompressedSize.ToString("N0"));
					lvi.SubItems.Add(ae.CompressedSize.ToString("N0"));
					if (ae.UncompressedSize > 0)
					{
						lvi.SubItems.Add((ae.CompressedSize * 100 / ae.UncompressedSize).ToString() + " %");
					}
					else
					{
						lvi.SubItems.Add("0 %");
					}
					this.listView.Items.Add(lvi);
				}
				long unSize = this.archive.UncompressedSize;
				long coSize = this.archive.CompressedSize;
				// The same integer percentage over the archive totals; it stays 0 for an empty
				// archive.
				int percent = 0;
				if (unSize > 0)
				{
					percent = (int)(coSize * 100 / unSize);
				}
				this.statusBar.Text = (archive.ArchiveName + "   unkomprimiert: " + unSize.ToString("N0") +
					"   komprimiert: " + coSize.ToString("N0") + "   Prozent: " + percent + " %");
			}
		}
		
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// Runs the message loop on this thread until the main form closes; Windows Forms
			// dialogs need the STAThread attribute above.
			Application.Run(new MainForm());
		}
	}
}
