/*
 * Runs the command-line client through Run.Cli and checks the pair of exit code and printed text
 * it returns: usage for no arguments or --help, errors for bad input, and exports of a saved
 * project or of loose images and folders.
 */
using System.Drawing;
using System.IO;
using Cyotek.Spriter.ApplicationServices;
using Xunit;

namespace Tests
{
  public class CommandLineTests
  {
    [Fact]
    public void WithoutArgumentsOrWithHelpPrintsUsage()
    {
      Assert.Equal((0, "Usage: Cyotek.Spriter.CommandLineClient [project.sprj] [image files or folders...] [sheet.png] [--help]\n"), Run.Cli());
      Assert.StartsWith("Usage:", Run.Cli("--help").Item2);
    }

    [Fact]
    public void UnknownSwitchAndMissingFileAreErrors()
    {
      // Both errors come from one run with exit code 1, so an unknown switch does not stop the
      // missing-file check.
      Assert.Equal((1, "Unknown switch: --bogus\nFile not found: missing.png\n"), Run.Cli("--bogus", "missing.png", "out.png"));
    }

    [Fact]
    public void ProjectFileIsExportedByItsOptionsOrToTheImageNamed()
    {
      string folder = Run.Images(3, 5);
      string fileName = Path.Combine(folder, "p.SPRJ");
      SpriterProject project = new SpriterProject();

      ProjectHelpers.AddImages(project, Run.Files(folder));
      // With no HTML file name, the expected output lists only the PNG and CSS exports.
      project.ExportOptions.HtmlFileName = string.Empty;
      project.Save(fileName);

      Assert.Equal((0, $"Exported: {folder}/sprite.png\nExported: {folder}/sprite.css\n"), Run.Cli(fileName));
      // A trailing image name replaces the sheet's name, but the CSS keeps the project's name.
      Assert.Equal((0, $"Exported: {folder}/other.png\nExported: {folder}/sprite.css\n"), Run.Cli(fileName, Path.Combine(folder, "other.png")));
    }

    [Fact]
    public void ImagesAndFoldersAreExportedToTheImageNamedWithItsCss()
    {
      string folder = Run.Images(3, 5);
      string other = Run.Images(2);
      string sheet = Path.Combine(folder, "out.png");

      Assert.Equal(0, Run.Cli(folder, Run.Files(other)[0], sheet).Item1);

      using (Bitmap bitmap = new Bitmap(sheet))
      {
        Assert.Equal(new Size(5, 10), bitmap.Size);
        Assert.Equal(Color.FromArgb(255, 10, 0, 0), bitmap.GetPixel(0, 3));
      }

      // The CSS is written beside the sheet under the same name with a .css extension, and its
      // rules refer to the sheet by file name.
      Assert.Contains(".i0 { background: url(out.png) -0px -8px; width: 2px; height: 2px; }", File.ReadAllText(Path.ChangeExtension(sheet, ".css")));
    }
  }
}
