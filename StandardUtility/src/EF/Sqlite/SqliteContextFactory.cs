/*
 * Creates SQLite-backed contexts and keeps their schema version current. Create builds options,
 * constructs TContext by reflection, then runs CreateExec before MigrateExec. A newly created
 * database is stamped with LastVersion, so the migration loop finds nothing to do, while an
 * existing one is stepped up from its stored version. GetCurrentVersion reads the stored version
 * from _Migrations_ and SaveVersion writes it.
 */
using System;
using System.Linq;
using System.Reflection;
using StandardUtility.EF.Base;
using Microsoft.EntityFrameworkCore;
using StandardUtility.EF.Sqlite.Migrate;
using StandardUtility.Serializer;


namespace StandardUtility.EF.Sqlite
{
   public class SqliteContextFactory<TContext> : BaseContextFactory<TContext>  where TContext : DbContext
   {

      #region overrides of BaseContextFactory<TContext>

      protected override TContext Create(string connectionString)
      {
         if (string.IsNullOrEmpty(connectionString))
         {
            throw new ArgumentException(
                 $"{nameof(connectionString)} is null or empty.",
                 nameof(connectionString));
         }


         var optionsBuilder = new DbContextOptionsBuilder<TContext>();
         optionsBuilder.UseSqlite(connectionString);

         // TContext needs a public constructor taking exactly DbContextOptions<TContext>, the
         // runtime type of Options. Otherwise GetConstructor returns null and Invoke fails.
         TContext dbContext = (TContext)typeof(TContext).GetTypeInfo().GetConstructor(new[]
              {
                optionsBuilder.Options.GetType()}).Invoke(new object[] { optionsBuilder.Options });
        


         CreateExec(dbContext);

         if (dbContext is IMigrationDbContext)
         {
            MigrateExec(dbContext);
         }
         return dbContext;


      }


      protected override void MigrateExec(TContext dbContext)
      {
         int nextVersion = 0;
         int last = (dbContext as IMigrationDbContext).LastVersion;
         int current = GetCurrentVersion(dbContext as IMigrationDbContext);

         // Each pass must return a higher version, or the loop never ends. Example: with stored 2
         // and LastVersion 4, it calls MigrateToNextVersion(2), saves the result 3 and rereads 3,
         // then migrates from 3 to 4 and stops. An existing database with an empty table starts
         // from -1.
         while (current < last)
         {
            nextVersion = (dbContext as IMigrationDbContext).MigrateToNextVersion(current);
            SaveVersion(dbContext, nextVersion);
            current = GetCurrentVersion(dbContext as IMigrationDbContext);
         }
      }


      protected override void CreateExec(TContext dbContext)
      {
         // EnsureCreated is true only when it built the database just now, so an existing database
         // keeps its stored version.
         var isCreate = dbContext.Database.EnsureCreated();

         if (isCreate && dbContext is IMigrationDbContext)
         {
            SaveVersion(dbContext, (dbContext as IMigrationDbContext).LastVersion);
         }
      }
      #endregion

      #region Public Method

      /// <summary>
      /// Keeps one row holding the current version. An existing row is removed and a new one added,
      /// rather than changing Version in place, because EF Core does not allow a key value to be
      /// modified.
      /// </summary>
      private void SaveVersion(DbContext dbContext, int version)
      {
         var current = GetCurrentVersion(dbContext as IMigrationDbContext);
         if (current == -1)
         {
            StandardUtility.EF.Sqlite.Migrate.Migration Migration = new StandardUtility.EF.Sqlite.Migrate.Migration()
            { Version = version };

            (dbContext as IMigrationDbContext)._Migrations_.Add(Migration);
         }
         else
         {
            var existing = (dbContext as IMigrationDbContext)._Migrations_.First();
            (dbContext as IMigrationDbContext)._Migrations_.Remove(existing);
            (dbContext as IMigrationDbContext)._Migrations_.Add(new StandardUtility.EF.Sqlite.Migrate.Migration() { Version = version });
         }

         dbContext.SaveChanges();
      }


      private int GetCurrentVersion(IMigrationDbContext dbContext)
      {
         int res = -1;

         var query = dbContext
             ._Migrations_
             .Where(x => x != null);

         // Max on an empty set throws, so the count check maps an empty table to -1.
         if (query.Count() > 0)
         {
            res = query.Max(x => x.Version);
         }
         return res;
      }


      public T DBConnection<T>(string connString) where T: DbContext
      {

         // T needs a public parameterless constructor. The connection string is then set on
         // whatever connection the context's own configuration supplies.
         T t = (T)typeof(T).GetTypeInfo().GetConstructor(new Type[] { }).
                      Invoke(new object[] { });


         t.Database.GetDbConnection().ConnectionString = connString;

         return t;
      }

       public override string CreateConnectionFileConfig(string connectionStrng = "", string fullPath = "")
      {
         try
         {
          if (string.IsNullOrWhiteSpace(fullPath))
         {
            fullPath = System.IO.Path.Combine(Utility.GetSoftwarePath(), "appsettings.json");
         }

         if (string.IsNullOrWhiteSpace(connectionStrng))
         {
            // Example: on Linux this yields Data Source=./DB.db, relative to the working
            // directory.
            connectionStrng = $"Data Source={System.IO.Path.Combine(Utility.GetSoftwarePath(), "DB.db")}";
         }

         JSONSerializer.SerializeToFile(new ConnectionString()
         {
           Connection = connectionStrng
         }, fullPath);

         return fullPath;
         }
         catch(Exception e)
         {
            throw e;
         }
      }


      #endregion


   }

}
