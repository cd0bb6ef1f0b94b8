/*
 * Each test builds a fresh SQLite file from the shipped schema plus one invoice, then drives the
 * silent transaction as the example does. One test checks what LoadKey loads for a present key and
 * what it empties for an absent one. The other checks Check's mode and error result for each mode
 * against both keys.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using GeneXus.Application;
using GeneXus.Programs;
using Xunit;

public class FacturaElectronicaTests
{
   // A database made from the shipped schema, holding invoice (1, 2026-12-01, 10), as the example opens it.
   static facturaelectronica_bc Invoice( )
   {
      // A new temporary file per call keeps tests from sharing rows.
      var connection = new SqliteConnection("Data Source=" + Path.GetTempFileName());
      var context = new GxContext(connection);
      var command = connection.CreateCommand();
      command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "FacturaElectronica.sql"))
         + "INSERT INTO FacturaElectronica (EmpresaId, FEFechaAlta, FECabId, FEIDDocSerie, FEEMIRznSoc, FETOTMntTotal, FEFacturaEsExterna, FEPDF, FEQRImageName, FEQRImageType)"
         + " VALUES (1, '2026-12-01', 10, 'A', 'Obtarel SA', 1220.50, 1, X'255044462D', 'qr10.png', 'png');";
      // Runs the schema and the INSERT as one command. The date is written as yyyy-MM-dd text, the
      // form the provider binds, so the key lookups match.
      command.ExecuteNonQuery();
      return new facturaelectronica_bc(context);
   }

   [Fact]
   public void LoadKeyLoadsTheInvoiceAndEmptiesItForAMissingKey( )
   {
      var invoice = Invoice();
      invoice.LoadKey(new Object[] { (short)1, new DateTime(2026, 12, 1), 10 });
      Assert.Equal(("UPD", 0), (invoice.GetMode(), invoice.Errors()));
      Assert.Equal(("A", "Obtarel SA", 1220.50m, true), (invoice.A5FEIDDocSerie, invoice.A15FEEMIRznSoc, invoice.A48FETOTMntTotal, invoice.A310FEFacturaEsExterna));
      // The receiver name was not inserted, so the NULL column comes back as "".
      Assert.Equal("", invoice.A28FERECRznSocRecep);
      Assert.Equal(("qr10.png", "png"), (invoice.A314FEQRImage_Filename, invoice.A314FEQRImage_Filetype));
      // The blob is read back from the temporary file whose path the field holds.
      Assert.Equal(new byte[] { 0x25, 0x50, 0x44, 0x46, 0x2D }, File.ReadAllBytes(invoice.A420FEPDF));

      // Key 11 is absent, so the same object must come back emptied, with its error flag set.
      invoice.LoadKey(new Object[] { (short)1, new DateTime(2026, 12, 1), 11 });
      Assert.Equal(("INS", 1), (invoice.GetMode(), invoice.Errors()));
      Assert.Equal(("", "", 0m, false), (invoice.A5FEIDDocSerie, invoice.A420FEPDF, invoice.A48FETOTMntTotal, invoice.A310FEFacturaEsExterna));
   }

   /// <summary>
   /// Key 10 exists and key 11 does not: a duplicate INS and a missing UPD or DLT give 1, and every
   /// other case gives 0 with its mode unchanged.
   /// </summary>
   [Theory]
   [InlineData(10, "INS", 1)]
   [InlineData(10, "UPD", 0)]
   [InlineData(10, "DLT", 0)]
   [InlineData(11, "UPD", 1)]
   [InlineData(11, "DLT", 1)]
   [InlineData(11, "INS", 0)]
   public void CheckFindsDuplicateAndMissingKeysByMode( int cabId, string mode, short errors )
   {
      var invoice = Invoice();
      invoice.LoadKey(new Object[] { (short)1, new DateTime(2026, 12, 1), cabId });
      invoice.SetMode(mode);
      invoice.Check();
      Assert.Equal((mode, errors), (invoice.GetMode(), invoice.Errors()));
   }
}
