/*
 * Builds a flat toolbar whose buttons create, open and close an archive, and extract, add and
 * remove files, and forwards each click to the hosting MainForm. Icons are loaded from the "Icons"
 * resource into the image list in the order that the ImageIndex values refer to. Buttons that need
 * an open archive start disabled and are switched together by ShowButtons. Clicks are dispatched
 * by each button's position in Buttons, so the order of the Buttons.Add calls, separator included,
 * decides which action runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Reflection;

namespace CompressorGUI
{
	public class GUIToolBar : ToolBar
	{
		public GUIToolBar()
		{
			Appearance = ToolBarAppearance.Flat;
			Size = new Size( 592, 39 );
			ImageList = new ImageList();
			ImageList.ColorDepth = ColorDepth.Depth8Bit;
			ImageList.ImageSize = new Size( 32, 32 );
			// Each GetObject result is cast to Icon, so a resource of another type makes
			// construction throw.
			ResourceManager resManager = new ResourceManager( "Icons", Assembly.GetExecutingAssembly() );
			ImageList.Images.Add( (Icon)resManager.GetObject( "New" ) );
			ImageList.Images.Add( (Icon)resManager.GetObject( "Open" ) );
			ImageList.Images.Add( (Icon)resManager.GetObject( "Close" ) );
			ImageList.Images.Add( (Icon)resManager.GetObject( "Extract" ) );
			ImageList.Images.Add( (Icon)resManager.GetObject( "Add" ) );
			ImageList.Images.Add( (Icon)resManager.GetObject( "Delete" ) );
			createArchiveButton = new ToolBarButton( "Neues Archiv" );
			createArchiveButton.ImageIndex = 0;
			Buttons.Add( createArchiveButton );
			openArchiveButton = new ToolBarButton( "Öffne Archiv" );
			openArchiveButton.ImageIndex = 1;
			Buttons.Add( openArchiveButton );
			closeArchiveButton = new ToolBarButton( "Schließe Archiv" );
			closeArchiveButton.Enabled = false;
			closeArchiveButton.ImageIndex = 2;
			Buttons.Add( closeArchiveButton );
			ToolBarButton firstSeparator = new ToolBarButton();
			firstSeparator.Style = ToolBarButtonStyle.Separator;
			Buttons.Add( firstSeparator );
			extractFilesButton = new ToolBarButton( "Entpacken" );
			extractFilesButton.Enabled = false;
			extractFilesButton.ImageIndex = 3;
			Buttons.Add( extractFilesButton );
			addFilesButton = new ToolBarButton( "Hinzufügen" );
			addFilesButton.Enabled = false;
			addFilesButton.ImageIndex = 4;
			Buttons.Add( addFilesButton );
			removeFilesButton = new ToolBarButton( "Löschen" );
			removeFilesButton.Enabled = false;
			removeFilesButton.ImageIndex = 5;
			Buttons.Add( removeFilesButton );
			ButtonClick += new ToolBarButtonClickEventHandler( ToolBar_ButtonClick );
		}

		/// <summary>
		/// Only the four archive-dependent buttons change; create and open stay enabled in both
		/// states.
		/// </summary>
		public void ShowButtons( Boolean state )
		{
			closeArchiveButton.Enabled = state;
			extractFilesButton.Enabled = state;
			addFilesButton.Enabled = state;
			removeFilesButton.Enabled = state;
		}

		/// <summary>
		/// The cases are positions in Buttons, not ImageIndex values: the separator takes position
		/// 3, so extract is 4, add is 5 and remove is 6. TopLevelControl must be a MainForm, or the
		/// cast throws.
		/// </summary>
		private void ToolBar_ButtonClick( Object sender, ToolBarButtonClickEventArgs e )
		{
			switch( Buttons.IndexOf( e.Button ) )
			{
				case 0:
					( (MainForm)TopLevelControl ).CreateArchive();
					break;
				case 1:
					( (MainForm)TopLevelControl ).OpenArchive();
					break;
				case 2:
					( (MainForm)TopLevelControl ).CloseArchive();
					break;
				case 4:
					( (MainForm)TopLevelControl ).ExtractFiles();
					break;
				case 5:
					( (MainForm)TopLevelControl ).AddFiles();
					break;
				case 6:
					( (MainForm)TopLevelControl ).RemoveSelectedFiles();
					break;
			}
		}

		private ToolBarButton createArchiveButton;
		private ToolBarButton openArchiveButton;
		private ToolBarButton closeArchiveButton;
		private ToolBarButton extractFilesButton;
		private ToolBarButton addFilesButton;
		private ToolBarButton removeFilesButton;
	}
}
