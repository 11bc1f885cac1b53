/*
 * Hosts a single SpriterProject in a window split into document and tool view hosts, and keeps the
 * status bar, title, selections and temporary files in step with that project. New, open and
 * dropped project files all pass through ConfirmCloseFile and LoadFile, which builds a fresh
 * project and hands it to the ISpriterApplication.Project setter. That setter detaches and
 * disposes the previous project and its builder, then registers the new ones with ServiceManager,
 * where the Project and ProjectBuilder getters read them from. The setter clears the selection and
 * temp-file collections that OnFormInitialized creates, so it relies on that method having run
 * first. Project events then drive the status labels, the dirty flag and selection pruning, and
 * TranslateCommandLine expands tokens for the external tools.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Collections;
using Cyotek.ExceptionHandler;
using Cyotek.Spriter.ApplicationServices;
using Cyotek.Spriter.Resources;
using Cyotek.Spriter.Ui;
using ApplicationView = Cyotek.ApplicationServices.Windows.Forms.TabbedViewHost;

namespace Cyotek.Spriter.Client
{
  using Resources = Cyotek.Spriter.Client.Properties.Resources;

  /// <summary>
  /// The main Spriter! application interface.
  /// </summary>
  internal partial class MainForm : ApplicationForm, ISpriterApplication
  {
    #region Fields

    /// <summary>
    /// Effects the user has selected, exposed through ISpriterApplication.SelectedEffects;
    /// OnEffectsCollectionUpdated drops entries the project removes, and a project swap empties it.
    /// </summary>
    private EffectCollection _selectedEffects;

    /// <summary>
    /// Selected images; besides being pruned like the effects, its own CollectionChanged event
    /// drives the selected-image label in OnSelectedImagesChanged.
    /// </summary>
    private SpriteImageCollection _selectedImages;

    /// <summary>
    /// Created in OnFormInitialized, emptied on every project swap and disposed with the form; its
    /// TempPath follows the settings.
    /// </summary>
    private TempFileCollection _tempFiles;

    private IContainer _components;

    private CommandToolStripContainer _mainToolStripContainer;

    private Cyotek.Windows.Forms.SplitContainer _mainSplitter;

    /// <summary>
    /// Holds viewers of type Document, while _rightViewHost holds Tool viewers.
    /// </summary>
    private ApplicationView _leftViewHost;

    private ApplicationView _rightViewHost;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the MainForm class.
    /// </summary>
    public MainForm()
    {
      this.InitializeComponents();

      // The tool strip container is handed to the base form only at run time, not inside the
      // designer.
      if (!this.DesignMode)
      {
        this.ToolStripContainer = _mainToolStripContainer;
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Read through the explicit interface member, so the value comes from the service container
    /// and is null until a project has been registered.
    /// </summary>
    private SpriterProject Project
    {
      get { return ((ISpriterApplication)this).Project; }
    }

    private SpriterProjectBuilder ProjectBuilder
    {
      get { return ((ISpriterApplication)this).ProjectBuilder; }
    }

    SpriterProject ISpriterApplication.Project
    {
      get { return (SpriterProject)ServiceManager.Current.Container.GetService(typeof(SpriterProject)); }
      set
      {
        // Swaps the active project. The old project is unhooked and disposed before the new one is
        // wired up, so only one project's events ever reach the form.
        SpriterProject oldProject;
        SpriterProjectBuilder oldBuilder;

        oldProject = this.Project;

        if (oldProject != null)
        {
          // Every handler attached below is removed here, so a disposed project cannot keep
          // calling into the form.
          oldProject.ProjectLoaded -= this.OnProjectLoaded;
          oldProject.ProjectSaved -= this.OnProjectSaved;
          oldProject.LayoutUpdated -= this.OnLayoutUpdated;
          oldProject.LayoutUpdating -= this.OnLayoutUpdating;
          oldProject.Images.CollectionChanged -= this.OnImagesCollectionUpdated;
          oldProject.Effects.CollectionChanged -= this.OnEffectsCollectionUpdated;
          oldProject.Exception -= this.OnProjectException;
          oldProject.PropertyChanged -= this.OnProjectPropertyChanged;
          oldProject.FileSystemUpdated -= this.OnFileSystemUpdated;
          oldProject.FileSystemUpdating -= this.OnFileSystemUpdating;
          oldProject.EffectException -= this.OnEffectException;
          oldProject.Dispose();
        }

        // Selected items and temp files refer to the old project, so they are discarded before the
        // new one is attached.
        _selectedImages.Clear();
        _selectedEffects.Clear();
        _tempFiles.Clear();

        value.TempPath = this.Settings.TempPath;
        value.ProjectLoaded += this.OnProjectLoaded;
        value.ProjectSaved += this.OnProjectSaved;
        value.LayoutUpdated += this.OnLayoutUpdated;
        value.LayoutUpdating += this.OnLayoutUpdating;
        value.Images.CollectionChanged += this.OnImagesCollectionUpdated;
        value.Effects.CollectionChanged += this.OnEffectsCollectionUpdated;
        value.Exception += this.OnProjectException;
        value.PropertyChanged += this.OnProjectPropertyChanged;
        value.FileSystemUpdated += this.OnFileSystemUpdated;
        value.FileSystemUpdating += this.OnFileSystemUpdating;
        value.EffectException += this.OnEffectException;

        // The old builder is fetched from the container and disposed before a new builder wrapping
        // the new project is registered under the same service type.
        oldBuilder = this.ProjectBuilder;
        oldBuilder?.Dispose();

        ServiceManager.Current.AddService<SpriterProjectBuilder>(new SpriterProjectBuilder(value));

        this.Document = value;
        // The project becomes visible to the Project getter only from here, so UpdateTitle, which
        // reads Project.FileName, must run after this registration.
        ServiceManager.Current.AddService<SpriterProject>(value);
        this.Application.ActivateView(ServiceManager.Current.ViewerManager[Constants.SpriteView]);
        this.UpdateTitle(true);

        // A bit test on the flags: when EmbeddedImageMode lacks the Original flag the AND yields 0
        // and effects are applied at once through the builder registered above; with Original set
        // they are left unapplied.
        if ((value.EmbeddedImageMode & EmbeddedImageMode.Original) == 0)
        {
          this.ProjectBuilder.ApplyEffects();
        }
      }
    }

    SpriterProjectBuilder ISpriterApplication.ProjectBuilder
    {
      get { return (SpriterProjectBuilder)ServiceManager.Current.Container.GetService(typeof(SpriterProjectBuilder)); }
      // Only registers the builder; unlike the Project setter it neither disposes a previous
      // builder nor attaches any events.
      set { ServiceManager.Current.AddService<SpriterProjectBuilder>(value); }
    }

    EffectCollection ISpriterApplication.SelectedEffects
    {
      get { return _selectedEffects; }
    }

    SpriteImageCollection ISpriterApplication.SelectedImages
    {
      get { return _selectedImages; }
    }

    TempFileCollection ISpriterApplication.TemporaryFiles
    {
      get { return _tempFiles; }
    }

    #endregion

    #region Methods

    /// <inheritdoc />
    protected override void Dispose(Boolean disposing)
    {
      if (disposing)
      {
        _components?.Dispose();
        // The project service is removed after the temp files are disposed; the project itself was
        // already disposed in OnFormClosed.
        _tempFiles.Dispose();
        ServiceManager.Current.RemoveService<SpriterProject>();
      }

      base.Dispose(disposing);
    }

    /// <inheritdoc />
    protected override Boolean NewFileCore()
    {
      Boolean result;

      // Returns false without touching the project when the user declines to close the current
      // file; otherwise an empty name makes LoadFile create an untitled project.
      result = this.ConfirmCloseFile();

      if (result)
      {
        this.LoadFile(String.Empty);
      }

      return result;
    }

    /// <inheritdoc />
    protected override void OnFilesDropped(CancelEventArgs e)
    {
      String[] images;

      // Dropped project files are filtered out here because they are opened through the file drop
      // handler registered in OnFormInitialized; only the remaining paths are added as images.
      images = this.DroppedFiles.Where(t => !ProjectHelpers.IsProjectFile(t)).ToArray();

      // The filtered array can be empty when only project files were dropped.
      ProjectHelpers.AddImages(this.Project, images);

      base.OnFilesDropped(e);
    }

    /// <inheritdoc />
    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      // Disposes the current project on close, while its service registration stays until Dispose
      // removes it.
      Project?.Dispose();

      base.OnFormClosed(e);
    }

    /// <inheritdoc />
    protected override void OnFormInitialized(EventArgs e)
    {
      // Icons are stored under string keys from Constants so other code can find them by key.
      this.SmallImageList.Images.Add(Constants.ExtendedProjectIcon, Resources.LogoSmall);
      this.SmallImageList.Images.Add(Constants.EffectIcon, Resources.EffectIcon);
      this.SmallImageList.Images.Add(Constants.ImageIcon, Resources.ImageIcon);
      this.SmallImageList.Images.Add(Constants.ResourceImageIcon, Resources.Logo);
      this.SmallImageList.Images.Add(Constants.SourceImageIcon, Resources.LogoHeader);

      // Effect icons are keyed by the full name of each definition's type; definitions without a
      // SmallImage get no entry.
      foreach (IEffectDefinition definition in EffectsManager.All.Where(item => item.SmallImage != null))
      {
        this.SmallImageList.Images.Add(definition.GetType().FullName, definition.SmallImage);
      }

      this.BindSplitter(_mainSplitter);

      // Dropped files with the project extension go to OnLoadFile, which runs the normal OpenFile
      // path including the close prompt.
      this.RegisterFileDropHandler(SpriterStrings.Extension, this.OnLoadFile);

      // The temp file collection must exist before UpdateTempPath, which writes its TempPath.
      _tempFiles = new TempFileCollection();

      this.UpdateTempPath();

      _selectedImages = new SpriteImageCollection();
      _selectedImages.CollectionChanged += this.OnSelectedImagesChanged;

      _selectedEffects = new EffectCollection();

      base.OnFormInitialized(e);
    }

    /// <inheritdoc />
    protected override void OnSettingsReloaded()
    {
      // Unlike UpdateTempPath, the raw setting is copied here without falling back to the system
      // temp folder or creating the directory.
      if (this.Project != null)
      {
        this.Project.TempPath = this.Settings.TempPath;
      }

      _tempFiles.TempPath = this.Settings.TempPath;

      base.OnSettingsReloaded();
    }

    /// <inheritdoc />
    protected override OpenFileResult OpenFileCore(String fileName)
    {
      OpenFileResult result = default(OpenFileResult);
      Boolean close;

      // Returns Cancel when the user keeps the current file and OpenExisting once LoadFile has
      // replaced the project.
      close = this.ConfirmCloseFile();

      if (close)
      {
        LoadFile(fileName);

        result = OpenFileResult.OpenExisting;
      }
      else
      {
        result = OpenFileResult.Cancel;
      }

      return result;
    }

    /// <inheritdoc />
    protected override Boolean SaveFileCore(String fileName)
    {
      Boolean result;

      // The save status is shown while Project.Save runs and cleared once it returns; whenever
      // Save returns the result is true.
      base.StatusText = String.Format(Resources.SaveStatus, fileName);

      this.Project.Save(fileName);

      base.StatusText = String.Empty;

      result = true;

      return result;
    }

    /// <inheritdoc />
    protected override void InitializeDefaultTools(ExternalToolsCollection tools)
    {
      // Default tools from the base class come first, then four entries whose titles, commands and
      // arguments all come from resources.
      base.InitializeDefaultTools(tools);

      tools.Add(new ExternalTool()
      {
        Title = Resources.OpenInPaintDotNet,
        Command = Resources.PdnCommand,
        Arguments = Resources.PdnCommandArguments,
        InitialDirectory = Resources.PdnCommandInitialDirectory
      });

      tools.Add(new ExternalTool()
      {
        Title = Resources.OpenInIrfanViewCommandTitle,
        Command = Resources.NcViewerCommand,
        Arguments = Resources.IrfanViewCommandArguments,
        InitialDirectory = Resources.PdnCommandInitialDirectory
      });

      tools.Add(new ExternalTool()
      {
        Title = Resources.OpenInOldSpriterCommandTitle,
        Command = Resources.OldSpriterCommand,
        Arguments = Resources.OldSpriterCommandArguments,
        InitialDirectory = Resources.OldSpriterCommandInitialDirectory
      });

      tools.Add(new ExternalTool()
      {
        Title = Resources.OpenInParticipateImageViewer,
        Command = Resources.NcViewerCommand,
        Arguments = Resources.NcViewerCommandArguments
      });
    }

    private void LoadFile(String fileName)
    {
      SpriterProject project;

      // An empty name means a new untitled project, so no loading status is shown.
      if (!String.IsNullOrEmpty(fileName))
      {
        base.StatusText = String.Format(Resources.LoadingStatus, fileName);
      }

      project = new SpriterProject();
      project.TempPath = this.Settings.TempPath;
      // The form is set as the project's SynchronizingObject before anything is loaded.
      project.SynchronizingObject = this;

      // A zero-length file is not passed to Load, so the project stays empty; a name that does not
      // exist makes FileInfo.Length throw FileNotFoundException.
      if (!String.IsNullOrEmpty(fileName) && new FileInfo(fileName).Length > 0)
      {
        project.Load(fileName);
      }

      ((ISpriterApplication)this).Project = project;

      base.StatusText = String.Empty;

      // Errors are checked only after the project is installed and the status is cleared.
      ProjectHelpers.CheckForErrors(project);
    }

    private void OnEffectsCollectionUpdated(Object sender, ObservableCollectionChangedEventArgs<Effect> e)
    {
      // Only removals and resets affect the selection; added effects are not selected
      // automatically.
      switch (e.ChangeType)
      {
        case ChangeType.ItemRemoved:
          _selectedEffects.Remove(e.Item);
          break;

        case ChangeType.CollectionReset:
          _selectedEffects.Clear();
          break;
      }
    }

    private void OnImagesCollectionUpdated(Object sender, ObservableCollectionChangedEventArgs<SpriteImage> e)
    {
      // Same pruning as for effects: a removed image leaves the selection and a reset empties it.
      switch (e.ChangeType)
      {
        case ChangeType.ItemRemoved:
          _selectedImages.Remove(e.Item);
          break;

        case ChangeType.CollectionReset:
          _selectedImages.Clear();
          break;
      }
    }

    /// <summary>
    /// Chooses the temp folder: the configured path, or the system temp path when the setting is
    /// empty. The folder is created if missing, then given to Cyotek.IO.Path, the temp file
    /// collection and any current project.
    /// </summary>
    private void UpdateTempPath()
    {
      String path;

      if (!String.IsNullOrEmpty(this.Settings.TempPath))
      {
        path = this.Settings.TempPath;
      }
      else
      {
        path = Path.GetTempPath();
      }

      if (!Directory.Exists(path))
      {
        Directory.CreateDirectory(path);
      }

      Cyotek.IO.Path.TemporaryPath = path;

      _tempFiles.TempPath = path;

      if (this.Project != null)
      {
        this.Project.TempPath = path;
      }
    }

    /// <inheritdoc />
    protected override void OnToolsInitialized(ExternalToolsCollection configuration)
    {
      base.OnToolsInitialized(configuration);

      // Maps tool tokens to the field names TranslateCommandLine fills; InitialDirectoryVariables
      // covers folder tokens, ArgumentVariables adds project file tokens.
      configuration.InitialDirectoryVariables = new Dictionary<String, String>()
      {
        { TokenHelpers.SettingsDirectory, TokenHelpers.SettingsDirectoryField },
        { TokenHelpers.CommonSettingsDirectory, TokenHelpers.DirectoryPathField },
        { TokenHelpers.InstallationDirectory, TokenHelpers.InstallationDirectoryField },
        { TokenHelpers.ProjectDirectory, TokenHelpers.DirectoryPathField },
        { TokenHelpers.BinDirectory, TokenHelpers.BinDirectoryField },
        { TokenHelpers.BinDebugDirectory, TokenHelpers.DirectoryPathField },
        { TokenHelpers.BinReleaseDirectory, TokenHelpers.BinReleaseDirectoryField }
      };

      configuration.ArgumentVariables = new Dictionary<String, String>()
      {
        { TokenHelpers.ProjectControl, TokenHelpers.PathNameExtensionField },
        { TokenHelpers.SettingsDirectory, TokenHelpers.SettingsDirectoryField },
        { TokenHelpers.ProjectControlRoot, TokenHelpers.PathRootField },
        { TokenHelpers.ProjectControlExtension, TokenHelpers.PathExtensionField },
        { TokenHelpers.CommonSettingsDirectory, TokenHelpers.DirectoryPathField },
        { TokenHelpers.ProjectCss, TokenHelpers.PathField },
        { TokenHelpers.InstallationDirectory, TokenHelpers.InstallationPathField },
        { TokenHelpers.ProjectCssFileName, TokenHelpers.PathFileNameField },
        { TokenHelpers.ProjectCssPath, TokenHelpers.ProjectCssPathField },
        { TokenHelpers.ProjectCssExtension, TokenHelpers.ProjectCssExtensionField },
        { TokenHelpers.ProjectDirectory, TokenHelpers.DirectoryPathField },
        { TokenHelpers.ProjectImage, TokenHelpers.ProjectImageField },
        { TokenHelpers.BinDirectory, TokenHelpers.BinDirectoryField },
        { TokenHelpers.ProjectImageFileName, TokenHelpers.ProjectImageFileNameField },
        { TokenHelpers.ProjectImagePath, TokenHelpers.ProjectImagePathField },
        { TokenHelpers.ProjectImageExtension, TokenHelpers.ProjectImageExtensionField },
        { TokenHelpers.BinDebugDirectory, TokenHelpers.DirectoryPathField },
        { TokenHelpers.ProjectHtml, TokenHelpers.ProjectHtmlField },
        { TokenHelpers.BinReleaseDirectory, TokenHelpers.BinReleaseDirectoryField },
        { TokenHelpers.ProjectHtmlFileName, TokenHelpers.ProjectHtmlFileNameField },
        { TokenHelpers.ProjectHtmlPath, TokenHelpers.ProjectHtmlPathField },
        { TokenHelpers.ProjectHtmlExtension, TokenHelpers.ProjectHtmlExtensionField }
      };

      // Each tool command line is expanded through TranslateCommandLine before it is run.
      configuration.ProcessCommandLineFunction = this.TranslateCommandLine;
    }

    private void OnLayoutUpdated(Object sender, EventArgs e)
    {
      // Refreshes the image count and canvas size labels, then clears the preparing text set by
      // OnLayoutUpdating.
      this.UpdateImageCount();
      this.UpdateLayoutStatus();

      base.StatusText = String.Empty;
    }

    private void OnLayoutUpdating(Object sender, EventArgs e)
    {
      base.StatusText = Resources.PreparingStatus;
    }

    private void OnLoadFile(String fileName)
    {
      this.OpenFile(fileName);
    }

    private String TranslateCommandLine(String value)
    {
      String result;

      // Null or empty input is returned unchanged with no lookups.
      if (String.IsNullOrEmpty(value))
      {
        result = value;
      }
      else
      {
        IDictionary<String, String> fields;

        fields = new Dictionary<String, String>();

        // Fields are built in this order: the default variables first, then file fields for the
        // application file name and the three export file names, each under its own resource token
        // prefix.
        ExternalToolsCollection.AddDefaultVariables(fields);

        TokenHelpers.AddFileFields(fields, this.FileName, Resources.ApplicationPathToken);
        TokenHelpers.AddFileFields(fields, this.Project.ExportOptions.CssFileName, Resources.ProjectCssToken);
        TokenHelpers.AddFileFields(fields, this.Project.ExportOptions.ImageFileName, Resources.ProjectImageToken);
        TokenHelpers.AddFileFields(fields, this.Project.ExportOptions.HtmlFileName, Resources.ProjectHtmlToken);

        // Tokens between the stamp delimiters are merged first, and only then are %NAME%
        // environment variables expanded, so a merged value can itself contain environment
        // variables.
        result = StringExtensions.MailMerge(value, fields, Resources.StampLeftDelimiter, Resources.StampRightDelimiter);
        result = Environment.ExpandEnvironmentVariables(result);
      }

      return result;
    }

    private void OnEffectException(Object sender, EffectExceptionEventArgs e)
    {
      ExceptionManager.ProcessUserException(e.Exception, Resources.SaveErrorTitle, Resources.SaveIncompleteMessage);

      // Marked handled after the message is shown; OnProjectException below shows a message but
      // sets no handled flag.
      e.ExceptionHandled = true;
    }

    private void OnProjectException(Object sender, System.Threading.ThreadExceptionEventArgs e)
    {
      ExceptionManager.ProcessUserException(e.Exception, Resources.SaveErrorTitle, e.Exception.Message);
    }

    private void OnFileSystemUpdated(Object sender, EventArgs e)
    {
      this.ResetStatus();
    }

    private void OnFileSystemUpdating(Object sender, EventArgs e)
    {
      base.SetStatus(Resources.FileSystemUpdatingStatus);
    }

    private void OnProjectLoaded(Object sender, EventArgs e)
    {
      this.UpdateTitle(true);
    }

    private void OnProjectSaved(Object sender, EventArgs e)
    {
      this.UpdateTitle(false);
    }

    private void OnProjectPropertyChanged(Object sender, PropertyChangedEventArgs e)
    {
      // Any property change on the project marks the document dirty, whatever the property.
      this.IsDirty = true;
    }

    /// <summary>
    /// Shows the details of the most recently selected image. When an image leaves the selection
    /// the last remaining one is shown; an empty selection clears the label that
    /// UpdateSourceImageStatus writes to.
    /// </summary>
    private void OnSelectedImagesChanged(Object sender, ObservableCollectionChangedEventArgs<SpriteImage> e)
    {
      ChangeType change;
      CommandToolStripStatusLabel imageStatus;

      imageStatus = (CommandToolStripStatusLabel)((IApplication)this).StatusBar.Buttons[CommandConstants.FileSelectedImageStatus];
      change = e.ChangeType;

      switch (change)
      {
        case ChangeType.ItemAdded:
          this.UpdateSourceImageStatus(e.Item);
          break;

        case ChangeType.ItemRemoved:
          // Removal falls back to the most recently added remaining item: select A, then B, then
          // remove B, and A's details are shown again.
          if (_selectedImages.Any())
          {
            this.UpdateSourceImageStatus(_selectedImages.Last());
          }
          else
          {
            imageStatus.Text = String.Empty;
          }

          break;

        case ChangeType.CollectionReset:
          imageStatus.Text = String.Empty;
          break;
      }
    }

    private void UpdateLayoutStatus()
    {
      Size spriteSize;

      // The canvas size width and height fill the layout label's format string.
      spriteSize = this.Project.CanvasSize;

      ((CommandToolStripStatusLabel)((IApplication)this).StatusBar.Buttons[CommandConstants.SpriteLayoutStatus]).Text = String.Format(Resources.LayoutStatus, spriteSize.Width, spriteSize.Height);
    }

    private void UpdateImageCount()
    {
      ((CommandToolStripStatusLabel)((IApplication)this).StatusBar.Buttons[CommandConstants.SpriteImageCountStatus]).Text = String.Format(Resources.SourceImagesStatus, this.Project.Images.Count, this.Project.AllImages.Count());
    }

    private void UpdateSourceImageStatus(SpriteImage image)
    {
      Point location;
      Size imageSize;

      // The label shows the file name without its folder, followed by the image location and size.
      imageSize = image.Size;
      location = image.Location;

      ((CommandToolStripStatusLabel)((IApplication)this).StatusBar.Buttons[CommandConstants.FileSelectedImageStatus]).Text = String.Format(Resources.SelectedSourceImageStatus, Path.GetFileName(image.FileName), location.X, location.Y, imageSize.Width, imageSize.Height);
    }

    /// <summary>
    /// Refreshes the caption from the project file name, or the untitled text for a project never
    /// saved. With refreshStatus the image count and layout size are refreshed too; saving passes
    /// false since the layout is unchanged. A named project is added to the recently used list.
    /// </summary>
    private void UpdateTitle(Boolean refreshStatus)
    {
      String sourceFilePath;

      // Project is read through the service container, so this needs a registered project; a
      // project with no file name is shown as untitled and not added to the recently used list.
      if (!String.IsNullOrEmpty(Project.FileName))
      {
        sourceFilePath = Path.GetFileName(Project.FileName);
      }
      else
      {
        sourceFilePath = Resources.UntitledDocument;
      }

      base.DocumentText = sourceFilePath;

      if (refreshStatus)
      {
        this.UpdateImageCount();
        this.UpdateLayoutStatus();
      }

      if (!String.IsNullOrEmpty(Project.FileName))
      {
        ServiceManager.Current.GetService<MostRecentlyUsed>().Add(Project.FileName);
      }
    }

    private void InitializeComponents()
    {
      ComponentResourceManager resources;

      _components = new Container();
      resources = new ComponentResourceManager(typeof(MainForm));
      _mainToolStripContainer = new CommandToolStripContainer();
      _mainSplitter = new Cyotek.Windows.Forms.SplitContainer();
      _leftViewHost = new ApplicationView();
      _rightViewHost = new ApplicationView();
      // Layout is suspended on each container, innermost first, before their properties are set,
      // then resumed with ResumeLayout(false) and a single PerformLayout at the end.
      _mainToolStripContainer.ContentPanel.SuspendLayout();
      _mainToolStripContainer.SuspendLayout();
      _mainSplitter.Panel1.SuspendLayout();
      _mainSplitter.Panel2.SuspendLayout();
      _mainSplitter.SuspendLayout();
      this.SuspendLayout();
      //
      // _mainToolStripContainer
      //
      _mainToolStripContainer.ContentPanel.Controls.Add(_mainSplitter);
      _mainToolStripContainer.ContentPanel.Size = new Size(884, 561);
      _mainToolStripContainer.Dock = DockStyle.Fill;
      _mainToolStripContainer.Location = new Point(0, 24);
      _mainToolStripContainer.Name = nameof(_mainToolStripContainer);
      _mainToolStripContainer.Size = new Size(884, 586);
      _mainToolStripContainer.TabIndex = 6;
      //
      // _mainSplitter
      //
      _mainSplitter.Dock = DockStyle.Fill;
      // Panel2 is the fixed and toggled panel; the splitter starts 484 pixels from the left,
      // matching the left host's width.
      _mainSplitter.FixedPanel = FixedPanel.Panel2;
      _mainSplitter.Location = new Point(0, 0);
      _mainSplitter.Name = nameof(_mainSplitter);
      _mainSplitter.Panel1.Controls.Add(_leftViewHost);
      _mainSplitter.Panel2.Controls.Add(_rightViewHost);
      _mainSplitter.Size = new Size(884, 561);
      _mainSplitter.SplitterDistance = 484;
      _mainSplitter.TabIndex = 0;
      _mainSplitter.TogglePanel = FixedPanel.Panel2;
      //
      // _leftViewHost
      //
      _leftViewHost.Alignment = TabAlignment.Bottom;
      _leftViewHost.Dock = DockStyle.Fill;
      _leftViewHost.Location = new Point(0, 0);
      _leftViewHost.Name = nameof(_leftViewHost);
      _leftViewHost.SelectedIndex = 0;
      _leftViewHost.Size = new Size(484, 561);
      _leftViewHost.TabIndex = 0;
      _leftViewHost.ViewType = ViewerType.Document;
      //
      // _rightViewHost
      //
      _rightViewHost.Dock = DockStyle.Fill;
      _rightViewHost.Location = new Point(0, 0);
      _rightViewHost.Name = nameof(_rightViewHost);
      _rightViewHost.SelectedIndex = 0;
      _rightViewHost.Size = new Size(392, 561);
      _rightViewHost.TabIndex = 0;
      _rightViewHost.ViewType = ViewerType.Tool;
      //
      // MainForm
      //
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(884, 632);
      this.Controls.Add(_mainToolStripContainer);
      // The window icon is read from the form's resource manager under the key $this.Icon.
      this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
      this.Name = nameof(MainForm);
      this.Text = "";
      // Moving the fill-docked container to z-order index 0 makes WinForms dock it last, after any
      // other docked controls, so it fills only the space they leave.
      this.Controls.SetChildIndex(_mainToolStripContainer, 0);
      _mainToolStripContainer.ContentPanel.ResumeLayout(false);
      _mainToolStripContainer.ResumeLayout(false);
      _mainToolStripContainer.PerformLayout();
      _mainSplitter.Panel1.ResumeLayout(false);
      _mainSplitter.Panel2.ResumeLayout(false);
      _mainSplitter.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
