/*
 * Builds an HTML fragment with a Highcharts stacked-column chart from view rows whose consulting
 * type contains the given type text. execute or executeUdp calls initialize, which binds one-row
 * buffers to the query cursor, then executePrivate. executePrivate walks rows ordered by group id
 * and month order. It makes one chart series per group id, takes x-axis labels from the first
 * group only, and puts one colour per group. Each bar points to a drill-down URL. cleanup then
 * closes cursors, and closes connections only when this instance owns its context.
 */
using System;
using System.Text.Encodings.Web;
using GeneXus.Utils;
using GeneXus.Resources;
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Programs;
namespace GeneXus.Programs
{
   public class aprc_retornar_graf05 : GXProcedure
   {
      /// <summary>
      /// Standalone use: creates and owns a fresh context, loads its data stores and sets the
      /// theme, so IsMain makes cleanup close the connections afterwards.
      /// </summary>
      public aprc_retornar_graf05( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         dsAFPrivado = context.GetDataStore("AFPrivado");
         dsDefault = context.GetDataStore("Default");
         IsMain = true;
         context.SetDefaultTheme("TemaAdminLTE");
      }

      /// <summary>
      /// Nested use: shares the caller's context, and IsMain false keeps cleanup from closing the
      /// caller's connections.
      /// </summary>
      public aprc_retornar_graf05( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsAFPrivado = context.GetDataStore("AFPrivado");
         dsDefault = context.GetDataStore("Default");
      }

      public void release( )
      {
      }

      /// <summary>
      /// Synchronous entry point; the HTML is empty when no row matches the type.
      /// </summary>
      public void execute( string aP0_TipoAreaGraf ,
                           string aP1_GrafNom ,
                           out string aP2_html )
      {
         this.AV30TipoAreaGraf = aP0_TipoAreaGraf;
         this.AV29GrafNom = aP1_GrafNom;
         this.AV10html = "" ;
         initialize();
         executePrivate();
         aP2_html=this.AV10html;
      }

      public string executeUdp( string aP0_TipoAreaGraf ,
                                string aP1_GrafNom )
      {
         execute(aP0_TipoAreaGraf, aP1_GrafNom, out aP2_html);
         return AV10html ;
      }

      /// <summary>
      /// Runs the work on a separate instance on the thread pool and returns without waiting for
      /// it; the new instance copies the submit configuration from this context.
      /// </summary>
      public void executeSubmit( string aP0_TipoAreaGraf ,
                                 string aP1_GrafNom ,
                                 out string aP2_html )
      {
         aprc_retornar_graf05 objaprc_retornar_graf05;
         objaprc_retornar_graf05 = new aprc_retornar_graf05();
         objaprc_retornar_graf05.AV30TipoAreaGraf = aP0_TipoAreaGraf;
         objaprc_retornar_graf05.AV29GrafNom = aP1_GrafNom;
         objaprc_retornar_graf05.AV10html = "" ;
         objaprc_retornar_graf05.context.SetSubmitInitialConfig(context);
         objaprc_retornar_graf05.initialize();
         System.Threading.ThreadPool.QueueUserWorkItem( GXProcedure.PropagateCulture(new System.Threading.WaitCallback( executePrivateCatch )), objaprc_retornar_graf05);
         aP2_html=this.AV10html;
      }

      /// <summary>
      /// Thread-pool callback: stateInfo is the separate instance, and a failure is written to the
      /// event log under "Design" before it is rethrown.
      /// </summary>
      private void executePrivateCatch( Object stateInfo )
      {
         try
         {
            ((aprc_retornar_graf05)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog( "Design", e);
            throw e;
         }
      }

      /// <summary>
      /// Each accumulator starts with a "|" marker and every item is appended with a leading comma,
      /// so the later replacement of "|," and then "|" drops the first comma. For example,
      /// "|,'Jan','Feb'" becomes "'Jan','Feb'".
      /// </summary>
      private void executePrivate( )
      {
         AV10html = "";
         AV19series = "|";
         AV14categories = "|";
         // The type is passed as the query parameter; the SQL trims it, upper-cases it and wraps
         // it in % wildcards, so a blank type matches every row with a non-null type.
         AV28TIPCONS = AV30TipoAreaGraf;
         AV24Color = "|";
         // Stays 0 while the first group is read, so month labels are collected only once.
         AV15Marca = 0;
         /* Using cursor P005N2 */
         pr_default.execute(0, new Object[] {AV28TIPCONS});
         // Outer loop: one pass per group id. The inner loop consumes every row of that group, and
         // this relies on the ORDER BY on the group id.
         while ( (pr_default.getStatus(0) != 101) )
         {
            // Tells the outer loop whether the inner loop has already advanced the cursor.
            BRK5N2 = false ;
            A140vwEstId = P005N2_A140vwEstId[0] ;
            A139vwMesId = P005N2_A139vwMesId[0] ;
            A708vwTotal = P005N2_A708vwTotal[0] ;
            n708vwTotal = P005N2_n708vwTotal[0] ;
            A142vwMesDescC = P005N2_A142vwMesDescC[0] ;
            n142vwMesDescC = P005N2_n142vwMesDescC[0] ;
            A143vwMesOrd = P005N2_A143vwMesOrd[0] ;
            n143vwMesOrd = P005N2_n143vwMesOrd[0] ;
            A138TIPCONS = P005N2_A138TIPCONS[0] ;
            A705vwEstNom = P005N2_A705vwEstNom[0] ;
            n705vwEstNom = P005N2_n705vwEstNom[0] ;
            A704vwEstCol = P005N2_A704vwEstCol[0] ;
            n704vwEstCol = P005N2_n704vwEstCol[0] ;
            // Name and colour come from the group's first row and stay fixed for the group.
            AV17name = A705vwEstNom;
            AV18data = "|";
            // Inner loop: one bar per row while the group id matches. It always runs at least
            // once, because the current row matches its own id.
            while ( (pr_default.getStatus(0) != 101) && ( StringUtil.StrCmp(P005N2_A140vwEstId[0], A140vwEstId) == 0 ) )
            {
               BRK5N2 = false ;
               A139vwMesId = P005N2_A139vwMesId[0] ;
               A708vwTotal = P005N2_A708vwTotal[0] ;
               n708vwTotal = P005N2_n708vwTotal[0] ;
               A142vwMesDescC = P005N2_A142vwMesDescC[0] ;
               n142vwMesDescC = P005N2_n142vwMesDescC[0] ;
               A143vwMesOrd = P005N2_A143vwMesOrd[0] ;
               n143vwMesOrd = P005N2_n143vwMesOrd[0] ;
               A138TIPCONS = P005N2_A138TIPCONS[0] ;
               // Each point holds the row total, formatted with no decimals and trimmed of the
               // width-10 padding (42 gives "42"). It also holds a URL to wplpg.aspx with six
               // comma-separated, URL-encoded values: graph name, an empty value, 0, month id,
               // type and group id.
               AV18data = AV18data + ",{y:" + StringUtil.Trim( StringUtil.Str( (decimal)(A708vwTotal), 10, 0)) + ",url:'wplpg.aspx?" + GXUtil.UrlEncode( StringUtil.RTrim(AV29GrafNom)) + "," + GXUtil.UrlEncode( StringUtil.RTrim(""))+ "," + GXUtil.UrlEncode( 0.ToString())+ "," + GXUtil.UrlEncode( A139vwMesId.ToString())+ "," + GXUtil.UrlEncode( StringUtil.RTrim(AV28TIPCONS))+ "," + GXUtil.UrlEncode( StringUtil.RTrim(A140vwEstId)) + "'}";
               // Labels come only from the first group's rows, so the bars of later groups line up
               // by position with those months.
               if ( AV15Marca == 0 )
               {
                  AV14categories = AV14categories + ",'" + JavaScriptEncoder.Default.Encode( A142vwMesDescC) + "'";
               }
               BRK5N2 = true ;
               pr_default.readNext(0);
            }
            // One colour per group, in group order, and Highcharts gives these colours to the
            // series in that same order.
            AV24Color = AV24Color + ",'" + JavaScriptEncoder.Default.Encode( A704vwEstCol) + "'";
            AV15Marca = 1;
            // Strips the marker and the first comma from this group's point list before it is
            // wrapped in a series object.
            AV18data = StringUtil.StringReplace( AV18data, "|,", "");
            AV18data = StringUtil.StringReplace( AV18data, "|", "");
            AV19series = AV19series + ",{name:'" + JavaScriptEncoder.Default.Encode( AV17name) + "',data:[" + AV18data + "]}";
            // The inner loop always sets the flag after reading ahead, so this extra readNext runs
            // only if that loop consumed no row.
            if ( ! BRK5N2 )
            {
               BRK5N2 = true ;
               pr_default.readNext(0);
            }
         }
         pr_default.close(0);
         // Same marker removal for the combined lists. "|," has to be replaced before "|", or a
         // leading comma would be left.
         AV14categories = StringUtil.StringReplace( AV14categories, "|,", "");
         AV14categories = StringUtil.StringReplace( AV14categories, "|", "");
         AV24Color = StringUtil.StringReplace( AV24Color, "|,", "");
         AV24Color = StringUtil.StringReplace( AV24Color, "|", "");
         AV19series = StringUtil.StringReplace( AV19series, "|,", "");
         AV19series = StringUtil.StringReplace( AV19series, "|", "");
         // With no matching rows the categories string ends up empty, so no chart markup is
         // produced and the html stays "".
         if ( StringUtil.StrCmp(AV14categories, "") != 0 )
         {
            // The div id is HTML-encoded and the same name is JavaScript-encoded as the chart
            // target, so the script renders into this div. The colour list set here applies to
            // later series in order.
            AV10html = "<div id=\"" + HtmlEncoder.Default.Encode( AV29GrafNom) + "\" style=\"min-width: 310px; height: 400px; margin: 0 auto\"></div><script>Highcharts.setOptions({" + "    colors: [" + AV24Color + "]});Highcharts.chart('" + JavaScriptEncoder.Default.Encode( AV29GrafNom) + "', {" + "    chart: {" + "        type: 'column'" + "    },";
            AV10html = AV10html + "    title: {" + "        text: ''" + "    },";
            AV10html = AV10html + "    xAxis: {" + "        categories: [" + AV14categories + "]" + "    },";
            AV10html = AV10html + "    yAxis: {" + "        min: 0," + "        title: {" + "            text: 'Nro de proyectos'" + "        },";
            AV10html = AV10html + "        stackLabels: {" + "            enabled: true," + "            style: {" + "                color: (" + " "+"                    Highcharts.defaultOptions.title.style &&";
            AV10html = AV10html + "                    Highcharts.defaultOptions.title.style.color" + "                ) || 'gray'" + "            }" + "        }" + "    }," + "    legend: {" + "        backgroundColor:" + "            Highcharts.defaultOptions.legend.backgroundColor || 'white'," + "        borderColor: '#CCC'," + "        borderWidth: 0," + "        shadow: false" + "    },";
            // Normal stacking piles each group's bars on top of one another within a month, and
            // the tooltip shows the stack total.
            AV10html = AV10html + "    tooltip: {" + "        headerFormat: '<b>{point.x}</b><br/>'," + "        pointFormat: '{series.name}: {point.y}<br/>Total: {point.stackTotal}'" + "    }," + "    plotOptions: {" + "        column: {" + "            stacking: 'normal'," + "            dataLabels: {" + "                enabled: true" + "            }" + "        }," + "      series: {";
            // A click on a bar opens the url stored with that point.
            AV10html = AV10html + "       cursor: 'pointer'," + "       point: {" + "           events: {" + "               click: function() {" + "                   location.href = this.options.url;" + "               }" + "           }" + "       }" + "    }";
            AV10html = AV10html + "    }," + "    series: [" + AV19series + "]" + "});</script>";
         }
         cleanup();
      }

      /// <summary>
      /// Must run after the work; the connections are closed only for an instance that owns its
      /// context.
      /// </summary>
      public override void cleanup( )
      {
         CloseOpenCursors();
         if ( IsMain )
         {
            context.CloseConnections();
         }
         exitApplication();
      }

      protected void CloseOpenCursors( )
      {
      }

      /// <summary>
      /// Must run before executePrivate. It creates the one-element arrays that receive each
      /// fetched row and the provider for cursor 0.
      /// </summary>
      public override void initialize( )
      {
         AV19series = "";
         AV14categories = "";
         AV28TIPCONS = "";
         AV24Color = "";
         scmdbuf = "";
         P005N2_A140vwEstId = new string[] {""} ;
         P005N2_A139vwMesId = new long[1] ;
         P005N2_A708vwTotal = new long[1] ;
         P005N2_n708vwTotal = new bool[] {false} ;
         P005N2_A142vwMesDescC = new string[] {""} ;
         P005N2_n142vwMesDescC = new bool[] {false} ;
         P005N2_A143vwMesOrd = new short[1] ;
         P005N2_n143vwMesOrd = new bool[] {false} ;
         P005N2_A138TIPCONS = new string[] {""} ;
         P005N2_A705vwEstNom = new string[] {""} ;
         P005N2_n705vwEstNom = new bool[] {false} ;
         P005N2_A704vwEstCol = new string[] {""} ;
         P005N2_n704vwEstCol = new bool[] {false} ;
         A140vwEstId = "";
         A142vwMesDescC = "";
         A138TIPCONS = "";
         A705vwEstNom = "";
         A704vwEstCol = "";
         AV17name = "";
         AV18data = "";
         // The order of the arrays here must match the buf indexes written in getResults, because
         // values are assigned by position.
         pr_default = new DataStoreProvider(context, new aprc_retornar_graf05__default(),
            new Object[][] {
                new Object[] {
               P005N2_A140vwEstId, P005N2_A139vwMesId, P005N2_A708vwTotal, P005N2_n708vwTotal, P005N2_A142vwMesDescC, P005N2_n142vwMesDescC, P005N2_A143vwMesOrd, P005N2_n143vwMesOrd, P005N2_A138TIPCONS, P005N2_A705vwEstNom,
               P005N2_n705vwEstNom, P005N2_A704vwEstCol, P005N2_n704vwEstCol
               }
            }
         );
         context.Gx_err = 0;
      }

      /// <summary>
      /// Marks that the first group is done; later groups add no more x-axis labels.
      /// </summary>
      private short AV15Marca ;
      private short A143vwMesOrd ;
      private long A139vwMesId ;
      private long A708vwTotal ;
      private string scmdbuf ;
      /// <summary>
      /// Control-break flag shared by the outer and inner loops.
      /// </summary>
      private bool BRK5N2 ;
      private bool n708vwTotal ;
      private bool n142vwMesDescC ;
      private bool n143vwMesOrd ;
      private bool n705vwEstNom ;
      private bool n704vwEstCol ;
      private string AV10html ;
      private string AV19series ;
      private string AV18data ;
      private string AV30TipoAreaGraf ;
      private string AV29GrafNom ;
      private string AV14categories ;
      private string AV28TIPCONS ;
      private string AV24Color ;
      private string A140vwEstId ;
      private string A142vwMesDescC ;
      private string A138TIPCONS ;
      private string A705vwEstNom ;
      private string A704vwEstCol ;
      private string AV17name ;
      private IGxDataStore dsAFPrivado ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private string[] P005N2_A140vwEstId ;
      private long[] P005N2_A139vwMesId ;
      private long[] P005N2_A708vwTotal ;
      private bool[] P005N2_n708vwTotal ;
      private string[] P005N2_A142vwMesDescC ;
      private bool[] P005N2_n142vwMesDescC ;
      private short[] P005N2_A143vwMesOrd ;
      private bool[] P005N2_n143vwMesOrd ;
      private string[] P005N2_A138TIPCONS ;
      private string[] P005N2_A705vwEstNom ;
      private bool[] P005N2_n705vwEstNom ;
      private string[] P005N2_A704vwEstCol ;
      private bool[] P005N2_n704vwEstCol ;
      private string aP2_html ;
   }

   /// <summary>
   /// Supplies the single query cursor and copies each fetched row into the procedure's buffers.
   /// </summary>
   public class aprc_retornar_graf05__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         };
      }

      /// <summary>
      /// Static, so it is built once on the first call to getCursors and then shared by every
      /// instance.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP005N2;
            // The type parameter is declared as a fixed-length national char of 5.
            prmP005N2 = new Object[] {
            new ParDef("AV28TIPCONS",GXType.NChar,5,0)
            };
            // The ORDER BY on group id and then month order is what makes the control-break
            // grouping and the label order correct.
            def = new CursorDef[] {
                new CursorDef("P005N2", "SELECT [vwEstId], [vwMesId], [vwTotal], [vwMesDescC], [vwMesOrd], [TIPCONS], [vwEstNom], [vwEstCol] FROM [vwreg] WHERE ( Upper([TIPCONS]) like '%' + Upper(RTRIM(LTRIM(@AV28TIPCONS))) + '%') ORDER BY [vwEstId], [vwMesOrd] ",true, GxErrorMask.GX_NOMASK, false, this,prmP005N2,100, GxCacheFrequency.OFF ,true,false )
            };
         }
      }

      /// <summary>
      /// Copies the current row of cursor 0 into the bound buffers by position. Each nullable
      /// column is followed by its null flag, read right after the value.
      /// </summary>
      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               case 0 :
                  ((string[]) buf[0])[0] = rslt.getVarchar(1);
                  ((long[]) buf[1])[0] = rslt.getLong(2);
                  ((long[]) buf[2])[0] = rslt.getLong(3);
                  ((bool[]) buf[3])[0] = rslt.wasNull(3);
                  ((string[]) buf[4])[0] = rslt.getVarchar(4);
                  ((bool[]) buf[5])[0] = rslt.wasNull(4);
                  ((short[]) buf[6])[0] = rslt.getShort(5);
                  ((bool[]) buf[7])[0] = rslt.wasNull(5);
                  ((string[]) buf[8])[0] = rslt.getVarchar(6);
                  ((string[]) buf[9])[0] = rslt.getVarchar(7);
                  ((bool[]) buf[10])[0] = rslt.wasNull(7);
                  ((string[]) buf[11])[0] = rslt.getVarchar(8);
                  ((bool[]) buf[12])[0] = rslt.wasNull(8);
                  return;
         }
      }
   }

}
