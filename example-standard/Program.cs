/*
 * Runs the library on its own, step by step. It writes a connection settings file in a working
 * folder, then opens a versioned SQLite database through the factory and prints its stored
 * version. Finally it round-trips one Setting object through the JSON serializer in memory and
 * through the XML serializer via a file.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using StandardUtility;
using StandardUtility.EF.Sqlite;
using StandardUtility.EF.Sqlite.Migrate;
using StandardUtility.Serializer;

namespace StandardUtility.Example
{
   /// <summary>
   /// A versioned database of one table: version 1 is the schema EnsureCreated makes.
   /// </summary>
   public class ExampleContext : DbContext, IMigrationDbContext
   {
      public ExampleContext(DbContextOptions<ExampleContext> options) : base(options)
      { }

      public DbSet<Migration> _Migrations_ { get; set; }

      /// <summary>
      /// With the last version at 1, a new database needs no migration step, so
      /// MigrateToNextVersion only moves the count up by one.
      /// </summary>
      public int LastVersion => 1;

      public int MigrateToNextVersion(int currentVersion)
      {
         return currentVersion + 1;
      }
   }

   public class Setting
   {
      public string Name { get; set; }
      public int Value { get; set; }
   }

   public static class Program
   {
      /// <summary>
      /// Works in the given folder, or a folder under the temporary path: the factory keeps
      /// appsettings.json and DB.db in the software path, the working folder here.
      /// </summary>
      public static void Main(string[] args)
      {
         string folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "standard-utility-example");
         Directory.CreateDirectory(folder);
         Directory.SetCurrentDirectory(folder);

         var factory = new SqliteContextFactory<ExampleContext>();
         // Create reads its connection from this file, so the file is written first.
         string settings = factory.CreateConnectionFileConfig();
         Console.WriteLine($"Connection settings written to {Path.GetFullPath(settings)}: {File.ReadAllText(settings)}");
         Console.WriteLine($"Connection settings usable: {factory.CheckConnectionString()}");
         using (ExampleContext context = factory.Create())
         {
            // The version shown is the highest value in the migrations table.
            Console.WriteLine($"Database {Path.GetFullPath(Path.Combine(Utility.GetSoftwarePath(), "DB.db"))} at version {context._Migrations_.Max(m => m.Version)} (last version {context.LastVersion})");
         }

         var setting = new Setting { Name = "poll interval", Value = 1000 };
         string json = JSONSerializer.Serialize(setting);
         Setting fromJson = JSONSerializer.Deserialize<Setting>(json);
         Console.WriteLine($"JSON {json} -> {fromJson.Name} = {fromJson.Value}");
         string xmlFile = Path.Combine(folder, "setting.xml");
         // The XML round trip goes through setting.xml in the same working folder.
         XMLSerializer.SerializeToFile(setting, xmlFile);
         Setting fromXml = XMLSerializer.DeserializeFromFile<Setting>(xmlFile);
         Console.WriteLine($"XML file {xmlFile} -> {fromXml.Name} = {fromXml.Value}");
      }
   }
}
