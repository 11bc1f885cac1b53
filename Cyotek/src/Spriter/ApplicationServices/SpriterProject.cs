/*
 * Holds a sprite sheet project and keeps its layout current. AllImages lists the project's own
 * images first, then the images read from watched folders. UpdateLayout loads each missing bitmap
 * through LoadImage, which applies every effect, and stacks the bitmaps at x 0. A change to
 * Images, Effects or WatchedFolders re-runs the layout through OnContentChanged; a change to
 * Effects first drops every loaded bitmap, and watcher events re-read the folders. Load and Save
 * go through ProjectData with XmlSerializer, and SpriterProjectBuilder reads CanvasSize, AllImages
 * and ExportOptions to export.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Cyotek.Collections;

namespace Cyotek.Spriter.ApplicationServices
{
  /// <summary>
  /// Images, watched folders, effects and export options; any change lays the images out again.
  /// </summary>
  public class SpriterProject : INotifyPropertyChanged, IDisposable
  {
    #region Fields

    /// <summary>
    /// The serializer is static, so it is built only once for ProjectData.
    /// </summary>
    private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(ProjectData));

    /// <summary>
    /// Holds images found in watched folders. The list is rebuilt on every folder read and never
    /// saved, because Save writes only Images.
    /// </summary>
    private readonly List<SpriteImage> _folderImages = new List<SpriteImage>();

    private readonly List<FileSystemWatcher> _watchers = new List<FileSystemWatcher>();

    /// <summary>
    /// Set while Load fills the collections, so that each addition does not trigger its own layout
    /// and PropertyChanged.
    /// </summary>
    private bool _loading;

    #endregion

    #region Constructors

    public SpriterProject()
    {
      this.Images.CollectionChanged += (sender, e) => this.OnContentChanged(nameof(this.Images));
      this.Effects.CollectionChanged += (sender, e) =>
      {
        // Effects are applied when a bitmap is loaded, so the loaded bitmaps are dropped and
        // reloaded under the new effect list.
        this.ClearImages();
        this.OnContentChanged(nameof(this.Effects));
      };
      this.WatchedFolders.CollectionChanged += (sender, e) =>
      {
        // This runs even while loading, so the watchers and folder images exist before Load's
        // single layout.
        this.WatchFolders();
        this.OnContentChanged(nameof(this.WatchedFolders));
      };
    }

    #endregion

    #region Events

    public event EventHandler<EffectExceptionEventArgs> EffectException;

    public event EventHandler<ThreadExceptionEventArgs> Exception;

    public event EventHandler<ExportFileEventArgs> ExportedFile;

    public event EventHandler FileSystemUpdated;

    public event EventHandler FileSystemUpdating;

    public event EventHandler LayoutUpdated;

    public event EventHandler LayoutUpdating;

    public event EventHandler ProjectLoaded;

    public event EventHandler ProjectSaved;

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Properties

    public IEnumerable<SpriteImage> AllImages => this.Images.Concat(_folderImages);

    public Size CanvasSize { get; private set; }

    public string Comments { get; set; }

    public Dictionary<string, string> CustomFields { get; set; } = new Dictionary<string, string>();

    public EffectCollection Effects { get; } = new EffectCollection();

    public EmbeddedImageMode EmbeddedImageMode { get; set; }

    public ExportOptions ExportOptions { get; private set; } = new ExportOptions();

    public string FileName { get; private set; }

    public SpriteImageCollection Images { get; } = new SpriteImageCollection();

    /// <summary>
    /// When set, watcher events are raised on this object's thread, such as a form's, instead of on
    /// a thread-pool thread.
    /// </summary>
    [Browsable(false)]
    public ISynchronizeInvoke SynchronizingObject { get; set; }

    public string TempPath { get; set; }

    public ObservableCollection<string> WatchedFolders { get; } = new ObservableCollection<string>();

    #endregion

    #region Methods

    public void Dispose()
    {
      _watchers.ForEach(w => w.Dispose());
      this.ClearImages();
    }

    public void Load(string fileName)
    {
      ProjectData data;

      using (Stream stream = File.OpenRead(fileName))
      {
        data = (ProjectData)_serializer.Deserialize(stream);
      }

      // Loaded data is added to whatever the project already holds.
      _loading = true;
      this.Images.AddRange(data.Images.Select(name => new SpriteImage(name)));
      this.Effects.AddRange(data.Effects);
      this.WatchedFolders.AddRange(data.WatchedFolders);
      this.ExportOptions = data.ExportOptions;
      // Each "key=value" entry splits at its first "=", so "a=b=c" gives key "a" and value "b=c".
      // An entry without "=" or a repeated key throws.
      this.CustomFields = data.CustomFields.Select(field => field.Split(new[] { '=' }, 2)).ToDictionary(field => field[0], field => field[1]);
      this.Comments = data.Comments;
      this.EmbeddedImageMode = data.EmbeddedImageMode;
      this.FileName = fileName;
      _loading = false;

      // One layout covers everything loaded, and it runs before ProjectLoaded is raised.
      this.UpdateLayout();
      this.ProjectLoaded?.Invoke(this, EventArgs.Empty);
    }

    public void OnPropertyChanged(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    public void Save(string fileName)
    {
      // Custom fields are written as "key=value" strings because XmlSerializer cannot serialize a
      // Dictionary; Load splits them back.
      ProjectData data = new ProjectData
      {
        Images = this.Images.Select(image => image.FileName).ToArray(),
        Effects = this.Effects.ToArray(),
        WatchedFolders = this.WatchedFolders.ToArray(),
        ExportOptions = this.ExportOptions,
        CustomFields = this.CustomFields.Select(field => field.Key + "=" + field.Value).ToArray(),
        Comments = this.Comments,
        EmbeddedImageMode = this.EmbeddedImageMode
      };

      using (Stream stream = File.Create(fileName))
      {
        _serializer.Serialize(stream, data);
      }

      // FileName is set only after the file is written, so a save that throws keeps the previous
      // name.
      this.FileName = fileName;
      this.ProjectSaved?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Loads the images not loaded yet, then stacks them top to bottom; a missing file takes no room.
    /// </summary>
    public void UpdateLayout()
    {
      int width = 0;
      int height = 0;

      this.LayoutUpdating?.Invoke(this, EventArgs.Empty);

      // Example: images of 30 x 10 and 15 x 20 land at y 0 and y 10, giving a canvas of 30 x 30.
      foreach (SpriteImage image in this.AllImages)
      {
        try
        {
          // A bitmap already loaded is kept; only entries without one, such as new or cleared
          // ones, go through LoadImage.
          image.Image = image.Image ?? this.LoadImage(image.FileName);
        }
        catch (Exception ex) when (this.Exception != null)
        {
          // The exception is caught only when Exception has a subscriber. Otherwise it leaves
          // UpdateLayout before CanvasSize is set or LayoutUpdated is raised. An image that failed
          // keeps no bitmap and takes no room.
          this.Exception(this, new ThreadExceptionEventArgs(ex));
        }

        image.Location = new Point(0, height);
        width = Math.Max(width, image.Size.Width);
        height += image.Size.Height;
      }

      this.CanvasSize = new Size(width, height);
      this.LayoutUpdated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Drops the loaded images, so that the next layout loads them through the effects again.
    /// </summary>
    internal void ClearImages()
    {
      // Each bitmap is disposed before its reference is dropped, so a SpriteImage.Image held
      // elsewhere is unusable after ClearImages.
      foreach (SpriteImage image in this.AllImages)
      {
        image.Image?.Dispose();
        image.Image = null;
      }
    }

    internal void OnExportedFile(string fileName) => this.ExportedFile?.Invoke(this, new ExportFileEventArgs(fileName));

    /// <summary>
    /// An effect that throws is reported; the others still run unless nobody handles the report.
    /// </summary>
    private Bitmap LoadImage(string fileName)
    {
      Bitmap bitmap = null;

      // A missing file gives null, which SpriteImage.Size turns into a zero size.
      if (File.Exists(fileName))
      {
        // The pixels are copied into a new Bitmap so that disposing the source releases the file,
        // and the effects get a Bitmap to write to.
        using (Image source = Image.FromFile(fileName))
        {
          bitmap = new Bitmap(source);
        }

        foreach (Effect effect in this.Effects)
        {
          try
          {
            // If Definition resolves to null, the call throws here and is reported like any other
            // effect failure.
            effect.Definition.Apply(bitmap, effect);
          }
          catch (Exception ex)
          {
            EffectExceptionEventArgs e = new EffectExceptionEventArgs(ex);

            this.EffectException?.Invoke(this, e);

            // With no subscriber, or one that leaves ExceptionHandled false, the exception escapes
            // LoadImage and the remaining effects do not run.
            if (!e.ExceptionHandled)
            {
              throw;
            }
          }
        }
      }

      return bitmap;
    }

    private void OnContentChanged(string propertyName)
    {
      if (!_loading)
      {
        this.UpdateLayout();
        this.OnPropertyChanged(propertyName);
      }
    }

    private void OnFolderChanged(object sender, FileSystemEventArgs e)
    {
      this.FileSystemUpdating?.Invoke(this, EventArgs.Empty);
      // Any create, change, delete or rename re-reads every watched folder. The new SpriteImage
      // entries have no bitmap, so UpdateLayout reloads all of them.
      this.ReadFolders();
      this.UpdateLayout();
      this.FileSystemUpdated?.Invoke(this, EventArgs.Empty);
    }

    private void ReadFolders()
    {
      _folderImages.Clear();
      // Folders that no longer exist are skipped.
      _folderImages.AddRange(this.WatchedFolders.Where(Directory.Exists).SelectMany(ProjectHelpers.GetImageFiles).Select(name => new SpriteImage(name)));
    }

    private void WatchFolders()
    {
      // Old watchers are disposed first, so a folder removed from the list stops raising events.
      _watchers.ForEach(w => w.Dispose());
      _watchers.Clear();

      foreach (string folder in this.WatchedFolders.Where(Directory.Exists))
      {
        FileSystemWatcher watcher = new FileSystemWatcher(folder) { SynchronizingObject = this.SynchronizingObject };

        watcher.Created += this.OnFolderChanged;
        watcher.Changed += this.OnFolderChanged;
        watcher.Deleted += this.OnFolderChanged;
        watcher.Renamed += this.OnFolderChanged;
        watcher.EnableRaisingEvents = true;
        _watchers.Add(watcher);
      }

      this.ReadFolders();
    }

    #endregion
  }

  /// <summary>
  /// The project's serialized form; the members are public fields so that XmlSerializer writes
  /// them.
  /// </summary>
  public class ProjectData
  {
    public string Comments;

    public string[] CustomFields;

    public Effect[] Effects;

    public EmbeddedImageMode EmbeddedImageMode;

    public ExportOptions ExportOptions;

    public string[] Images;

    public string[] WatchedFolders;
  }

  /// <summary>
  /// A flags enum whose only non-zero value is Original; it is kept in the project file through
  /// ProjectData.
  /// </summary>
  [Flags]
  public enum EmbeddedImageMode
  {
    None = 0,
    Original = 1
  }

  public class ExportOptions
  {
    /// <summary>
    /// These defaults apply to a new project; Load replaces the whole object.
    /// </summary>
    public string CssFileName { get; set; } = "sprite.css";

    /// <summary>
    /// An image at (0, 32) gets the x key "0" and the y key "32", so the leading minus signs move
    /// the background left and up to that sprite's corner.
    /// </summary>
    public string CssTemplate { get; set; } = ".${name} { background: url(${image}) -${x}px -${y}px; width: ${width}px; height: ${height}px; }";

    public string HtmlFileName { get; set; } = "sprite.html";

    public string HtmlTemplate { get; set; } = "<div class=\"${name}\" title=\"${name}\"></div>";

    public string ImageFileName { get; set; } = "sprite.png";
  }

  public class ExportFileEventArgs : EventArgs
  {
    public ExportFileEventArgs(string fileName)
    {
      this.FileName = fileName;
    }

    public string FileName { get; }
  }

  public class SpriteImage
  {
    public SpriteImage(string fileName)
    {
      this.FileName = fileName;
    }

    public string FileName { get; }

    /// <summary>
    /// The image after the project's effects; null until laid out, or when the file is missing.
    /// </summary>
    public Bitmap Image { get; internal set; }

    public Point Location { get; internal set; }

    /// <summary>
    /// This serves as the ${name} key, so files with the same name in different folders produce the
    /// same name.
    /// </summary>
    public string Name => Path.GetFileNameWithoutExtension(this.FileName);

    /// <summary>
    /// The size stays empty until a bitmap is loaded, which is why a missing or failed image adds
    /// nothing to the layout.
    /// </summary>
    public Size Size => this.Image?.Size ?? Size.Empty;
  }

  public class SpriteImageCollection : ObservableCollection<SpriteImage> { }
}
