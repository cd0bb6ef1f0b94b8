// The GeneXus host's part: loads one invoice by its key and, given a mode, checks it in that mode.
// dotnet run --project example -- <database file> <EmpresaId> <FEFechaAlta yyyy-mm-dd> <FECabId> [INS|UPD|DLT]
using System;
using System.Globalization;
using Microsoft.Data.Sqlite;
using GeneXus.Application;
using GeneXus.Programs;

// The argument order is the database file, then EmpresaId, FEFechaAlta, FECabId, then an optional
// mode.
var invoice = new facturaelectronica_bc(new GxContext(new SqliteConnection("Data Source=" + args[0])));
// The date must be exactly yyyy-MM-dd, or ParseExact throws a FormatException before any lookup
// runs.
invoice.LoadKey(new Object[] { short.Parse(args[1]), DateTime.ParseExact(args[2], "yyyy-MM-dd", CultureInfo.InvariantCulture), int.Parse(args[3]) });
// Errors is 1 when no invoice has this key, and the fields printed below are then empty or zero.
Console.WriteLine($"Mode: {invoice.GetMode()}  Errors: {invoice.Errors()}");
Console.WriteLine($"CFE {invoice.A4FEIDDocTipoCFE} {invoice.A5FEIDDocSerie}-{invoice.A6FEIDDocNro}, issued {invoice.A7FEIDDocFchEmis:yyyy-MM-dd}");
Console.WriteLine($"Issuer: {invoice.A15FEEMIRznSoc}  Receiver: {invoice.A28FERECRznSocRecep}");
Console.WriteLine($"Total: {invoice.A34FETOTTpoMoneda} {invoice.A48FETOTMntTotal}  State: {invoice.A103FECabEstadoFactura}");
if ( args.Length > 4 )
{
   invoice.SetMode(args[4]);
   invoice.Check();
   // The mode printed here can differ from the one given, because Check turns any mode other than
   // INS or DLT on an existing row into UPD.
   Console.WriteLine($"Check {args[4]}: mode {invoice.GetMode()}  Errors: {invoice.Errors()}");
}
