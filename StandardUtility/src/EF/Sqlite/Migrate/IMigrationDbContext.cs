/*
 * Contract for contexts that upgrade their schema one version at a time, recording progress in
 * _Migrations_.
 */
using Microsoft.EntityFrameworkCore;

namespace StandardUtility.EF.Sqlite.Migrate
{
   public interface IMigrationDbContext
   {
      int MigrateToNextVersion(int currentVersion);


      int LastVersion { get; }


      DbSet<Migration> _Migrations_ { get; set; }
   }
}
