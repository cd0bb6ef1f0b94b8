// Stand-in for the GeneXus .NET runtime (GxClasses), which no registry serves: only the members
// that facturaelectronica_bc and its host call, over a SQLite connection. Not GeneXus's own code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using GeneXus.Application;

namespace GeneXus.Utils { }
namespace GeneXus.Data { }
namespace GeneXus.Security { }
namespace System.Web.Security { }
namespace GeneXus.HttpHandlerFactory { }
namespace GeneXus.Business { }
namespace GeneXus.Window { }
namespace GeneXus.WebControls { }
namespace GeneXus.WebUI { }
namespace GeneXus.SOAP { }
namespace GeneXus.SOAP.Attributes { }
namespace GeneXus.Encryption { }
namespace GeneXus.WebServices { }
namespace GeneXus.Mail { }

namespace GeneXus.Application
{
   public class GxContext
   {
      public readonly SqliteConnection Connection;

      public GxContext( SqliteConnection connection )
      {
         Connection = connection;
         Connection.Open();
      }
   }

   public interface IGxSilentTrn
   {
      void LoadKey( Object[] obj );
      short Errors( );
      string GetMode( );
      void SetMode( string mode );
      void Check( );
   }
}

namespace GeneXus.Http
{
   public class GXHttpHandler
   {
      protected GxContext context;
   }
}

namespace GeneXus.Data.NTier
{
   public class ForEachCursor
   {
      public readonly string Name, Sql;

      public ForEachCursor( string name, string sql )
      {
         Name = name;
         Sql = sql;
      }
   }

   public interface IDataStoreHelper
   {
      ForEachCursor[] getCursors( );
   }

   public interface IDataStoreProvider
   {
      void execute( int cursor, Object[] parms );
      int getStatus( int cursor );
      void close( int cursor );
   }

   // Runs a cursor's SQL with its parameters (@p0, @p1, ...) and copies the row into the owner's
   // buffers <cursor name>_A<n><Column> and null flags <cursor name>_n<n><Column>; blobs become files.
   public class DataStoreProvider : IDataStoreProvider
   {
      readonly GxContext context;
      readonly ForEachCursor[] cursors;
      readonly object owner;
      readonly Dictionary<int, SqliteDataReader> readers = new Dictionary<int, SqliteDataReader>();
      readonly Dictionary<int, int> status = new Dictionary<int, int>();

      public DataStoreProvider( GxContext context, IDataStoreHelper helper, object owner )
      {
         this.context = context;
         this.cursors = helper.getCursors();
         this.owner = owner;
      }

      public void execute( int cursor, Object[] parms )
      {
         SqliteCommand command = context.Connection.CreateCommand();
         command.CommandText = cursors[cursor].Sql;
         for ( int i = 0; i < parms.Length; i++ )
         {
            // dates are stored as yyyy-MM-dd text
            command.Parameters.AddWithValue("@p" + i, parms[i] is DateTime date ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : parms[i]);
         }
         SqliteDataReader reader = readers[cursor] = command.ExecuteReader();
         status[cursor] = reader.Read() ? 0 : 101;
         if ( status[cursor] == 101 )
         {
            return;
         }
         foreach ( FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic) )
         {
            Match match = Regex.Match(field.Name, @"^(\w+?)_([An])\d+(\w+)$");
            if ( !match.Success || match.Groups[1].Value != cursors[cursor].Name )
            {
               continue;
            }
            int column = reader.GetOrdinal(match.Groups[3].Value);
            Type type = field.FieldType.GetElementType();
            object value = reader.GetValue(column);
            Array buffer = Array.CreateInstance(type, 1);
            if ( match.Groups[2].Value == "n" )
            {
               buffer.SetValue(value is DBNull, 0);
            }
            else if ( value is DBNull )
            {
               buffer.SetValue(type == typeof(string) ? "" : Activator.CreateInstance(type), 0);
            }
            else if ( value is byte[] bytes )
            {
               string path = Path.GetTempFileName();
               File.WriteAllBytes(path, bytes);
               buffer.SetValue(path, 0);
            }
            else
            {
               buffer.SetValue(Convert.ChangeType(value, type, CultureInfo.InvariantCulture), 0);
            }
            field.SetValue(owner, buffer);
         }
      }

      public int getStatus( int cursor )
      {
         return status[cursor];
      }

      public void close( int cursor )
      {
         readers[cursor].Dispose();
      }
   }
}
