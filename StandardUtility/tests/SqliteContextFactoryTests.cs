/*
 * Tests the SQLite context factory with VersionedContext, a context whose last version comes from
 * the static Target and whose migration step records each starting version in the static Steps
 * list. The first test writes the settings file and lets Create build DB.db stamped at the last
 * version. It then rewinds the stamp to 1 and checks that CreateDbContext migrates one version at
 * a time up to Target. The second test checks that unusable settings are refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using StandardUtility.EF.Sqlite;
using StandardUtility.EF.Sqlite.Migrate;
using Xunit;

namespace StandardUtility.Tests
{
    public class VersionedContext : DbContext, IMigrationDbContext
    {
        /// <summary>
        /// These are static because the factory builds its own instances, so a test sets Target and
        /// clears Steps before asking for a context.
        /// </summary>
        public static int Target = 1;
        public static readonly List<int> Steps = new List<int>();

        public VersionedContext() { }
        public VersionedContext(DbContextOptions<VersionedContext> options) : base(options) { }

        public DbSet<Migration> _Migrations_ { get; set; }
        public int LastVersion => Target;

        /// <summary>
        /// Going from version 1 to a Target of 3 calls this twice, first with 1 and then with 2,
        /// each call returning the next version.
        /// </summary>
        public int MigrateToNextVersion(int currentVersion)
        {
            Steps.Add(currentVersion);
            return currentVersion + 1;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // UseSqlite applies only when the factory has not already configured the options.
            if (!optionsBuilder.IsConfigured) optionsBuilder.UseSqlite();
        }
    }

    /// <summary>
    /// The factory reads and writes appsettings.json in the software path, the working folder here.
    /// </summary>
    [Collection("working folder")]
    public class SqliteContextFactoryTests
    {
        [Fact]
        public void CreatesStampsAndStepsUpTheDatabase()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string previous = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                var factory = new SqliteContextFactory<VersionedContext>();
                // Settings count as unusable until the file is written; the writer returns the
                // settings path relative to the working folder.
                Assert.False(factory.CheckConnectionString());
                string settings = factory.CreateConnectionFileConfig();
                Assert.Equal(Path.Combine(".", "appsettings.json"), settings);
                Assert.True(factory.CheckConnectionString());

                VersionedContext.Target = 3;
                VersionedContext.Steps.Clear();
                // A new database is stamped at the last version with no migration steps; the stamp
                // is then rewound to 1, so the next open finds an older database.
                using (var created = factory.Create())
                {
                    Assert.Equal(3, created._Migrations_.Single().Version);
                    created._Migrations_.RemoveRange(created._Migrations_);
                    created._Migrations_.Add(new Migration { Version = 1 });
                    created.SaveChanges();
                }
                Assert.Empty(VersionedContext.Steps);
                Assert.True(File.Exists(Path.Combine(folder, "DB.db")));

                using (var migrated = factory.CreateDbContext(new string[0]))
                {
                    Assert.Equal(new[] { 1, 2 }, VersionedContext.Steps);
                    Assert.Equal(3, migrated._Migrations_.Single().Version);
                }
            }
            finally
            {
                // The working folder is restored in finally, so other tests in the "working
                // folder" collection do not run in the temporary folder.
                Directory.SetCurrentDirectory(previous);
            }
        }

        [Fact]
        public void UnusableSettingsAreRefused()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            var factory = new SqliteContextFactory<VersionedContext>();
            string bad = Path.Combine(folder, "bad.json");
            File.WriteAllText(bad, "not json");
            // A settings file that is not JSON counts as unusable.
            Assert.False(factory.CheckConnectionString(bad));

            string empty = factory.CreateConnectionFileConfig(" ", Path.Combine(folder, "appsettings.json"));
            File.WriteAllText(empty, "{\"Connection\":\"\"}");
            string previous = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                // An empty Connection value in the settings file makes Create throw
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => factory.Create());
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
            }

            // DBConnection uses the given connection string exactly as passed.
            using (var context = factory.DBConnection<VersionedContext>("Data Source=other.db"))
            {
                Assert.Equal("Data Source=other.db", context.Database.GetDbConnection().ConnectionString);
            }
        }
    }
}
