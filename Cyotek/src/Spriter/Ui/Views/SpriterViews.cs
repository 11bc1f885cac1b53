/*
 * Supplies the editor's views of a sprite project: a rendered sprite sheet, a file list, folder
 * and effect lists, CSS and HTML text, comment and custom-field editors, and property grids. Each
 * view takes the main form from the service manager and reads its document as the SpriterProject.
 * It rebinds when the form raises DocumentChanged and redraws through its UpdateView override on
 * every LayoutUpdated of the project. The sprite view and the file list share App.SelectedImages:
 * both write clicks into it, and each repaints or reselects on its CollectionChanged. The
 * comments, custom-field and property views write edits back into the project and report them
 * through OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Drawing.Design;
using Cyotek.Spriter.ApplicationServices;
using Cyotek.Spriter.Ui.Commands;
using Cyotek.Windows.Forms;

namespace Cyotek.Spriter.Ui.Views
{
  /// <summary>
  /// Shows the application's document after each layout; edit commands act on the selected images.
  /// </summary>
  public abstract class SpriterView : ViewBase
  {
    #region Constructors

    /// <summary>
    /// Sets the caption and host type, takes the context menu registered under the key
    /// StringLookup.eb returns for contextMenu, and subscribes to DocumentChanged before the first
    /// Bind so that a later document rebinds the view. Bind calls the subclass UpdateView before
    /// the subclass constructor body has run, so overrides may rely only on field and property
    /// initializers, which C# runs before this constructor. The form must already hold a
    /// SpriterProject here; with a null document, subscribing to LayoutUpdated throws.
    /// </summary>
    protected SpriterView(string text, ViewerType viewType, int contextMenu)
    {
      this.Text = text;
      this.ViewType = viewType;
      this.ContextMenuStrip = Form.ContextMenus[StringLookup.eb(contextMenu)];
      Form.DocumentChanged += (sender, e) => this.Bind();
      this.Bind();
    }

    #endregion

    #region Properties

    /// <summary>
    /// App and Form are the same object, the registered application, cast two ways, so the main
    /// form must both derive from ApplicationForm and implement ISpriterApplication.
    /// </summary>
    protected static ISpriterApplication App => (ISpriterApplication)Form;

    protected static ApplicationForm Form => (ApplicationForm)ServiceManager.Current.Application;

    protected SpriterProject Project { get; private set; }

    #endregion

    #region Methods

    public override void ClearSelection() => App.SelectedImages.Clear();

    /// <summary>
    /// Puts the selected images' file names on the clipboard, one per line, in selection order.
    /// </summary>
    public override void Copy() => Clipboard.SetText(string.Join(Environment.NewLine, App.SelectedImages.Select(image => image.FileName)));

    /// <summary>
    /// Delete runs the registered RemoveSelectedImageFilesCommand instead of changing the selection
    /// here, so the removal logic lives in that command.
    /// </summary>
    public override void Delete() => ServiceManager.Current.CommandManager[typeof(RemoveSelectedImageFilesCommand)].Execute();

    /// <summary>
    /// Refresh re-applies the effects through the application's shared builder rather than
    /// redrawing this view directly.
    /// </summary>
    public override void RefreshView() => App.ProjectBuilder.ApplyEffects();

    /// <summary>
    /// Adds only the images that are not already selected, so the selection gains no duplicates.
    /// ToArray finishes the query before AddRange, so SelectedImages is not enumerated while it is
    /// being changed.
    /// </summary>
    public override void SelectAll() => App.SelectedImages.AddRange(this.Project.AllImages.Except(App.SelectedImages).ToArray());

    protected virtual void UpdateView() { }

    /// <summary>
    /// Unhooks the previous project before switching, so a replaced project no longer redraws this
    /// view, then renders once for the new one.
    /// </summary>
    private void Bind()
    {
      if (this.Project != null)
      {
        this.Project.LayoutUpdated -= this.OnLayoutUpdated;
      }

      this.Project = (SpriterProject)Form.Document;
      this.Project.LayoutUpdated += this.OnLayoutUpdated;
      this.UpdateView();
    }

    private void OnLayoutUpdated(object sender, EventArgs e) => this.UpdateView();

    #endregion
  }

  /// <summary>
  /// The sheet with the display options; a click selects an image (Control adds to the selection).
  /// </summary>
  public class SpriteView : SpriterView
  {
    #region Fields

    private readonly ImageBox _imageBox = new ImageBox { Dock = DockStyle.Fill };

    /// <summary>
    /// The image under the mouse pointer, or null when there is none; it is painted with the
    /// highlight pen only when it is not selected.
    /// </summary>
    private SpriteImage _highlighted;

    #endregion

    #region Constructors

    public SpriteView()
      : base("Sprite", ViewerType.Document, 27745)
    {
      this.Controls.Add(_imageBox);
      _imageBox.Paint += this.OnImagePaint;
      // A click without Control replaces the selection, and a click with Control only adds to it;
      // clicking empty sheet without Control clears the selection. The test is for Control alone:
      // with Ctrl+Shift, ModifierKeys is Control|Shift, which is not equal to Control, so the
      // selection is cleared first. Control-clicking a selected image leaves it selected rather
      // than toggling it.
      _imageBox.MouseDown += (sender, e) =>
      {
        SpriteImage image = this.HitTest(e.Location);

        if (Control.ModifierKeys != Keys.Control)
        {
          App.SelectedImages.Clear();
        }

        if (image != null && !App.SelectedImages.Contains(image))
        {
          App.SelectedImages.Add(image);
        }
      };
      // Recomputes the hovered image and repaints on every move, whether or not that image
      // changed.
      _imageBox.MouseMove += (sender, e) =>
      {
        _highlighted = this.HitTest(e.Location);
        _imageBox.Invalidate();
      };
      // Selection changes made in any view, such as the file list, repaint the outlines here.
      App.SelectedImages.CollectionChanged += (sender, e) => _imageBox.Invalidate();

      // Toggling the pixel grid, image numbers or image names rebuilds the view, so the grid scale
      // and the labels follow each command's Checked state.
      foreach (Type type in new[] { typeof(ShowPixelGridCommand), typeof(ShowImageNumbersCommand), typeof(ShowImageNamesCommand) })
      {
        ServiceManager.Current.CommandManager[type].Changed += (sender, e) => this.UpdateView();
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Each call reads the grid settings afresh, renders a new sheet with its own builder over the
    /// current project, and swaps that sheet into the image box.
    /// </summary>
    protected override void UpdateView()
    {
      GridSchemeUiSetting grid = new GridSchemeUiSetting();
      GridScheme scheme = GridSchemeCollection.Default[grid.SchemeName];

      _imageBox.BeginUpdate();
      // The grid appears only while the pixel grid command is checked; otherwise the scale is
      // None.
      _imageBox.GridScale = IsChecked<ShowPixelGridCommand>() ? grid.GridSize : ImageBoxGridScale.None;
      _imageBox.GridColor = scheme.Color1;
      _imageBox.GridColorAlternate = scheme.Color2;
      _imageBox.InterpolationMode = ((SpriterAppSettings)ServiceManager.Current.Settings).InterpolationMode;
      // Each update creates a new image, so the previous sheet is disposed before it is replaced;
      // on the first update there is none, hence the null check.
      _imageBox.Image?.Dispose();
      _imageBox.Image = new SpriterProjectBuilder(this.Project).CreateSheet();
      _imageBox.EndUpdate();
    }

    /// <summary>
    /// Reads Checked from the command registered for T.
    /// </summary>
    private static bool IsChecked<T>() => ServiceManager.Current.CommandManager[typeof(T)].Checked;

    /// <summary>
    /// AutoScrollPosition is negative once the box is scrolled, so offsetting by its negation adds
    /// the scroll distance and turns a control point into a sheet point. For example, when scrolled
    /// 50 pixels right, X is -50, and a click at x 10 is tested against sheet x 60.
    /// </summary>
    private SpriteImage HitTest(Point location)
    {
      location.Offset(-_imageBox.AutoScrollPosition.X, -_imageBox.AutoScrollPosition.Y);

      // Where images overlap, the last one in AllImages order wins; a point over no image gives
      // null.
      return this.Project.AllImages.LastOrDefault(image => new Rectangle(image.Location, image.Size).Contains(location));
    }

    /// <summary>
    /// Outlines the selected and the highlighted images and writes the numbers and names asked for.
    /// </summary>
    private void OnImagePaint(object sender, PaintEventArgs e)
    {
      SpriterAppSettings settings = (SpriterAppSettings)ServiceManager.Current.Settings;
      // Counts images in AllImages order, starting at 1, but advances only while numbers are
      // shown.
      int number = 0;

      using (Pen selection = new Pen(settings.SelectionColor, settings.SelectionWidth))
      using (Pen highlight = new Pen(settings.HighlightColor))
      {
        foreach (SpriteImage image in this.Project.AllImages)
        {
          Rectangle bounds = new Rectangle(image.Location, image.Size);
          // The label combines the number and the name. With both shown, the third image gets "3 "
          // followed by its name; with neither shown, the label is empty and draws nothing.
          string label = (IsChecked<ShowImageNumbersCommand>() ? ++number + " " : string.Empty) + (IsChecked<ShowImageNamesCommand>() ? image.Name : string.Empty);

          // Selection takes priority: a selected image under the mouse keeps the selection outline
          // and gets no highlight.
          if (App.SelectedImages.Contains(image))
          {
            e.Graphics.DrawRectangle(selection, bounds);
          }
          else if (image == _highlighted)
          {
            e.Graphics.DrawRectangle(highlight, bounds);
          }

          e.Graphics.DrawString(label, this.Font, Brushes.Black, bounds.Location);
        }
      }
    }

    #endregion
  }

  /// <summary>
  /// Lists the project's Images by file name and keeps the list's selection and App.SelectedImages
  /// in step in both directions.
  /// </summary>
  public class FilesListProperties : SpriterView
  {
    private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.List, HideSelection = false };

    /// <summary>
    /// True while this view changes the list itself. This keeps the selection changes made by this
    /// code from being written back into App.SelectedImages, whose CollectionChanged would in turn
    /// call ShowSelection again.
    /// </summary>
    private bool _updating;

    public FilesListProperties()
      : base("Files", ViewerType.Tool, 27827)
    {
      this.Controls.Add(_list);
      _list.ItemSelectionChanged += (sender, e) =>
      {
        if (!_updating)
        {
          if (e.IsSelected)
          {
            // Each item's Tag holds its SpriteImage, set in UpdateView, which maps the list entry
            // back to its image.
            App.SelectedImages.Add((SpriteImage)e.Item.Tag);
          }
          else
          {
            App.SelectedImages.Remove((SpriteImage)e.Item.Tag);
          }
        }
      };
      // Any change to the shared selection, whether from this list or another view, reselects the
      // items here.
      App.SelectedImages.CollectionChanged += (sender, e) => this.ShowSelection();
    }

    protected override void UpdateView()
    {
      _updating = true;
      _list.Items.Clear();
      // Rebuilds every item from Project.Images on each layout update and tags each with its
      // image; the flag keeps the clearing and refilling out of the shared selection.
      _list.Items.AddRange(this.Project.Images.Select(image => new ListViewItem(image.FileName, Constants.ImageIcon) { Tag = image }).ToArray());
      // Reset before ShowSelection, which sets and clears the flag itself.
      _updating = false;
      this.ShowSelection();
    }

    private void ShowSelection()
    {
      _updating = true;

      foreach (ListViewItem item in _list.Items)
      {
        item.Selected = App.SelectedImages.Contains(item.Tag);
      }

      _updating = false;
    }
  }

  /// <summary>
  /// A list of the project's folders or effects; Delete removes the selected entries.
  /// </summary>
  public abstract class CollectionView<T> : SpriterView
  {
    protected CollectionView(string text, int contextMenu)
      : base(text, ViewerType.Tool, contextMenu)
    {
      this.Controls.Add(this.List);
    }

    /// <summary>
    /// MultiExtended allows Shift and Control selection of several entries, and Delete removes all
    /// of them.
    /// </summary>
    protected ListBox List { get; } = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };

    protected abstract ICollection<T> Items { get; }

    /// <summary>
    /// Removes each selected entry from the project's collection. The selection is copied to an
    /// array first, so the loop does not depend on the ListBox's live SelectedItems while the
    /// underlying collection changes.
    /// </summary>
    public override void Delete()
    {
      foreach (T item in this.List.SelectedItems.Cast<T>().ToArray())
      {
        this.Items.Remove(item);
      }
    }

    protected override void UpdateView()
    {
      // Entries are shown by their ToString and are rebuilt from Items on each layout update.
      this.List.Items.Clear();
      this.List.Items.AddRange(this.Items.Cast<object>().ToArray());
    }
  }

  public class FoldersView : CollectionView<string>
  {
    public FoldersView() : base("Folders", 27660) { }

    protected override ICollection<string> Items => this.Project.WatchedFolders;
  }

  public class EffectsView : CollectionView<Effect>
  {
    public EffectsView()
      : base("Effects", 28126)
    {
      // Mirrors the list's selection into App.SelectedEffects, replacing it whole on each change.
      // The link runs one way: changes made to SelectedEffects elsewhere do not reselect the list.
      this.List.SelectedIndexChanged += (sender, e) =>
      {
        App.SelectedEffects.Clear();
        App.SelectedEffects.AddRange(this.List.SelectedItems.Cast<Effect>().ToArray());
      };
    }

    protected override ICollection<Effect> Items => this.Project.Effects;
  }

  /// <summary>
  /// Views built on a text box: the edit commands act on its text, Delete does nothing, and Refresh
  /// still re-applies effects as in SpriterView.
  /// </summary>
  public abstract class TextView : SpriterView
  {
    protected TextView(string text, ViewerType viewType)
      : base(text, viewType, 27976)
    {
      this.Controls.Add(this.TextBox);
    }

    protected TextBox TextBox { get; } = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both };

    public override void ClearSelection() => this.TextBox.SelectionLength = 0;

    public override void Copy() => this.TextBox.Copy();

    public override void Delete() { }

    public override void SelectAll() => this.TextBox.SelectAll();
  }

  public class CssView : TextView
  {
    public CssView() : base("CSS", ViewerType.Document) => this.TextBox.ReadOnly = true;

    /// <summary>
    /// A new builder regenerates the CSS on each layout update.
    /// </summary>
    protected override void UpdateView() => this.TextBox.Text = new SpriterProjectBuilder(this.Project).GetCss();
  }

  public class PreviewView : TextView
  {
    public PreviewView() : base("Preview", ViewerType.Document) => this.TextBox.ReadOnly = true;

    protected override void UpdateView() => this.TextBox.Text = new SpriterProjectBuilder(this.Project).GetHtml();
  }

  public class CommentsView : TextView
  {
    public CommentsView()
      : base("Comments", ViewerType.Tool)
    {
      // Writes edits into the project only when the text differs from the stored comments. A null
      // comment counts as empty, which matches what the text box shows, so the TextChanged raised
      // when UpdateView fills the box marks nothing as changed.
      this.TextBox.TextChanged += (sender, e) =>
      {
        if (this.TextBox.Text != (this.Project.Comments ?? string.Empty))
        {
          this.Project.Comments = this.TextBox.Text;
          this.Project.OnPropertyChanged(nameof(SpriterProject.Comments));
        }
      };
    }

    protected override void UpdateView() => this.TextBox.Text = this.Project.Comments;
  }

  /// <summary>
  /// One custom field a line, as name=value.
  /// </summary>
  public class CustomFieldsView : TextView
  {
    public CustomFieldsView()
      : base("Custom Fields", ViewerType.Tool)
    {
      this.TextBox.TextChanged += (sender, e) =>
      {
        // The text set by UpdateView equals FieldsText, so filling the box does not write the
        // fields back or mark the project as changed.
        if (this.TextBox.Text != this.FieldsText)
        {
          // Each line is split at its first '=' only, lines without one are dropped, and a
          // repeated name keeps its last value. For example, the lines "a=1", "b" and "a=x=y" give
          // the single field a with the value "x=y". The dictionary is rebuilt on every keystroke,
          // so a line still being typed without '=' is left out of the fields until it gains one.
          this.Project.CustomFields = this.TextBox.Lines.Select(line => line.Split(new[] { '=' }, 2)).Where(field => field.Length == 2).GroupBy(field => field[0]).ToDictionary(field => field.Key, field => field.Last()[1]);
          this.Project.OnPropertyChanged(nameof(SpriterProject.CustomFields));
        }
      };
    }

    /// <summary>
    /// Formats the fields one per line as name=value, in the dictionary's enumeration order, which
    /// is the form the constructor's parser reads back.
    /// </summary>
    private string FieldsText => string.Join(Environment.NewLine, this.Project.CustomFields.Select(pair => pair.Key + "=" + pair.Value));

    protected override void UpdateView() => this.TextBox.Text = this.FieldsText;
  }

  /// <summary>
  /// Edits an object of the project in a property grid; each change marks the project changed.
  /// </summary>
  public abstract class PropertiesView : SpriterView
  {
    private readonly PropertyGrid _grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

    protected PropertiesView(string text)
      : base(text, ViewerType.Tool, 27745)
    {
      this.Controls.Add(_grid);
      // Each grid edit reports the changed item's Label, the name the grid shows, as the changed
      // property.
      _grid.PropertyValueChanged += (sender, e) => this.Project.OnPropertyChanged(e.ChangedItem.Label);
    }

    protected abstract object SelectedObject { get; }

    /// <summary>
    /// The object is reassigned on each layout update, so the grid reloads its values from the
    /// project.
    /// </summary>
    protected override void UpdateView() => _grid.SelectedObject = this.SelectedObject;
  }

  public class ProjectPropertiesView : PropertiesView
  {
    public ProjectPropertiesView() : base("Project Properties") { }

    protected override object SelectedObject => this.Project;
  }

  public class CssOptionsView : PropertiesView
  {
    public CssOptionsView() : base("CSS Options") { }

    protected override object SelectedObject => this.Project.ExportOptions;
  }
}
