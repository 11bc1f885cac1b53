/*
 * Menu commands of the editor. Each command reaches the running application through
 * SpriterCommand.App and mostly changes the project's collections, so the project's own handlers
 * re-run the layout and notify views. Edits made in place, through a property grid or the template
 * editor, change no collection, so those commands call ApplyEffects or OnPropertyChanged
 * themselves. View commands activate a view by its Constants key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Spriter.ApplicationServices;

namespace Cyotek.Spriter.Ui.Commands
{
  public abstract class SpriterCommand : Command
  {
    protected SpriterCommand(string text) : base(text) { }

    /// <summary>
    /// The application from ServiceManager is cast here, so it must implement ISpriterApplication.
    /// </summary>
    protected static ISpriterApplication App => (ISpriterApplication)ServiceManager.Current.Application;

    /// <summary>
    /// Shows the object's properties; returns true when the user accepts.
    /// </summary>
    protected bool ShowProperties(object value) => value != null && ContentDialog.Show(this.Text, new PropertyGrid { SelectedObject = value, ToolbarVisible = false }) == DialogResult.OK;

    protected static string SelectFolder()
    {
      using (FolderBrowserDialog dialog = new FolderBrowserDialog())
      {
        // Returns null on cancel, which makes the callers do nothing.
        return dialog.ShowDialog(Form) == DialogResult.OK ? dialog.SelectedPath : null;
      }
    }
  }

  #region Images

  public class AddImageFileCommand : SpriterCommand
  {
    public AddImageFileCommand() : base("Add &Image Files...") { }

    public override void Execute()
    {
      using (OpenFileDialog dialog = new OpenFileDialog { Multiselect = true, Filter = "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp|All Files|*.*" })
      {
        if (dialog.ShowDialog(Form) == DialogResult.OK)
        {
          // Adding to Images triggers the project's layout, which loads the new files.
          ProjectHelpers.AddImages(App.Project, dialog.FileNames);
        }
      }
    }
  }

  public class AddImageFolderCommand : SpriterCommand
  {
    public AddImageFolderCommand() : base("Add Image &Folder...") { }

    public override void Execute()
    {
      string folder = SelectFolder();

      if (folder != null)
      {
        // Adds the folder's current images once; unlike a watched folder, later changes to the
        // folder are not picked up.
        ProjectHelpers.AddImages(App.Project, ProjectHelpers.GetImageFiles(folder));
      }
    }
  }

  public class AddWatchedFolderCommand : SpriterCommand
  {
    public AddWatchedFolderCommand() : base("Add &Watched Folder...") { }

    public override void Execute()
    {
      string folder = SelectFolder();

      if (folder != null)
      {
        // The project's handler starts a watcher and reads the folder's images.
        App.Project.WatchedFolders.Add(folder);
      }
    }
  }

  public class RemoveSelectedImageFilesCommand : SpriterCommand
  {
    public RemoveSelectedImageFilesCommand() : base("&Remove Selected Images") { }

    public override void Execute()
    {
      // The loop runs over a snapshot, so removals that may change the selection do not disturb
      // it.
      foreach (SpriteImage image in App.SelectedImages.ToArray())
      {
        App.Project.Images.Remove(image);
      }
    }
  }

  public class ViewImagePropertiesCommand : SpriterCommand
  {
    public ViewImagePropertiesCommand() : base("Image &Properties...") { }

    /// <summary>
    /// Shows the last selected image, or nothing when no image is selected, because ShowProperties
    /// returns false for null.
    /// </summary>
    public override void Execute() => this.ShowProperties(App.SelectedImages.LastOrDefault());
  }

  #endregion

  #region Effects

  public class AddEffectCommand : SpriterCommand, IListCommand
  {
    public AddEffectCommand() : base("Add &Effect") { }

    /// <summary>
    /// The list items are definition names; Execute(item) maps a name back to the first definition
    /// that has it.
    /// </summary>
    public IEnumerable<object> Items => EffectsManager.All.Select(definition => definition.Name);

    /// <summary>
    /// Without a chosen item, the first definition is added; if none is registered, First throws.
    /// </summary>
    public override void Execute() => this.Execute(this.Items.First());

    /// <summary>
    /// The type's full name is stored because Effect.Definition looks definitions up by it.
    /// </summary>
    public void Execute(object item) => App.Project.Effects.Add(new Effect { DefinitionType = EffectsManager.All.First(definition => definition.Name == (string)item).GetType().FullName });
  }

  public class DuplicateEffectCommand : SpriterCommand
  {
    public DuplicateEffectCommand() : base("D&uplicate Effect") { }

    public override void Execute()
    {
      foreach (Effect effect in App.SelectedEffects.ToArray())
      {
        // Copies the type and amount into a new Effect; the change to Effects clears the loaded
        // bitmaps and lays out again.
        App.Project.Effects.Add(new Effect { DefinitionType = effect.DefinitionType, Amount = effect.Amount });
      }
    }
  }

  public class ViewEffectPropertiesCommand : SpriterCommand
  {
    public ViewEffectPropertiesCommand() : base("Effect P&roperties...") { }

    public override void Execute()
    {
      // The grid edits the effect in place and changes no collection, so effects are re-applied
      // and Effects is notified, but only after OK.
      if (this.ShowProperties(App.SelectedEffects.LastOrDefault()))
      {
        App.ProjectBuilder.ApplyEffects();
        App.Project.OnPropertyChanged(nameof(SpriterProject.Effects));
      }
    }
  }

  #endregion

  #region Export

  public class ExportCommand : SpriterCommand
  {
    public ExportCommand() : base("E&xport") { }

    public override void Execute() => App.ProjectBuilder.Export();
  }

  public class ExportSpriteCommand : SpriterCommand
  {
    public ExportSpriteCommand() : base("Export &Sprite") { }

    public override void Execute() => App.ProjectBuilder.ExportSprite();
  }

  public abstract class TemplateEditorCommand : SpriterCommand
  {
    private readonly Func<ExportOptions, string> _getTemplate;

    private readonly Action<ExportOptions, string> _setTemplate;

    protected TemplateEditorCommand(string text, Func<ExportOptions, string> getTemplate, Action<ExportOptions, string> setTemplate)
      : base(text)
    {
      _getTemplate = getTemplate;
      _setTemplate = setTemplate;
    }

    public override void Execute()
    {
      // The template is read through the delegate and written back only on OK.
      TextBox textBox = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Text = _getTemplate(App.Project.ExportOptions) };

      if (ContentDialog.Show(this.Text, textBox) == DialogResult.OK)
      {
        _setTemplate(App.Project.ExportOptions, textBox.Text);
        // Templates do not affect the layout, so only PropertyChanged is raised.
        App.Project.OnPropertyChanged(nameof(SpriterProject.ExportOptions));
      }
    }
  }

  public class CssTemplateEditorCommand : TemplateEditorCommand
  {
    public CssTemplateEditorCommand() : base("&CSS Template...", o => o.CssTemplate, (o, value) => o.CssTemplate = value) { }
  }

  public class HtmlTemplateEditorCommand : TemplateEditorCommand
  {
    public HtmlTemplateEditorCommand() : base("&HTML Template...", o => o.HtmlTemplate, (o, value) => o.HtmlTemplate = value) { }
  }

  #endregion

  #region View

  public class ShowPixelGridCommand : ToggleCommand
  {
    public ShowPixelGridCommand() : base("Show Pixel &Grid", true) { }
  }

  public class ShowImageNumbersCommand : ToggleCommand
  {
    public ShowImageNumbersCommand() : base("Show Image &Numbers") { }
  }

  public class ShowImageNamesCommand : ToggleCommand
  {
    public ShowImageNamesCommand() : base("Show Image N&ames") { }
  }

  public abstract class ViewCommand : SpriterCommand
  {
    private readonly string _viewName;

    protected ViewCommand(string text, string viewName)
      : base(text)
    {
      _viewName = viewName;
    }

    public override void Execute() => Form.ActivateView(ServiceManager.Current.ViewerManager[_viewName]);
  }

  public class ViewSpriteCommand : ViewCommand
  {
    public ViewSpriteCommand() : base("&Sprite", Constants.SpriteView) { }
  }

  public class ViewCssCommand : ViewCommand
  {
    public ViewCssCommand() : base("&CSS", Constants.CssView) { }
  }

  public class ViewPreviewCommand : ViewCommand
  {
    public ViewPreviewCommand() : base("&Preview", Constants.PreviewView) { }
  }

  public class ViewProjectPropertiesCommand : ViewCommand
  {
    public ViewProjectPropertiesCommand() : base("Project P&roperties", Constants.ProjectPropertiesView) { }
  }

  public class ViewFileListCommand : ViewCommand
  {
    public ViewFileListCommand() : base("&Files", Constants.FilesView) { }
  }

  public class ViewFoldersListCommand : ViewCommand
  {
    public ViewFoldersListCommand() : base("F&olders", Constants.FoldersView) { }
  }

  public class ViewCustomFieldsCommand : ViewCommand
  {
    public ViewCustomFieldsCommand() : base("Custom Fiel&ds", Constants.CustomFieldsView) { }
  }

  public class ViewCssOptionsCommand : ViewCommand
  {
    public ViewCssOptionsCommand() : base("CSS &Options", Constants.CssOptionsView) { }
  }

  public class ViewEffectsCommand : ViewCommand
  {
    public ViewEffectsCommand() : base("&Effects", Constants.EffectsView) { }
  }

  public class ViewCommentsCommand : ViewCommand
  {
    public ViewCommentsCommand() : base("Co&mments", Constants.CommentsView) { }
  }

  #endregion

  #region Tools

  public class ViewOptimizationProfilesCommand : SpriterCommand
  {
    public ViewOptimizationProfilesCommand() : base("Optimization &Profiles...") { }

    public override void Execute()
    {
      ListBox list = new ListBox();

      // Lists the files in whichever of the two preset folders exist; the dialog is for viewing
      // only, and its result is ignored.
      list.Items.AddRange(new[] { PresetManager.PresetPath, PresetManager.ApplicationPresetPath }.Where(Directory.Exists).SelectMany(Directory.GetFiles).ToArray());
      ContentDialog.Show(this.Text, list);
    }
  }

  #endregion
}
