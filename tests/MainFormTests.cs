/*
 * Builds a MainForm and checks its title, icon, three top-level menu items and seven buttons on
 * the toolbar at Controls[1].
 */
using System.Windows.Forms;
using CompressorGUI;
using Xunit;

namespace CompressorGUI.Tests
{
	public class MainFormTests
	{
		[Fact]
		public void StartBuildsMenuToolbarAndIcons()
		{
			using (MainForm form = new MainForm())
			{
				Assert.Equal(MainForm.AppName, form.Text);
				Assert.NotNull(form.Icon);
				Assert.Equal(3, form.Menu.MenuItems.Count);
				Assert.Equal(7, ((ToolBar)form.Controls[1]).Buttons.Count);
			}
		}
	}
}
