/*
 * Builds the window's main menu with File, Archive and Help menus, and forwards each item's Click
 * to the MainForm it was given. Items that need an open archive start disabled, and MainForm
 * switches them on and off together through ShowMenus. Create, Open, Exit and About stay enabled
 * throughout.
 */
using System;
using System.Windows.Forms;

namespace CompressorGUI
{
	public class GUIMenu : MainMenu
	{
		/// <summary>
		/// Receives every forwarded click; it is set before the menus are built, because the
		/// handlers use it.
		/// </summary>
		private MainForm		mainInstance;

		private MenuItem		fileMenu;
		private MenuItem		createArchiveItem;
		private MenuItem		openArchiveItem;
		private MenuItem		closeArchiveItem;
		private MenuItem		endItem;
	
		private MenuItem		archiveMenu;
		private MenuItem		extractFilesItem;
		private MenuItem		addFilesItem;
		private MenuItem		removeFilesItem;
	
		private MenuItem		helpMenu;
		private MenuItem		aboutItem;
		
		public GUIMenu(MainForm mainInstance)
		{
			this.mainInstance	= mainInstance;
			// The menus appear on the bar in the order of these Add calls.
			this.MenuItems.Add(this.CreateFileMenu());
			this.MenuItems.Add(this.CreateArchiveMenu());
			this.MenuItems.Add(this.CreateHelpMenu());
		}
		
		// ****************************************** Menü-Erzeugung ******************************************

		private MenuItem CreateFileMenu()
		{
			this.fileMenu = new MenuItem();
			// The & marks the next letter as the keyboard mnemonic.
			this.fileMenu.Text = "&Datei";
			
			this.createArchiveItem	= new MenuItem();
			this.createArchiveItem.Shortcut = Shortcut.CtrlN;
			this.createArchiveItem.Text = "Archiv &erzeugen ...";
			this.createArchiveItem.Click += new EventHandler(CreateArchiveItem_Click);
			this.fileMenu.MenuItems.Add(createArchiveItem);
			
			this.openArchiveItem	= new MenuItem();
			this.openArchiveItem.Shortcut = Shortcut.CtrlO;
			this.openArchiveItem.Text = "Archiv ö&ffnen ...";
			this.openArchiveItem.Click += new EventHandler(OpenArchiveItem_Click);
			this.fileMenu.MenuItems.Add(openArchiveItem);

			this.closeArchiveItem	= new MenuItem();
			// Stays disabled until an archive is created or opened, because closing needs one.
			this.closeArchiveItem.Enabled	= false;
			this.closeArchiveItem.Shortcut = Shortcut.CtrlC;
			this.closeArchiveItem.Text = "Archiv &schließen";
			this.closeArchiveItem.Click += new EventHandler(CloseArchiveItem_Click);
			this.fileMenu.MenuItems.Add(closeArchiveItem);

			// A caption of "-" adds a separator line between Close and Exit.
			this.fileMenu.MenuItems.Add("-");
			
			this.endItem = new MenuItem();
			this.endItem.Shortcut = Shortcut.CtrlX;
			this.endItem.Text			=  "&Beenden";
			this.endItem.Click += new EventHandler(EndItem_Click);
			this.fileMenu.MenuItems.Add(endItem);

			return this.fileMenu;
		}
		
		private MenuItem CreateArchiveMenu()
		{
			this.archiveMenu = new MenuItem();
			this.archiveMenu.Text = "&Archiv";
			
			this.extractFilesItem	= new MenuItem();
			// All three archive items start disabled, because each of them acts on an open
			// archive; ShowMenus enables them.
			this.extractFilesItem.Enabled	= false;
			this.extractFilesItem.Shortcut = Shortcut.CtrlE;
			this.extractFilesItem.Text = "Dateien &entpacken ...";
			this.extractFilesItem.Click += new EventHandler(ExtractFilesItem_Click);
			this.archiveMenu.MenuItems.Add(extractFilesItem);
			
			this.addFilesItem	= new MenuItem();
			this.addFilesItem.Enabled		= false;
			this.addFilesItem.Shortcut = Shortcut.Ins;
			this.addFilesItem.Text = "Dateien &hinzufügen ...";
			this.addFilesItem.Click += new EventHandler(AddFilesItem_Click);
			this.archiveMenu.MenuItems.Add(addFilesItem);
			
			this.removeFilesItem	= new MenuItem();
			this.removeFilesItem.Enabled	= false;
			this.removeFilesItem.Shortcut = Shortcut.Del;
			this.removeFilesItem.Text = "Dateien &löschen";
			this.removeFilesItem.Click += new EventHandler(RemoveFilesItem_Click);
			this.archiveMenu.MenuItems.Add(removeFilesItem);

			return this.archiveMenu;
		}

		private MenuItem CreateHelpMenu()
		{
			this.helpMenu = new MenuItem();
			this.helpMenu.Text = "&Hilfe";
			
			this.aboutItem = new MenuItem();
			this.aboutItem.Shortcut = Shortcut.F1;
			this.aboutItem.Text = "Ü&ber ...";
			this.aboutItem.Click += new EventHandler(AboutItem_Click);
			this.helpMenu.MenuItems.Add(aboutItem);

			return this.helpMenu;
		}
		
		// ****************************************** Ereignis-Behandlung ******************************************

		private void CreateArchiveItem_Click(object sender, EventArgs e)
		{
			this.mainInstance.CreateArchive();
		}

		private void OpenArchiveItem_Click(object sender, EventArgs e)
		{
			this.mainInstance.OpenArchive();
		}

		private void CloseArchiveItem_Click(object sender, EventArgs e)
		{
			this.mainInstance.CloseArchive();
		}

		private void ExtractFilesItem_Click(object sender, EventArgs e)
		{
			this.mainInstance.ExtractFiles();
		}

		private void AddFilesItem_Click(object sender, EventArgs e)
		{
			this.mainInstance.AddFiles();
		}

		private void RemoveFilesItem_Click(object sender, EventArgs e)
		{
			// Acts on the rows selected in MainForm's list view.
			this.mainInstance.RemoveSelectedFiles();
		}

		private void EndItem_Click(object sender, EventArgs e)
		{
			// Closes all application windows and ends the message loop.
			Application.Exit();
		}

		private void AboutItem_Click(object sender, EventArgs e)
		{
			// Shown modally, so the main window waits until it is closed.
			InfoForm form = new InfoForm();
			form.ShowDialog();
		}
		
		// ****************************************** Hilfs-Methoden ******************************************

		public void ShowMenus(bool state)
		{
			// Sets Close, Extract, Add and Remove to the same state; the other items keep theirs.
			this.closeArchiveItem.Enabled	= state;
			this.extractFilesItem.Enabled	= state;
			this.addFilesItem.Enabled		= state;
			this.removeFilesItem.Enabled	= state;
		}
	}
}
