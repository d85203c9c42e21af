// Stand-in for the GeneXus .NET runtime's data access, and for SQL Server: the cursors run on SQLite through Microsoft.Data.Sqlite.
using System;
using System.Collections;
using System.Data.Common;
using Microsoft.Data.Sqlite;
using GeneXus.Application;
using GeneXus.Cache;

namespace GeneXus.Cache
{
   public enum GxCacheFrequency
   {
      OFF
   }
}

namespace GeneXus.Data
{
   public enum GXType
   {
      NChar
   }

   public interface IGxDataStore
   {
      DbConnection Connection { get; }
      void Close( );
   }

   public class GxDataStore : IGxDataStore
   {
      private readonly string connectionString ;
      private SqliteConnection connection ;

      public GxDataStore( string connectionString )
      {
         this.connectionString = connectionString;
      }

      public DbConnection Connection
      {
         get
         {
            if ( connection == null )
            {
               connection = new SqliteConnection(connectionString);
               connection.Open();
            }
            return connection ;
         }
      }

      public void Close( )
      {
         connection?.Close();
         connection = null;
      }
   }
}

namespace GeneXus.Data.NTier
{
   public enum GxErrorMask
   {
      GX_NOMASK
   }

   public static class DataStoreUtil
   {
      private const string Prefix = "GX_CONNECTION_" ;

      public static void LoadDataStores( IGxContext context )
      {
         foreach ( DictionaryEntry setting in Environment.GetEnvironmentVariables() )
         {
            string key = (string)setting.Key;
            if ( key.StartsWith(Prefix) )
            {
               context.DataStores[key.Substring(Prefix.Length)] = new GxDataStore((string)setting.Value);
            }
         }
      }
   }

   public class ParDef
   {
      public ParDef( string name ,
                     GXType type ,
                     int length ,
                     int decimals )
      {
         Name = name;
         Length = length;
      }

      public string Name { get; }
      public int Length { get; }
   }

   public class CursorDef
   {
      public CursorDef( string name ,
                        string stmt ,
                        bool flag1 ,
                        GxErrorMask errorMask ,
                        bool flag2 ,
                        IDataStoreHelper helper ,
                        Object[] parms ,
                        int fetchSize ,
                        GxCacheFrequency cacheFrequency ,
                        bool flag3 ,
                        bool flag4 )
      {
         Stmt = stmt;
         Parms = parms;
      }

      public string Stmt { get; }
      public Object[] Parms { get; }
   }

   public interface IFieldGetter
   {
      string getVarchar( int column );
      long getLong( int column );
      short getShort( int column );
      bool wasNull( int column );
   }

   public interface ICursor : IFieldGetter
   {
      void execute( DbConnection connection , Object[] parms );
      bool next( );
      void close( );
   }

   public class Cursor : ICursor
   {
      private readonly CursorDef def ;
      private DbDataReader reader ;

      public Cursor( CursorDef def )
      {
         this.def = def;
      }

      public void execute( DbConnection connection ,
                           Object[] parms )
      {
         DbCommand command = connection.CreateCommand();
         // SQL Server joins strings with + but SQLite uses ||, so this stub rewrites a + only
         // where it sits between a space and a quoted literal; a + between two columns or
         // expressions is passed through unchanged, which SQLite reads as addition, not
         // concatenation.
         command.CommandText = def.Stmt.Replace("' + ", "' || ").Replace(" + '", " || '");
         for ( int i = 0 ; i < def.Parms.Length ; i++ )
         {
            ParDef parDef = (ParDef)def.Parms[i];
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@" + parDef.Name;
            parameter.Size = parDef.Length;
            parameter.Value = parms[i];
            command.Parameters.Add(parameter);
         }
         reader = command.ExecuteReader();
      }

      public bool next( )
      {
         return reader.Read() ;
      }

      public void close( )
      {
         reader.Dispose();
      }

      public string getVarchar( int column )
      {
         return wasNull(column) ? "" : reader.GetString(column - 1) ;
      }

      public long getLong( int column )
      {
         return wasNull(column) ? 0 : reader.GetInt64(column - 1) ;
      }

      public short getShort( int column )
      {
         return wasNull(column) ? (short)0 : reader.GetInt16(column - 1) ;
      }

      public bool wasNull( int column )
      {
         return reader.IsDBNull(column - 1) ;
      }
   }

   public class ForEachCursor : Cursor
   {
      public ForEachCursor( CursorDef def ) : base(def)
      {
      }
   }

   public interface IDataStoreHelper
   {
      ICursor[] getCursors( );
      void getResults( int cursor , IFieldGetter rslt , Object[] buf );
   }

   public class DataStoreHelperBase
   {
   }

   public interface IDataStoreProvider
   {
      void execute( int cursor , Object[] parms );
      int getStatus( int cursor );
      void readNext( int cursor );
      void close( int cursor );
   }

   public class DataStoreProvider : IDataStoreProvider
   {
      private readonly IGxContext context ;
      private readonly IDataStoreHelper helper ;
      private readonly ICursor[] cursors ;
      private readonly Object[][] buffers ;
      private readonly int[] status ;

      public DataStoreProvider( IGxContext context ,
                                IDataStoreHelper helper ,
                                Object[][] buffers )
      {
         this.context = context;
         this.helper = helper;
         this.buffers = buffers;
         cursors = helper.getCursors();
         status = new int[cursors.Length];
      }

      public void execute( int cursor ,
                           Object[] parms )
      {
         cursors[cursor].execute(context.GetDataStore("Default").Connection, parms);
         status[cursor] = 0;
         readNext(cursor);
      }

      public int getStatus( int cursor )
      {
         return status[cursor] ;
      }

      public void readNext( int cursor )
      {
         if ( cursors[cursor].next() )
         {
            helper.getResults(cursor, cursors[cursor], buffers[cursor]);
         }
         else
         {
            status[cursor] = 101;
         }
      }

      public void close( int cursor )
      {
         cursors[cursor].close();
      }
   }
}
