/*
 * Runs one purchase through the wizard from seven command-line values: it fills a KRM object,
 * prints each event it raises, and calls Init, AddPrice and Execute, printing the results read
 * back afterwards; the exit code is 0 when Execute succeeds, 1 when it fails and 2 for a wrong
 * argument count.
 */
using System;
using System.Globalization;
using welvavia;

// Runs the purchase wizard once: KRMExample SUPPLIER-ID SKU PRODUCT-DB-NAME PRODUCT-NAME USER-NAME CURRENCY PRICE
static class Program
{
	static int Main(string[] args)
	{
		if (args.Length != 7) {
			Console.WriteLine("usage: KRMExample SUPPLIER-ID SKU PRODUCT-DB-NAME PRODUCT-NAME USER-NAME CURRENCY PRICE");
			return 2;
		}
		// The using block disposes the KRM on every return path, and the KRM tests show that
		// Dispose unloads its module.
		using (KRM krm = new KRM()) {
			krm.SupplierID = args[0];
			krm.ProductSupplierSKU = args[1];
			krm.ProductDbName = args[2];
			krm.ProductName.Add(args[3]);
			krm.UserName = args[4];
			krm.Currency = args[5];
			krm.ConnectFailureURL = "https://www.example.com/connect-failed";
			krm.TransactFailureURL = "https://www.example.com/transaction-failed";
			krm.OnKRMEvent += (sender, e) => Console.WriteLine("event: {0} {1} {2}", e.enStatus, e.nValue, e.sValue);

			Console.WriteLine("Init: {0}, version {1}, LastError {2}", krm.Init(), krm.Version, krm.LastError);
			// The invariant culture reads a price such as 12.5 with a dot whatever the locale; the
			// price goes in the same currency that Currency was given.
			Console.WriteLine("AddPrice: {0}", krm.AddPrice(args[5], double.Parse(args[6], CultureInfo.InvariantCulture), null));
			bool result = krm.Execute();
			Console.WriteLine("Execute: {0}, LastError {1}, StatusCode {2}", result, krm.LastError, krm.StatusCode);
			Console.WriteLine("TestOrder {0}, TransactionID '{1}', TransactionKey '{2}', UserName '{3}', LicenseKey '{4}'",
				krm.TestOrder, krm.TransactionID, krm.TransactionKey, krm.UserName, krm.LicenseKey);
			Console.WriteLine("OrderXML '{0}'", krm.OrderXML);
			return result ? 0 : 1;
		}
	}
}
