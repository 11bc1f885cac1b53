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

// The obfuscator's string table cannot be had: each id is handed back as text.
public static class StringLookup
{
  public static string eb(int id) => id.ToString();
}

// Plain stand-in for obfuscated start-up members; it holds no licence or trial logic.
public static class SingleInstance
{
  public static bool dw() => true;

  public static void dy() { }
}

namespace Cyotek
{
  public abstract class SettingsKey
  {
    public static SettingsKey DefaultSettings { get; set; }

    public abstract string GetString(string key, string defaultValue);

    public abstract void SaveSetting(string key, object value);
  }

  public class RegistrySettingsKey : SettingsKey
  {
    internal static readonly RegistryKey Key = Registry.CurrentUser.CreateSubKey(@"Software\Cyotek\Settings");

    public override string GetString(string key, string defaultValue) => Key.GetValue(key, defaultValue) as string ?? defaultValue;

    public override void SaveSetting(string key, object value) => Key.SetValue(key, TypeDescriptor.GetConverter(value).ConvertToInvariantString(value));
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
    internal static List<string> AssemblyPaths { get; } = new List<string>();

    public static List<Assembly> Assemblies { get; } = new List<Assembly>();

    public static void AddAssemblyPath(string path)
    {
      if (AssemblyPaths.Count == 0)
      {
        AppDomain.CurrentDomain.AssemblyResolve += (s, e) => AssemblyPaths.Select(p => Path.Combine(p, new AssemblyName(e.Name).Name + ".dll")).Where(File.Exists).Select(Assembly.LoadFrom).FirstOrDefault();
      }

      AssemblyPaths.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
    }
  }

  // Creates each public T found in the assemblies of a folder and of the program.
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
    public event EventHandler<ObservableCollectionChangedEventArgs<T>> CollectionChanged;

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

    protected void WriteHelp() => Console.WriteLine(this.GetType().Assembly.GetCustomAttribute<AssemblyDescriptionAttribute>().Description);
  }
}
