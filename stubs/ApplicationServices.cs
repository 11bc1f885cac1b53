// Stand-in for the maker's application services framework: services, commands, menus, toolbars,
// viewers, recently used files, presets, external tools and application settings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ExceptionHandler;

namespace Cyotek.ApplicationServices
{
  public enum StartupMode
  {
    SingleInstance,
    Administrator
  }

  public enum ViewerType
  {
    Document,
    Tool
  }

  public enum OpenFileResult
  {
    Cancel,
    OpenExisting
  }

  public class ServiceManager
  {
    public static ServiceManager Current { get; internal set; }

    public IApplication Application => this.GetService<IApplication>();

    public ICommandManager CommandManager => this.GetService<ICommandManager>();

    public ServiceContainer Container { get; } = new ServiceContainer();

    public ApplicationSettings Settings { get; internal set; }

    public IViewerManager ViewerManager => this.GetService<IViewerManager>();

    public void AddService<T>(T service)
    {
      this.RemoveService<T>();
      this.Container.AddService(typeof(T), service);
    }

    public T GetService<T>() => (T)this.Container.GetService(typeof(T));

    public void RemoveService<T>() => this.Container.RemoveService(typeof(T));
  }

  public interface IApplication
  {
    IMenuCollection ContextMenus { get; }

    IMenu MainMenu { get; }

    IToolbar StatusBar { get; }

    IToolbarCollection Toolbars { get; }

    void ActivateView(ViewBase view);
  }

  public interface IMenu
  {
    IMenu AddMenu(string name, string text);

    void AddMenuItem(ICommand command);

    void AddMenuItem(ICommand command, Keys shortcutKeys, ToolStripMenuItem item);

    void AddSeparator();

    void AddToggleMenu(ICommand command);
  }

  public interface IMenuCollection
  {
    ContextMenuStrip this[string name] { get; }

    IMenu Add(string name);
  }

  public interface IToolbar
  {
    ToolStripItemCollection Buttons { get; }

    void AddButton(ICommand command);

    void AddLabel(string name, string text, Image image);

    void AddSeparator();

    void AddSplitButton(IListCommand command);

    void AddToggleButton(ICommand command);
  }

  public interface IToolbarCollection
  {
    IToolbar Add(string name);
  }

  public interface IViewerManager
  {
    ViewBase ActiveView { get; set; }

    ViewBase this[string name] { get; }

    void RegisterAssemblies();

    void RegisterAssembly(Assembly assembly);
  }

  internal class ViewerManager : IViewerManager
  {
    private readonly List<Assembly> _assemblies = new List<Assembly>();

    private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

    private readonly Dictionary<string, ViewBase> _views = new Dictionary<string, ViewBase>();

    public ViewBase ActiveView { get; set; }

    public ViewBase this[string name]
    {
      get
      {
        if (!_views.TryGetValue(name, out ViewBase view))
        {
          _views[name] = view = (ViewBase)Activator.CreateInstance(_types[name]);
        }

        return view;
      }
    }

    public void RegisterAssemblies()
    {
      foreach (Type type in _assemblies.SelectMany(a => a.GetTypes()).Where(t => typeof(ViewBase).IsAssignableFrom(t) && !t.IsAbstract))
      {
        _types[type.Name] = type;
      }
    }

    public void RegisterAssembly(Assembly assembly) => _assemblies.Add(assembly);
  }

  public class MostRecentlyUsed
  {
    public List<string> Files { get; } = SettingsKey.DefaultSettings.GetString(nameof(MostRecentlyUsed), string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();

    public void Add(string fileName)
    {
      this.Files.Remove(fileName);
      this.Files.Insert(0, fileName);
      SettingsKey.DefaultSettings.SaveSetting(nameof(MostRecentlyUsed), string.Join("|", this.Files.Take(10)));
    }
  }

  public static class PresetManager
  {
    public static string ApplicationPresetPath { get; set; }

    public static string PresetPath { get; set; }
  }

  public static class ApplicationEnvironment
  {
    public static string CommonSettingsFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ServicesApplication.Title ?? string.Empty);

    public static string StartupPath => ServicesApplication.StartupDirectory;
  }

  // Settings read from the default settings store each time, so a reload needs no copy.
  public class ApplicationSettings
  {
    public string TempPath => this.GetValue(nameof(this.TempPath), string.Empty);

    protected T GetValue<T>(string key, T defaultValue)
    {
      string value = SettingsKey.DefaultSettings.GetString(key, null);

      return value == null ? defaultValue : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
    }
  }

  public class TempFileCollection : List<string>, IDisposable
  {
    public string TempPath { get; set; }

    public new void Clear()
    {
      this.ForEach(File.Delete);
      base.Clear();
    }

    public void Dispose() => this.Clear();
  }

  public class ExternalTool
  {
    public string Arguments { get; set; }

    public string Command { get; set; }

    public string InitialDirectory { get; set; }

    public string Title { get; set; }

    public override string ToString() => this.Title;
  }

  public class ExternalToolsCollection : List<ExternalTool>
  {
    private const string SettingName = "ExternalTools";

    private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(ExternalTool[]));

    public IDictionary<string, string> ArgumentVariables { get; set; }

    public IDictionary<string, string> InitialDirectoryVariables { get; set; }

    public Func<string, string> ProcessCommandLineFunction { get; set; }

    public static void AddDefaultVariables(IDictionary<string, string> fields)
    {
      fields["SettingsDirectory"] = ApplicationEnvironment.CommonSettingsFolder;
      fields["InstallationDirectory"] = ApplicationEnvironment.StartupPath;
    }

    internal static ExternalToolsCollection Load()
    {
      string xml = SettingsKey.DefaultSettings.GetString(SettingName, null);
      ExternalToolsCollection tools = null;

      if (xml != null)
      {
        tools = new ExternalToolsCollection();
        tools.AddRange((ExternalTool[])_serializer.Deserialize(new StringReader(xml)));
      }

      return tools;
    }

    public void Run(ExternalTool tool)
    {
      Func<string, string> translate = this.ProcessCommandLineFunction ?? (s => s);

      try
      {
        Process.Start(new ProcessStartInfo(translate(tool.Command), translate(tool.Arguments)) { WorkingDirectory = translate(tool.InitialDirectory) ?? string.Empty, UseShellExecute = false });
      }
      catch (Exception ex)
      {
        ExceptionManager.ProcessUserException(ex, tool.Title, tool.Command);
      }
    }

    internal void Save()
    {
      StringWriter writer = new StringWriter();

      _serializer.Serialize(writer, this.ToArray());
      SettingsKey.DefaultSettings.SaveSetting(SettingName, writer.ToString());
    }
  }
}

namespace Cyotek.ApplicationServices.ResourceManager
{
  public static class ResourceManager
  {
    public static string ApplicationPath { get; set; }

    public static string UserPath { get; set; }
  }
}

namespace Cyotek.ApplicationServices.Commands
{
  public interface ICommand
  {
    event EventHandler Changed;

    bool Checked { get; }

    string Text { get; }

    void Execute();
  }

  // A command that also offers a list of entries, each run by Execute(item).
  public interface IListCommand : ICommand
  {
    IEnumerable<object> Items { get; }

    void Execute(object item);
  }

  public interface ICommandManager
  {
    ICommand this[Type type] { get; }

    void Add(ICommand command);

    void RegisterAssemblies();

    void RegisterAssembly(Assembly assembly);
  }

  internal class CommandManager : ICommandManager
  {
    private readonly List<Assembly> _assemblies = new List<Assembly>();

    private readonly Dictionary<Type, ICommand> _commands = new Dictionary<Type, ICommand>();

    public ICommand this[Type type] => _commands[type];

    public void Add(ICommand command) => _commands[command.GetType()] = command;

    // Creates every command type of the registered assemblies that has a parameterless constructor
    // and is not added yet.
    public void RegisterAssemblies()
    {
      foreach (Type type in _assemblies.SelectMany(a => a.GetTypes()))
      {
        if (typeof(ICommand).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && !_commands.ContainsKey(type))
        {
          this.Add((ICommand)Activator.CreateInstance(type));
        }
      }
    }

    public void RegisterAssembly(Assembly assembly) => _assemblies.Add(assembly);
  }

  public abstract class Command : ICommand
  {
    protected Command(string text)
    {
      this.Text = text;
    }

    public event EventHandler Changed;

    public virtual bool Checked => false;

    public string Text { get; }

    protected static ApplicationForm Form => (ApplicationForm)ServiceManager.Current.Application;

    protected static ViewBase ActiveView => ServiceManager.Current.ViewerManager.ActiveView;

    public abstract void Execute();

    protected void OnChanged() => this.Changed?.Invoke(this, EventArgs.Empty);
  }

  public class ToggleCommand : Command
  {
    private bool _checked;

    public ToggleCommand(string text, bool isChecked = false)
      : base(text)
    {
      _checked = isChecked;
    }

    public override bool Checked => _checked;

    public override void Execute()
    {
      _checked = !_checked;
      this.OnChanged();
    }
  }
}
