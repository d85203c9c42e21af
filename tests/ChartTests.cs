/*
 * Builds a fresh SQLite database of vwreg rows for each test and checks the chart HTML that
 * aprc_retornar_graf05 returns for an area type and a chart name. CreateDatabase runs first and
 * points the GX_CONNECTION_DEFAULT variable at the new file, then Chart runs the procedure and
 * hands back its output. The tests check which rows become series, the order of categories and
 * points, the link on each point, null and quoted values, and the empty result when nothing
 * matches.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

namespace GeneXus.Programs
{
   public class ChartTests
   {
      /// <summary>
      /// Four rows have area type OBR, two for Norte (#f00) and two for Sur (#0f0), each pair
      /// listed with Feb before Ene; the fifth row (VIA, Este) must not appear. The first test
      /// expects Ene before Feb, so the output does not follow insertion order.
      /// </summary>
      private const string Rows = "('E1',2,20,'Feb',2,'OBR','Norte','#f00'),('E1',1,10,'Ene',1,'OBR','Norte','#f00'),"
                                + "('E2',2,7,'Feb',2,'OBR','Sur','#0f0'),('E2',1,5,'Ene',1,'OBR','Sur','#0f0'),('E3',3,99,'Mar',3,'VIA','Este','#00f')" ;

      private static void CreateDatabase( string rows )
      {
         // A file named by a new GUID keeps each test's rows apart from earlier runs and from the
         // other tests.
         string connectionString = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
         using ( SqliteConnection connection = new SqliteConnection(connectionString) )
         {
            connection.Open();
            SqliteCommand command = connection.CreateCommand();
            // The schema comes from vwreg.sql in the test output folder, and the given row
            // literals are appended to it as one INSERT.
            command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "vwreg.sql")) + "INSERT INTO vwreg VALUES " + rows;
            command.ExecuteNonQuery();
         }
         // The variable is process-wide, so each call repoints the store for every later procedure
         // run. The stub strips the GX_CONNECTION_ prefix and looks store names up
         // case-insensitively, so DEFAULT here matches the lookup of Default.
         Environment.SetEnvironmentVariable("GX_CONNECTION_DEFAULT", connectionString);
      }

      private static string Chart( string tipoAreaGraf ,
                                   string grafNom )
      {
         string html;
         new aprc_retornar_graf05().execute(tipoAreaGraf, grafNom, out html);
         return html ;
      }

      [Fact]
      public void ChartsTheStatesOfTheAreaTypeByMonth( )
      {
         CreateDatabase(Rows);
         string html = Chart("OBR", "graf1");
         Assert.StartsWith("<div id=\"graf1\"", html);
         Assert.Contains("Highcharts.chart('graf1'", html);
         Assert.Contains("colors: ['#f00','#0f0']", html);
         Assert.Contains("categories: ['Ene','Feb']", html);
         // Tracing row ('E1',1,10,'Ene',1,'OBR','Norte','#f00') gives
         // {y:10,url:'wplpg.aspx?graf1,,0,1,OBR,E1'}. The url carries the chart name, the month
         // number, the area type and the row's code.
         Assert.Contains("series: [{name:'Norte',data:[{y:10,url:'wplpg.aspx?graf1,,0,1,OBR,E1'},{y:20,url:'wplpg.aspx?graf1,,0,2,OBR,E1'}]},"
                       + "{name:'Sur',data:[{y:5,url:'wplpg.aspx?graf1,,0,1,OBR,E2'},{y:7,url:'wplpg.aspx?graf1,,0,2,OBR,E2'}]}]", html);
         Assert.DoesNotContain("Este", html);
         // executeUdp must return exactly the HTML that execute gives through its out parameter.
         Assert.Equal(html, new aprc_retornar_graf05().executeUdp("OBR", "graf1"));
      }

      [Fact]
      public void MatchesTrimmedPartOfAreaTypeAndEncodesValues( )
      {
         // One row with a NULL value and an apostrophe in the series name; 'O''Hara' is SQL for
         // O'Hara.
         CreateDatabase("('E1',1,NULL,'Ene',1,'OBRAS','O''Hara','#f00')");
         // The lower-case, space-padded " obr " is only a prefix of OBRAS, yet it must still
         // select the row.
         string html = Chart(" obr ", "graf2");
         Assert.Contains("{name:'O\\u0027Hara',data:[{y:0,", html);
      }

      [Fact]
      public void AreaTypeThatMatchesNothingGivesNoChart( )
      {
         CreateDatabase(Rows);
         // No row has area type XYZ, so the whole result is the empty string rather than an empty
         // chart.
         Assert.Equal("", Chart("XYZ", "graf3"));
      }
   }
}
