/*
 * Entity for the _Migrations_ table, whose key, Version, holds the stored schema version.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace StandardUtility.EF.Sqlite.Migrate
{
   [Table("_Migrations_")]
   public class Migration
   {
      [Key]
      public int Version { get; set; }

     
   }
}
