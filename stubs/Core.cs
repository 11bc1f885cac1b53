// Stand-in for the maker's core library (settings store, plug-ins, string helpers, collections,
// exception reporting, console runner) and for the obfuscator's StringLookup and SingleInstance.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

/// <summary>
/// The obfuscator's string table cannot be had: each id is handed back as text.
/// </summary>
public static class StringLookup
{
  public static string eb(int id) => id.ToString();
}

/// <summary>
/// Plain stand-in for obfuscated start-up members; it holds no licence or trial logic.
/// </summary>
public static class SingleInstance
{
  public static bool dw() => true;

  public static void dy() { }
}

namespace Cyotek
{
  public abstract class SettingsKey
  {
    #region Properties

    public static SettingsKey DefaultSettings { get; set; }

    #endregion

    #region Methods

    public abstract string GetString(string key, string defaultValue);

    /// <summary>
    /// Stores the value as invariant text, so that the type's converter reads it back.
    /// </summary>
    public abstract void SaveSetting(string key, object value);

    #endregion
  }

  /// <summary>
  /// Settings kept under HKCU (Mono keeps its registry in files).
  /// </summary>
  public class RegistrySettingsKey : SettingsKey
  {
    #region Fields

    internal static readonly RegistryKey Key = Registry.CurrentUser.CreateSubKey(@"Software\Cyotek\Settings");

    #endregion

    #region Methods

    public override string GetString(string key, string defaultValue) => Key.GetValue(key, defaultValue) as string ?? defaultValue;

    public override void SaveSetting(string key, object value) => Key.SetValue(key, TypeDescriptor.GetConverter(value).ConvertToInvariantString(value));

    #endregion
  }

  public static class Session
  {
    public static void Save() => RegistrySettingsKey.Key.Flush();
  }

  public static class CommandLineTokenizer
  {
    public static string[] DefaultArguments { get; set; } = Environment.GetCommandLineArgs().Skip(1).ToArray();
  }

  public static class PluginManager
  {
    #region Properties

    internal static List<string> AssemblyPaths { get; } = new List<string>();

    public static List<Assembly> Assemblies { get; } = new List<Assembly>();

    #endregion

    #region Methods

    /// <summary>
    /// Adds a folder searched for the dependencies of plug-in assemblies.
    /// </summary>
    public static void AddAssemblyPath(string path)
    {
      if (AssemblyPaths.Count == 0)
      {
        AppDomain.CurrentDomain.AssemblyResolve += (s, e) => AssemblyPaths.Select(p => Path.Combine(p, new AssemblyName(e.Name).Name + ".dll")).Where(File.Exists).Select(Assembly.LoadFrom).FirstOrDefault();
      }

      AssemblyPaths.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
    }

    #endregion
  }

  /// <summary>
  /// Creates each public T found in the assemblies of a folder and of the program.
  /// </summary>
  public class PluginManager<T> : Collection<T>
  {
    public void Load(string path)
    {
      List<Assembly> assemblies;

      path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
      assemblies = new List<Assembly> { typeof(T).Assembly };

      if (Directory.Exists(path))
      {
        foreach (string fileName in Directory.GetFiles(path, "*.dll"))
        {
          try
          {
            Assembly assembly = Assembly.LoadFrom(fileName);

            if (assembly.GetExportedTypes().Any(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract))
            {
              assemblies.Add(assembly);

              if (!PluginManager.Assemblies.Contains(assembly))
              {
                PluginManager.Assemblies.Add(assembly);
              }
            }
          }
          catch (Exception)
          {
            // not a plug-in assembly
          }
        }
      }

      foreach (Type type in assemblies.SelectMany(a => a.GetExportedTypes()))
      {
        if (typeof(T).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && this.All(i => i.GetType() != type))
        {
          this.Add((T)Activator.CreateInstance(type));
        }
      }
    }
  }

  public static class EnumExtensions
  {
    public static bool TryParse<T>(string value, out T result) where T : struct => Enum.TryParse(value, out result) && Enum.IsDefined(typeof(T), result);
  }

  public static class StringExtensions
  {
    /// <summary>
    /// Replaces each field name enclosed in the delimiters by its value; unknown names stay.
    /// </summary>
    public static string MailMerge(string value, IDictionary<string, string> fields, string left, string right)
    {
      foreach (KeyValuePair<string, string> field in fields)
      {
        value = value.Replace(left + field.Key + right, field.Value);
      }

      return value;
    }
  }
}

namespace Cyotek.IO
{
  public static class Path
  {
    public static string TemporaryPath { get; set; }
  }
}

namespace Cyotek.Collections
{
  public enum ChangeType
  {
    ItemAdded,
    ItemRemoved,
    CollectionReset
  }

  public class ObservableCollectionChangedEventArgs<T> : EventArgs
  {
    public ObservableCollectionChangedEventArgs(ChangeType changeType, T item)
    {
      this.ChangeType = changeType;
      this.Item = item;
    }

    public ChangeType ChangeType { get; }

    public T Item { get; }
  }

  public class ObservableCollection<T> : Collection<T>
  {
    #region Events

    public event EventHandler<ObservableCollectionChangedEventArgs<T>> CollectionChanged;

    #endregion

    #region Methods

    public void AddRange(IEnumerable<T> items)
    {
      foreach (T item in items)
      {
        this.Add(item);
      }
    }

    protected override void ClearItems()
    {
      base.ClearItems();
      this.CollectionChanged?.Invoke(this, new ObservableCollectionChangedEventArgs<T>(ChangeType.CollectionReset, default(T)));
    }

    protected override void InsertItem(int index, T item)
    {
      base.InsertItem(index, item);
      this.CollectionChanged?.Invoke(this, new ObservableCollectionChangedEventArgs<T>(ChangeType.ItemAdded, item));
    }

    protected override void RemoveItem(int index)
    {
      T item = this[index];

      base.RemoveItem(index);
      this.CollectionChanged?.Invoke(this, new ObservableCollectionChangedEventArgs<T>(ChangeType.ItemRemoved, item));
    }

    #endregion
  }
}

namespace Cyotek.ExceptionHandler
{
  public static class ExceptionManager
  {
    public static void ProcessUserException(Exception exception, string title, string message) => MessageBox.Show(message + Environment.NewLine + exception.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
  }
}

namespace Cyotek.CLI
{
  public abstract class ConsoleRunner
  {
    protected ConsoleRunner(IEnumerable<string> args)
    {
      CommandLineTokenizer.DefaultArguments = args.ToArray();
    }

    protected abstract int Main();

    public int Run() => this.Main();

    /// <summary>
    /// Prints the usage held in the program's assembly description.
    /// </summary>
    protected void WriteHelp() => Console.WriteLine(this.GetType().Assembly.GetCustomAttribute<AssemblyDescriptionAttribute>().Description);
  }
}
