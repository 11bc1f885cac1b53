/*
 * End-to-end checks of the export, effects, watched folders, options, external tools and view
 * commands, each driven through Run.Gui on the live application. Commands run by type through the
 * command manager, dialogs are filled and closed with Run.Answer, and results are read from status
 * labels, controls, project objects or files written to disk. Layout checks rely on the vertical
 * stacking seen in the status text, where sizes 3 and 5 give a 5 by 8 sprite.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Drawing.Design;
using Cyotek.Spriter.ApplicationServices;
using Cyotek.Spriter.Ui.Commands;
using Cyotek.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
  /// <summary>
  /// Copied into the plugin folder by the effects test, this type is discovered as the effect named
  /// Throws.
  /// </summary>
  public class ThrowingEffect : IEffectDefinition
  {
    public string Name => "Throws";

    public Image SmallImage => null;

    public void Apply(Bitmap bitmap, Effect effect) => throw new InvalidOperationException("effect failed");
  }

  public class JobTests
  {
    [Fact]
    public void ExportWritesSheetCssAndHtmlFromTheEditedTemplatesBesideTheProject()
    {
      string folder = Run.Images(3, 5);
      string fileName = Path.Combine(folder, "p.sprj");

      Run.Gui(() =>
      {
        ProjectHelpers.AddImages(Run.App.Project, Run.Files(folder));
        Run.App.Project.CustomFields["p"] = "s-";
        // The editor's first text box gets a template using the custom field p, so ${p}${name}
        // becomes s-i0 and s-i1.
        Run.Answer(DialogResult.OK, Run.Command<CssTemplateEditorCommand>, d => Run.All<TextBox>(d)[0].Text = ".${p}${name}{top:${y}px;height:${height}px}");
        Run.Form.SaveFile(fileName);
        Run.Command<ExportSpriteCommand>();
        // Exporting the sprite sheet alone writes no CSS; only the full export does.
        Assert.False(File.Exists(Path.Combine(folder, "sprite.css")));
        Run.Command<ExportCommand>();
      });

      // The tops follow the stacking: i0 at 0 with height 3, and i1 starts at 3.
      Assert.Equal(".s-i0{top:0px;height:3px}\n.s-i1{top:3px;height:5px}\n", File.ReadAllText(Path.Combine(folder, "sprite.css")));
      Assert.Contains("href=\"sprite.css\"", File.ReadAllText(Path.Combine(folder, "sprite.html")));

      using (Bitmap sheet = new Bitmap(Path.Combine(folder, "sprite.png")))
      {
        // The 5 by 8 sheet: (4,0) lies right of the 3-wide first image so it is transparent, (0,3)
        // is the top of i1 with red 10, and (2,2) and (4,7) lie inside i0 and i1.
        Assert.Equal(new byte[] { 0, 10, 255, 255 }, new[] { sheet.GetPixel(4, 0).A, sheet.GetPixel(0, 3).R, sheet.GetPixel(2, 2).A, sheet.GetPixel(4, 7).A });
      }

      SpriterProject project = new SpriterProject();
      project.Load(fileName);
      // The saved project keeps the template unexpanded.
      Assert.StartsWith(".${p}", project.ExportOptions.CssTemplate);
    }

    [Fact]
    public void EffectsFromProgramAndPluginFolderChangeImagesAndAThrowingOneIsReported()
    {
      string plugins = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "28131");

      Directory.CreateDirectory(plugins);
      // Overwrites any earlier copy so the plugin matches the current test build.
      File.Copy(typeof(ThrowingEffect).Assembly.Location, Path.Combine(plugins, "Plugin.dll"), true);
      Run.Gui(() =>
      {
        ToolStripSplitButton split = Run.All<ToolStrip>(Run.Form).SelectMany(t => t.Items.OfType<ToolStripSplitButton>()).Single();
        SpriteImage image;

        // The split button lists the built-in effect first, then the plugin's.
        Assert.Equal(new[] { "Opacity", "Throws" }, split.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
        // The add-in manager lists the plugin by its assembly name.
        Assert.Contains("Tests", Run.Answer(DialogResult.OK, Run.Command<AddinManagerCommand>, d => Run.All<ListBox>(d)[0].SelectedIndex = 0));
        ProjectHelpers.AddImages(Run.App.Project, Run.Files(Run.Images(2)));
        image = Run.App.Project.Images[0];
        split.PerformButtonClick();
        // Clicking the button part applies the default Opacity effect, taking alpha from 255 to
        // 127.
        Assert.Equal(127, image.Image.GetPixel(0, 0).A);
        // The plugin's exception is shown in a dialog rather than ending the test.
        Assert.Contains("effect failed", Run.Answer(DialogResult.OK, split.DropDownItems[1].PerformClick));
        // The failed effect leaves the image at its 2 by 2 size.
        Assert.Equal(new Size(2, 2), image.Size);

        Run.Command<ViewEffectsCommand>();
        // Index 1 is the throwing effect, removed before the remaining Opacity is duplicated.
        Run.All<ListBox>(Run.Form)[0].SelectedIndex = 1;
        Run.Command<EditDeleteCommand>();
        Run.All<ListBox>(Run.Form)[0].SelectedIndex = 0;
        Run.Command<DuplicateEffectCommand>();
        // Two Opacity effects halve alpha twice: 255, 127, then 63.
        Assert.Equal(63, image.Image.GetPixel(0, 0).A);
        Assert.Equal(new[] { "Opacity", "Opacity" }, Run.App.Project.Effects.Select(e => e.ToString()));
      });
    }

    [Fact]
    public void WatchedFolderImagesAreLaidOutAndFollowTheDisk()
    {
      string folder = Run.Images(3, 5);
      string added = Path.Combine(folder, "z.png");

      Run.Gui(() =>
      {
        Run.App.Project.WatchedFolders.Add(folder);
        // Both files are counted in all, but none are shown as added images.
        Assert.Equal("Images: 0 (2 in all)", Run.Label(CommandConstants.SpriteImageCountStatus));
        File.Move(Run.Files(Run.Images(4))[0], added);
        // A 4 by 4 file moved in joins the layout: 3 + 5 + 4 = 12 high, 5 wide.
        Run.WaitFor(() => Run.Label(CommandConstants.SpriteLayoutStatus) == "Sprite: 5 x 12");
        File.Delete(added);
        // Deleting it drops the height back to 3 + 5 = 8.
        Run.WaitFor(() => Run.Label(CommandConstants.SpriteLayoutStatus) == "Sprite: 5 x 8");
        Run.Command<ViewFoldersListCommand>();
        Run.All<ListBox>(Run.Form)[0].SelectedIndex = 0;
        Run.Command<EditDeleteCommand>();
        // Removing the watched folder removes its images from the count.
        Assert.Equal("Images: 0 (0 in all)", Run.Label(CommandConstants.SpriteImageCountStatus));
      });
    }

    [Fact]
    public void OptionsAreSavedReloadedAndReadBackAfterRestart()
    {
      string temp = Run.Images();

      // Removing the stored value lets the default Large grid scale show.
      Registry.CurrentUser.CreateSubKey(@"Software\Cyotek\Settings").DeleteValue("GridSize", false);
      Run.Gui(() => Run.Answer(DialogResult.OK, Run.Command<ToolsOptionsCommand>, d =>
      {
        Assert.Equal(ImageBoxGridScale.Large, Run.All<ImageBox>(d)[0].GridScale);
        NumericUpDown width = Run.All<NumericUpDown>(d)[0];
        ComboBox scheme = Run.All<GridSchemeUiSettingEditor>(d)[0].Controls.OfType<ImageComboBox>().First();

        Assert.Equal(5, Run.All<TabControl>(d)[0].TabPages.Count);
        // 11 is outside the allowed range of the width box.
        Assert.Throws<ArgumentOutOfRangeException>(() => width.Value = 11);
        width.Value = 7;
        scheme.SelectedIndex = 1;
        Assert.Equal(Color.DimGray, Run.All<ImageBox>(d)[0].GridColor);
        // The last text box holds the temporary path; the second Gui run checks each value was
        // stored and read back on startup.
        Run.All<TextBox>(d).Last().Text = temp;
      }));
      Run.Gui(() =>
      {
        Assert.Equal(temp, Run.App.Project.TempPath);
        Assert.Equal(7, ((SpriterAppSettings)ServiceManager.Current.Settings).SelectionWidth);
        Assert.Equal(Color.DimGray, Run.All<ImageBox>(Run.Form)[0].GridColor);
        Run.Answer(DialogResult.OK, Run.Command<ToolsOptionsCommand>, d => Run.All<TextBox>(d).Last().Text = string.Empty);
        // An empty temporary path is stored as empty.
        Assert.Equal(string.Empty, Run.App.TemporaryFiles.TempPath);
      });
    }

    [Fact]
    public void ExternalToolsListExpandEveryVariableAndReportAToolThatCannotStart()
    {
      // Removing the stored list brings back the default four tools.
      Registry.CurrentUser.CreateSubKey(@"Software\Cyotek\Settings").DeleteValue("ExternalTools", false);
      Run.Gui(() =>
      {
        ToolStripMenuItem menu = (ToolStripMenuItem)Run.Form.MainMenuStrip.Items["27819"];
        ExternalToolsCollection tools = ServiceManager.Current.GetService<ExternalToolsCollection>();
        Func<int> count = () =>
        {
          // Opening and closing the menu fills the tool submenu before its items are counted.
          menu.ShowDropDown();
          menu.HideDropDown();
          return menu.DropDownItems.OfType<ExternalToolCommandToolStripMenuItem>().Single().DropDownItems.Count;
        };

        Assert.Equal(4, count());
        // Adding a tool and picking a variable puts the variable's text into the dialog.
        Assert.Contains("$(ProjectImagePath)", Run.Answer(DialogResult.OK, Run.Command<ExternalToolsConfigurationCommand>, d =>
        {
          Run.All<Button>(d).Single(b => b.Text == "Add").PerformClick();
          Run.All<ListBox>(d)[0].SelectedItem = "$(ProjectImagePath)";
        }));
        Assert.Equal(5, count());
        // Every argument and initial-directory variable expands, so no $( marker remains.
        Assert.DoesNotContain("$(", tools.ProcessCommandLineFunction(string.Join(" ", tools.ArgumentVariables.Values.Concat(tools.InitialDirectoryVariables.Values))));
        // A non-null answer means running the first tool opened an error dialog.
        Assert.NotNull(Run.Answer(DialogResult.OK, () => tools.Run(tools[0])));
      });
    }

    [Fact]
    public void ProfilesThemeAboutAndExitOfADirtyProject()
    {
      Directory.CreateDirectory(Path.Combine(ApplicationEnvironment.CommonSettingsFolder, "27984"));
      // An empty profile file in its own folder is enough for it to be listed.
      File.WriteAllText(Path.Combine(ApplicationEnvironment.CommonSettingsFolder, "27984", "web.xml"), string.Empty);
      Run.Gui(() =>
      {
        Assert.Contains("web.xml", Run.Answer(DialogResult.OK, Run.Command<ViewOptimizationProfilesCommand>, d => Run.All<ListBox>(d)[0].SelectedIndex = 0));
        Assert.Equal("Default", Run.Form.MainMenuStrip.Items.Find("27790", false).Cast<ToolStripMenuItem>().Single().DropDownItems.OfType<ThemeCommandToolStripMenuItem>().Single().DropDownItems[0].Text);
        Assert.Equal("&About...: 28109 1.0.0.0OK", Run.Answer(DialogResult.OK, Run.Command<AboutCommand>));
        Run.Form.IsDirty = true;
        // Cancel at the save prompt stops the exit, so the form stays visible.
        Assert.Contains("Save changes", Run.Answer(DialogResult.Cancel, Run.Command<ExitCommand>));
        Assert.True(Run.Form.Visible);
      });
    }

    [Fact]
    public void ViewMenuShowsEachViewInItsHostAndTogglesCheck()
    {
      Run.Gui(() =>
      {
        Type[] types = { typeof(ViewCssCommand), typeof(ViewPreviewCommand), typeof(ViewSpriteCommand), typeof(ViewProjectPropertiesCommand), typeof(ViewFileListCommand), typeof(ViewFoldersListCommand), typeof(ViewCustomFieldsCommand), typeof(ViewCssOptionsCommand), typeof(ViewEffectsCommand), typeof(ViewCommentsCommand) };

        for (int i = 0; i < types.Length; i++)
        {
          ServiceManager.Current.CommandManager[types[i]].Execute();
          // The first three views open in the document host, the rest in tool hosts; the view's
          // grandparent is that host.
          Assert.Equal(i < 3 ? ViewerType.Document : ViewerType.Tool, ((TabbedViewHost)ServiceManager.Current.ViewerManager.ActiveView.Parent.Parent).ViewType);
        }

        Run.Command<ShowImageNamesCommand>();
        Assert.True(((ToolStripMenuItem)((ToolStripMenuItem)Run.Form.MainMenuStrip.Items["27790"]).DropDownItems[2]).Checked);
        // The toolbar button mirrors the menu item's checked state.
        Assert.True(Run.All<ToolStrip>(Run.Form).SelectMany(t => t.Items.OfType<ToolStripButton>()).Single(b => b.Text == "Show Image N&ames").Checked);
        Run.Command<StatusBarToggleCommand>();
        Assert.False(Run.Form.StatusStrip.Visible);
      });
    }

    [Fact]
    public void SelectionInSpriteAndFilesViewsShowsInStatusBarAndEditCommandsActOnIt()
    {
      string folder = Run.Images(3, 5);

      Run.Gui(() =>
      {
        ProjectHelpers.AddImages(Run.App.Project, Run.Files(folder));
        // A left press at (1,4) lands inside i1, which spans rows 3 to 7.
        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Run.All<ImageBox>(Run.Form)[0], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 4, 0) });
        Assert.Equal("i1.png: 0, 3 (5 x 5)", Run.Label(CommandConstants.FileSelectedImageStatus));
        Assert.Contains("i1", Run.Answer(DialogResult.OK, Run.Command<ViewImagePropertiesCommand>));
        Run.Command<EditCopyCommand>();
        // Copy puts the selected image's file path on the clipboard.
        Assert.Equal(Run.Files(folder)[1], Clipboard.GetText());

        Run.Command<ViewFileListCommand>();
        Run.All<ListView>(Run.Form)[0].Items[0].Selected = true;
        Assert.Equal("i0.png: 0, 0 (3 x 3)", Run.Label(CommandConstants.FileSelectedImageStatus));
        Run.Command<EditClearSelectionCommand>();
        Assert.Equal(string.Empty, Run.Label(CommandConstants.FileSelectedImageStatus));
        Run.Command<EditSelectAllCommand>();
        Assert.Equal(2, Run.App.SelectedImages.Count);
        Run.Command<EditDeleteCommand>();
        Assert.Empty(Run.App.Project.Images);
      });
    }

    [Fact]
    public void TextViewsShowTheExportAndEditTheProject()
    {
      Run.Gui(() =>
      {
        ProjectHelpers.AddImages(Run.App.Project, Run.Files(Run.Images(3)));
        Run.Command<ViewCssCommand>();
        Assert.Equal(new SpriterProjectBuilder(Run.App.Project).GetCss(), Run.All<TextBox>(Run.Form)[0].Text);
        Run.Form.IsDirty = false;
        Run.Command<ViewCustomFieldsCommand>();
        // Each line becomes a key=value custom field, and the edit marks the project dirty.
        Run.All<TextBox>(ServiceManager.Current.ViewerManager.ActiveView)[0].Text = "a=b\nc=d";
        Assert.Equal(new Dictionary<string, string> { ["a"] = "b", ["c"] = "d" }, Run.App.Project.CustomFields);
        Assert.True(Run.Form.IsDirty);
        Run.Command<ViewCommentsCommand>();
        Run.All<TextBox>(ServiceManager.Current.ViewerManager.ActiveView)[0].Text = "note";
        Assert.Equal("note", Run.App.Project.Comments);
      });
    }
  }
}
