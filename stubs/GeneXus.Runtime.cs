// Stand-in for the GeneXus .NET runtime: the context, procedure and utility members that the generated procedures call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using GeneXus.Application;
using GeneXus.Data;

namespace GeneXus.Resources
{
}

namespace GeneXus.Application
{
   public interface IGxContext
   {
      short Gx_err { get; set; }
      string DefaultTheme { get; }
      Dictionary<string, IGxDataStore> DataStores { get; }
      IGxDataStore GetDataStore( string name );
      void SetDefaultTheme( string theme );
      void SetSubmitInitialConfig( IGxContext context );
      void CloseConnections( );
   }

   public class GxContext : IGxContext
   {
      public short Gx_err { get; set; }
      public string DefaultTheme { get; private set; }
      public Dictionary<string, IGxDataStore> DataStores { get; } = new Dictionary<string, IGxDataStore>(StringComparer.OrdinalIgnoreCase);

      public IGxDataStore GetDataStore( string name )
      {
         return DataStores.GetValueOrDefault(name) ;
      }

      public void SetDefaultTheme( string theme )
      {
         DefaultTheme = theme;
      }

      public void SetSubmitInitialConfig( IGxContext context )
      {
         DefaultTheme = context.DefaultTheme;
      }

      public void CloseConnections( )
      {
         foreach ( IGxDataStore dataStore in DataStores.Values )
         {
            dataStore.Close();
         }
      }
   }
}

namespace GeneXus.Procedure
{
   public abstract class GXProcedure
   {
      protected IGxContext context ;
      protected bool IsMain ;

      public abstract void initialize( );

      public abstract void cleanup( );

      protected void exitApplication( )
      {
      }

      public static WaitCallback PropagateCulture( WaitCallback callback )
      {
         CultureInfo culture = CultureInfo.CurrentCulture;
         return state =>
         {
            CultureInfo.CurrentCulture = culture;
            callback(state);
         };
      }
   }
}

namespace GeneXus.Utils
{
   public static class StringUtil
   {
      public static string Str( decimal value ,
                                int length ,
                                int decimals )
      {
         return value.ToString("F" + decimals, CultureInfo.InvariantCulture).PadLeft(length) ;
      }

      public static int StrCmp( string left ,
                                string right )
      {
         return string.CompareOrdinal(RTrim(left), RTrim(right)) ;
      }

      public static string Trim( string text )
      {
         return text.Trim(' ') ;
      }

      public static string RTrim( string text )
      {
         return text.TrimEnd(' ') ;
      }

      public static string StringReplace( string text ,
                                          string oldValue ,
                                          string newValue )
      {
         return text.Replace(oldValue, newValue) ;
      }
   }

   public static class GXUtil
   {
      public static string UrlEncode( string text )
      {
         return Uri.EscapeDataString(text) ;
      }

      public static void SaveToEventLog( string source ,
                                         Exception e )
      {
         Console.Error.WriteLine(source + ": " + e);
      }
   }
}
