using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Spriter.ApplicationServices;
using Xunit;

namespace Tests
{
  public class StartupTests
  {
    [Fact]
    public void MainWindowHasMenusToolbarsStatusLabelsAndSpriteView()
    {
      Run.Gui(() =>
      {
        ApplicationForm form = Run.Form;

        Assert.Equal(new[] { "27702", "28139", "27741", "27790", "27819", "Help" }, form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Name));
        Assert.Equal(new[] { "Main", "Project", "View" }, Run.All<ToolStrip>(form.ToolStripContainer).Select(t => t.Name).OrderBy(n => n == "View").ThenBy(n => n == "Project"));
        Assert.Equal(4, form.StatusStrip.Items.Count);
        Assert.All(new[] { CommandConstants.FileSelectedImageStatus, CommandConstants.SpriteImageCountStatus, CommandConstants.SpriteLayoutStatus }, name => Assert.NotNull(form.StatusStrip.Items[name]));
        Assert.All(new[] { "27976", "28126", "27660", "27745", "27827" }, name => Assert.NotNull(form.ContextMenus[name]));
        Assert.IsType<Cyotek.Spriter.Ui.Views.SpriteView>(ServiceManager.Current.ViewerManager.ActiveView);
        Assert.Null(Run.App.Project.FileName);
      });
    }

    [Fact]
    public void ProjectNamedOnCommandLineOpens()
    {
      string folder = Run.Images(4, 6);
      string fileName = Path.Combine(folder, "p.sprj");
      SpriterProject project = new SpriterProject();

      ProjectHelpers.AddImages(project, Run.Files(folder));
      project.Save(fileName);

      Run.Gui(() =>
      {
        Assert.Equal(fileName, Run.App.Project.FileName);
        Assert.StartsWith("p.sprj - ", Run.Form.Text);
        Assert.Equal("Sprite: 6 x 10", Run.Label(CommandConstants.SpriteLayoutStatus));
      }, fileName);
    }
  }
}
