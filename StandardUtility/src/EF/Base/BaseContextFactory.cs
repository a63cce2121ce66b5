/*
 * Builds a DbContext from a connection string stored as JSON in appsettings.json under the
 * software path. The design-time entry point and the parameterless Create both read that file into
 * ConnectionString. They then pass its Connection value to the subclass's Create(string), which
 * owns provider setup. MigrateExec and CreateExec are hooks that subclasses call or override to
 * bring the schema up to date.
 */
using System;
using System.IO;
using StandardUtility.Serializer;
using StandardUtility.EF.Sqlite.Migrate;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;


namespace StandardUtility.EF.Base
{
 /// <summary>
 /// Shape of appsettings.json as read here: one object whose Connection member holds the connection
 /// string.
 /// </summary>
 [Serializable]
  public class ConnectionString
   {
      public string Connection { get; set; }
   }

   public abstract class BaseContextFactory<TContext>: IDesignTimeDbContextFactory<TContext> where TContext : DbContext
   {
      #region implementation of IDesignTimeDbContextFactory<TContext>

      public TContext CreateDbContext(string[] args)
      {
         var environmentName = Environment.GetEnvironmentVariable("Hosting:Environment");
         var basePath = Utility.GetSoftwarePath(); 
         return Create(basePath, environmentName);
      }

      public TContext Create()
      {
         var environmentName = Environment.GetEnvironmentVariable("Hosting:Environment");
         var basePath = Utility.GetSoftwarePath();  
         return Create(basePath, environmentName);
      }


      /// <summary>
      /// Returns false for a missing file before any read, since reading a missing file would
      /// throw. A file that exists but fails to parse also gives false, because the deserializer
      /// then returns null.
      /// </summary>
      public bool CheckConnectionString(string fullPath = "")
      {
         if (string.IsNullOrWhiteSpace(fullPath))
         {
            fullPath = System.IO.Path.Combine(Utility.GetSoftwarePath(), "appsettings.json");
         }

         return File.Exists(fullPath) && JSONSerializer.DeserializeFromFile<ConnectionString>(fullPath) != null ;
      }

      private TContext Create(string basePath, string environmentName)
      {
         ConnectionString cns = JSONSerializer.DeserializeFromFile<ConnectionString>(Path.Combine(basePath, "appsettings.json"));
         // An unparseable file gives a null result, and that and an empty Connection both end in
         // the exception below. A missing file throws from the read itself first.
         if (cns == null || string.IsNullOrWhiteSpace(cns.Connection))
         {
            throw new InvalidOperationException("Could not find a connection string named '(default)'.");
         }

         return Create(cns.Connection);
      }
      #endregion

      public abstract string CreateConnectionFileConfig(string connectionStrng, string path ="");

      protected abstract TContext Create(string connectionString); 

      protected virtual void MigrateExec(TContext dbContext)
      {
         dbContext.Database.Migrate();
      }

      protected virtual void CreateExec(TContext dbContext)
      {
         dbContext.Database.EnsureCreated();
      }

   }
}
