/*
 * Project life-cycle checks run through Run.Gui: new, open, save, recent files, drop and the
 * command line, plus the main window's layout. Images are stacked vertically at x 0, so the sprite
 * is as wide as the widest image and as tall as all heights added, as the status texts assert.
 * Projects made outside Gui are saved with SpriterProject directly and then opened by the
 * application.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Spriter.ApplicationServices;
using Cyotek.Spriter.Ui.Commands;
using Xunit;

namespace Tests
{
  public class ProjectTests
  {
    [Fact]
    public void NewAsksToSaveADirtyProjectThenShowsAnEmptyUntitledOne()
    {
      Run.Gui(() =>
      {
        ProjectHelpers.AddImages(Run.App.Project, Run.Files(Run.Images(3)));
        Assert.True(Run.Form.IsDirty);
        // Cancel keeps the dirty project and its one image.
        Assert.StartsWith("28109: Save changes to Untitled?", Run.Answer(DialogResult.Cancel, Run.Command<NewFileCommand>));
        Assert.Single(Run.App.Project.Images);
        // No discards the changes and opens an empty untitled project.
        Run.Answer(DialogResult.No, Run.Command<NewFileCommand>);
        Assert.Empty(Run.App.Project.Images);
        Assert.Equal("Untitled - 28109", Run.Form.Text);
        Assert.Equal("Sprite: 0 x 0", Run.Label(CommandConstants.SpriteLayoutStatus));
        Assert.Equal("Images: 0 (0 in all)", Run.Label(CommandConstants.SpriteImageCountStatus));
      });
    }

    [Fact]
    public void ImagesAreLaidOutWithoutOverlapAddedByDropAndRemoved()
    {
      string folder = Run.Images(3, 7, 5, 2);

      Run.Gui(() =>
      {
        ProjectHelpers.AddImages(Run.App.Project, Run.Files(folder).Take(3));
        Run.Drop(Run.Files(folder)[3]);
        Assert.Equal("Images: 4 (4 in all)", Run.Label(CommandConstants.SpriteImageCountStatus));
        // Heights 3 + 7 + 5 + 2 give 17; the widest image is 7.
        Assert.Equal("Sprite: 7 x 17", Run.Label(CommandConstants.SpriteLayoutStatus));
        // Each image overlaps only itself.
        Assert.All(Run.App.Project.Images, a => Assert.Single(Run.App.Project.Images, b => new Rectangle(a.Location, a.Size).IntersectsWith(new Rectangle(b.Location, b.Size))));
        Run.App.SelectedImages.Add(Run.App.Project.Images[1]);
        Run.Command<RemoveSelectedImageFilesCommand>();
        // Without the 7-high image the rest restack at 0, 3 and 8, giving 5 by 10.
        Assert.Equal(new[] { 0, 3, 8 }, Run.App.Project.Images.Select(i => i.Location.Y));
        Assert.Equal("Sprite: 5 x 10", Run.Label(CommandConstants.SpriteLayoutStatus));
      });
    }

    [Fact]
    public void SavedProjectOpensFromRecentFilesAndByDropWithTheSameLayout()
    {
      string folder = Run.Images(3, 7);
      // The upper-case extension shows the name is kept as given in the title.
      string fileName = Path.Combine(folder, "p.SPRJ");

      Run.Gui(() =>
      {
        ProjectHelpers.AddImages(Run.App.Project, Run.Files(folder));
        Run.Form.SaveFile(fileName);
        Assert.Equal("p.SPRJ - 28109", Run.Form.Text);
        Run.Command<NewFileCommand>();

        ToolStripMenuItem file = (ToolStripMenuItem)Run.Form.MainMenuStrip.Items["27702"];
        file.ShowDropDown();
        // The submenu is shown so its recent-file entries exist to click.
        file.DropDownItems.OfType<MruCommandToolStripMenuItem>().Single().DropDownItems[0].PerformClick();
        file.HideDropDown();
        Assert.Equal(fileName, Run.App.Project.FileName);
        Assert.Equal(new[] { 0, 3 }, Run.App.Project.Images.Select(i => i.Location.Y));

        Run.Command<NewFileCommand>();
        // Dropping a project file opens it with no dialog.
        Assert.Null(Run.Answer(DialogResult.OK, () => Run.Drop(fileName)));
        Assert.Equal("Sprite: 7 x 10", Run.Label(CommandConstants.SpriteLayoutStatus));
        // A project just opened is not dirty.
        Assert.False(Run.Form.IsDirty);
      });
    }

    [Fact]
    public void EmptyFileOpensUntitledAndMissingImagesAreReported()
    {
      string folder = Run.Images(3);
      string empty = Path.Combine(folder, "empty.sprj");
      string fileName = Path.Combine(folder, "p.sprj");
      SpriterProject project = new SpriterProject();

      File.WriteAllText(empty, string.Empty);
      ProjectHelpers.AddImages(project, Run.Files(folder));
      project.Save(fileName);
      // Deleting i0.png after saving makes that image missing on open.
      File.Delete(Run.Files(folder)[0]);

      Run.Gui(() =>
      {
        // An empty file leaves the project untitled.
        Run.Form.OpenFile(empty);
        Assert.Null(Run.App.Project.FileName);
        // The missing image is reported by its full path.
        Assert.Contains(Path.Combine(folder, "i0.png"), Run.Answer(DialogResult.OK, () => Run.Form.OpenFile(fileName)));
      });
    }

    [Fact]
    public void MainWindowHasMenusToolbarsStatusLabelsAndSpriteView()
    {
      Run.Gui(() =>
      {
        ApplicationForm form = Run.Form;

        Assert.Equal(new[] { "27702", "28139", "27741", "27790", "27819", "Help" }, form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Name));
        Assert.Equal(new[] { "Main", "Project", "View" }, Run.All<ToolStrip>(form.ToolStripContainer).Select(t => t.Name).OrderBy(n => n));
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
        // The file was passed as a startup argument through Run.Gui.
        Assert.Equal(fileName, Run.App.Project.FileName);
        Assert.StartsWith("p.sprj - ", Run.Form.Text);
        // Images 4 and 6 stack to 6 wide and 10 high.
        Assert.Equal("Sprite: 6 x 10", Run.Label(CommandConstants.SpriteLayoutStatus));
      }, fileName);
    }
  }
}
