/*
 * Runs the chart procedure on the first two command-line arguments and prints the HTML it returns.
 */
using System;

namespace GeneXus.Programs
{
   public class Program
   {
      public static void Main( string[] args )
      {
         string html;
         new aprc_retornar_graf05().execute(args[0], args[1], out html);
         Console.WriteLine(html);
      }
   }
}
