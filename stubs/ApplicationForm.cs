// Stand-in for the maker's Windows Forms application shell: the main form base with its menus,
// toolbars, status bar, document handling and view hosts, and the application start-up.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms.Commands;

namespace Cyotek.ApplicationServices.Windows.Forms
{
  public class ApplicationForm : Form, IApplication, IToolbarCollection
  {
    private readonly Dictionary<string, Action<string>> _dropHandlers = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);

    private readonly MenuStrip _menuStrip = new MenuStrip();

    private readonly ToolStripStatusLabel _statusLabel = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };

    private object _document;

    private string _documentText;

    private bool _isDirty;

    public ApplicationForm()
    {
      this.StatusStrip.Items.Add(_statusLabel);
      this.Controls.Add(this.StatusStrip);
      this.Controls.Add(_menuStrip);
      this.MainMenuStrip = _menuStrip;
      this.MainMenu = new CommandItems(_menuStrip.Items);
      this.StatusBar = new CommandItems(this.StatusStrip.Items);
      this.AllowDrop = true;
    }

    public event EventHandler DocumentChanged;

    public IApplication Application => this;

    public IMenuCollection ContextMenus { get; } = new MenuCollection();

    public object Document
    {
      get { return _document; }
      set
      {
        _document = value;
        this.DocumentChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public string FileName { get; private set; }

    public bool IsDirty
    {
      get { return _isDirty; }
      set
      {
        _isDirty = value;
        this.UpdateCaption();
      }
    }

    public IMenu MainMenu { get; }

    public ApplicationSettings Settings => ServiceManager.Current.Settings;

    public ImageList SmallImageList { get; } = new ImageList();

    public IToolbar StatusBar { get; }

    public StatusStrip StatusStrip { get; } = new StatusStrip();

    public ToolStripContainer ToolStripContainer { get; set; }

    public IToolbarCollection Toolbars => this;

    protected string DocumentText
    {
      set
      {
        _documentText = value;
        this.UpdateCaption();
      }
    }

    protected string[] DroppedFiles { get; private set; }

    protected string StatusText
    {
      set { _statusLabel.Text = value; }
    }

    public void ActivateView(ViewBase view)
    {
      if (!(view.Parent is TabPage page))
      {
        page = new TabPage(view.Text);
        view.Dock = DockStyle.Fill;
        page.Controls.Add(view);
        FindHosts(this).First(host => host.ViewType == view.ViewType).TabPages.Add(page);
      }

      ((TabControl)page.Parent).SelectedTab = page;
      ServiceManager.Current.ViewerManager.ActiveView = view;
    }

    IToolbar IToolbarCollection.Add(string name)
    {
      ToolStrip toolStrip = new ToolStrip { Name = name, Dock = DockStyle.Top };
      Control.ControlCollection controls = this.ToolStripContainer.ContentPanel.Controls;

      // Each toolbar goes below those before it, above the content.
      controls.Add(toolStrip);
      controls.SetChildIndex(toolStrip, 1);

      return new CommandItems(toolStrip.Items);
    }

    public void NewFile()
    {
      if (this.NewFileCore())
      {
        this.FileName = null;
        this.IsDirty = false;
      }
    }

    public void OpenFile(string fileName)
    {
      if (this.OpenFileCore(fileName) == OpenFileResult.OpenExisting)
      {
        this.FileName = fileName;
        this.IsDirty = false;
      }
    }

    public void ReloadSettings() => this.OnSettingsReloaded();

    public void SaveFile(string fileName)
    {
      if (this.SaveFileCore(fileName))
      {
        this.FileName = fileName;
        this.IsDirty = false;
      }
    }

    protected void BindSplitter(System.Windows.Forms.SplitContainer splitter)
    {
      if (int.TryParse(SettingsKey.DefaultSettings.GetString(splitter.Name, null), out int distance))
      {
        splitter.SplitterDistance = distance;
      }

      splitter.SplitterMoved += (sender, e) => SettingsKey.DefaultSettings.SaveSetting(splitter.Name, splitter.SplitterDistance);
    }

    // Asks whether to save a dirty document; returns false when the user cancels or the save does
    // not happen.
    protected bool ConfirmCloseFile()
    {
      bool result = true;

      if (this.IsDirty)
      {
        switch (MessageBox.Show(this, "Save changes to " + _documentText + "?", ServicesApplication.Title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
        {
          case DialogResult.Yes:
            ServiceManager.Current.CommandManager[typeof(SaveFileCommand)].Execute();
            result = !this.IsDirty;
            break;

          case DialogResult.Cancel:
            result = false;
            break;
        }
      }

      return result;
    }

    protected virtual void InitializeDefaultTools(ExternalToolsCollection tools) { }

    protected virtual bool NewFileCore() => true;

    protected override void OnDragDrop(DragEventArgs drgevent)
    {
      CancelEventArgs e = new CancelEventArgs();

      base.OnDragDrop(drgevent);
      this.DroppedFiles = (string[])drgevent.Data.GetData(DataFormats.FileDrop);
      this.OnFilesDropped(e);

      if (!e.Cancel)
      {
        foreach (string fileName in this.DroppedFiles)
        {
          if (_dropHandlers.TryGetValue(Path.GetExtension(fileName).TrimStart('.'), out Action<string> handler))
          {
            handler(fileName);
          }
        }
      }
    }

    protected override void OnDragEnter(DragEventArgs drgevent)
    {
      base.OnDragEnter(drgevent);
      drgevent.Effect = drgevent.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    protected virtual void OnFilesDropped(CancelEventArgs e) { }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      e.Cancel = !this.ConfirmCloseFile();
      base.OnFormClosing(e);
    }

    // Runs once the services are initialized: loads the external tools, then opens the file named
    // on the command line, or a new document.
    protected virtual void OnFormInitialized(EventArgs e)
    {
      ExternalToolsCollection tools = ExternalToolsCollection.Load();

      if (tools == null)
      {
        tools = new ExternalToolsCollection();
        this.InitializeDefaultTools(tools);
      }

      this.OnToolsInitialized(tools);
      ServiceManager.Current.AddService(tools);

      if (CommandLineTokenizer.DefaultArguments.Length != 0)
      {
        this.OpenFile(CommandLineTokenizer.DefaultArguments[0]);
      }
      else
      {
        this.NewFile();
      }
    }

    protected virtual void OnSettingsReloaded() { }

    protected virtual void OnToolsInitialized(ExternalToolsCollection configuration) { }

    protected virtual OpenFileResult OpenFileCore(string fileName) => OpenFileResult.Cancel;

    protected void RegisterFileDropHandler(string extension, Action<string> handler) => _dropHandlers[extension] = handler;

    protected void ResetStatus() => this.StatusText = string.Empty;

    protected virtual bool SaveFileCore(string fileName) => false;

    protected void SetStatus(string text) => this.StatusText = text;

    internal void Initialize() => this.OnFormInitialized(EventArgs.Empty);

    private static IEnumerable<TabbedViewHost> FindHosts(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => c is TabbedViewHost host ? new[] { host } : FindHosts(c));

    private void UpdateCaption() => this.Text = _documentText + (_isDirty ? "*" : string.Empty) + " - " + ServicesApplication.Title;
  }

  public static class ServicesApplication
  {
    public static string StartupDirectory => AppDomain.CurrentDomain.BaseDirectory;

    public static string Title { get; private set; }

    public static void Initialize(StartupMode mode, ApplicationSettings settings)
    {
      ServiceManager.Current = new ServiceManager { Settings = settings };
      ServiceManager.Current.AddService<ICommandManager>(new CommandManager());
      ServiceManager.Current.AddService<IViewerManager>(new ViewerManager());
      ServiceManager.Current.AddService(new MostRecentlyUsed());
    }

    public static void Initialize(Type formType, StartupMode mode, ApplicationSettings settings, string title, bool enableVisualStyles, Action initializeServices)
    {
      ApplicationForm form;

      Initialize(mode, settings);
      Title = title;

      if (enableVisualStyles)
      {
        System.Windows.Forms.Application.EnableVisualStyles();
      }

      form = (ApplicationForm)Activator.CreateInstance(formType);
      ServiceManager.Current.AddService<IApplication>(form);
      initializeServices();
      form.Initialize();
      System.Windows.Forms.Application.Run(form);
    }

    public static void InstallNativeSearchDirectory() => Environment.SetEnvironmentVariable("PATH", StartupDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
  }

  // A view shown in a TabbedViewHost; the edit commands act on the active one.
  public class ViewBase : UserControl
  {
    public ViewerType ViewType { get; protected set; } = ViewerType.Tool;

    public virtual void ClearSelection() { }

    public virtual void Copy() { }

    public virtual void Delete() { }

    public virtual void RefreshView() { }

    public virtual void SelectAll() { }

    protected override void OnEnter(EventArgs e)
    {
      base.OnEnter(e);
      ServiceManager.Current.ViewerManager.ActiveView = this;
    }
  }

  public class TabbedViewHost : TabControl
  {
    public ViewerType ViewType { get; set; }
  }

  public class CommandToolStripContainer : ToolStripContainer { }

  public class CommandToolStripStatusLabel : ToolStripStatusLabel { }

  public static class ContentDialog
  {
    public static DialogResult Show(string title, Control content)
    {
      using (Form form = new Form { Text = title, Size = new Size(520, 420), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false, MinimizeBox = false })
      {
        FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        buttons.Controls.AddRange(new Control[] { cancel, ok });
        content.Dock = DockStyle.Fill;
        form.Controls.Add(content);
        form.Controls.Add(buttons);
        form.AcceptButton = ok;
        form.CancelButton = cancel;

        return form.ShowDialog();
      }
    }
  }

  internal class MenuCollection : Dictionary<string, ContextMenuStrip>, IMenuCollection
  {
    public IMenu Add(string name)
    {
      ContextMenuStrip menu = new ContextMenuStrip { Name = name };

      this[name] = menu;

      return new CommandItems(menu.Items);
    }
  }

  // Builds menu, toolbar and status bar items bound to commands: a click runs the command and its
  // checked state follows the command's.
  internal class CommandItems : IMenu, IToolbar
  {
    public CommandItems(ToolStripItemCollection items)
    {
      this.Buttons = items;
    }

    public ToolStripItemCollection Buttons { get; }

    public void AddButton(ICommand command) => this.Add(new ToolStripButton(), command, b => b.Checked = command.Checked);

    public void AddLabel(string name, string text, Image image) => this.Buttons.Add(new CommandToolStripStatusLabel { Name = name, Text = text, Image = image });

    public IMenu AddMenu(string name, string text)
    {
      ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = name };

      this.Buttons.Add(item);

      return new CommandItems(item.DropDownItems);
    }

    public void AddMenuItem(ICommand command) => this.AddMenuItem(command, Keys.None, new ToolStripMenuItem());

    public void AddMenuItem(ICommand command, Keys shortcutKeys, ToolStripMenuItem item)
    {
      item.ShortcutKeys = shortcutKeys;

      if (command == null)
      {
        this.Buttons.Add(item);
      }
      else
      {
        this.Add(item, command, i => i.Checked = command.Checked);
      }
    }

    public void AddSeparator() => this.Buttons.Add(new ToolStripSeparator());

    public void AddSplitButton(IListCommand command)
    {
      ToolStripSplitButton button = new ToolStripSplitButton(command.Text);

      foreach (object entry in command.Items)
      {
        button.DropDownItems.Add(entry.ToString(), null, (sender, e) => command.Execute(entry));
      }

      button.ButtonClick += (sender, e) => command.Execute();
      this.Buttons.Add(button);
    }

    public void AddToggleButton(ICommand command) => this.AddButton(command);

    public void AddToggleMenu(ICommand command) => this.AddMenuItem(command);

    private void Add<T>(T item, ICommand command, Action<T> updateChecked) where T : ToolStripItem
    {
      item.Text = command.Text;
      item.Click += (sender, e) => command.Execute();
      command.Changed += (sender, e) => updateChecked(item);
      updateChecked(item);
      this.Buttons.Add(item);
    }
  }
}
