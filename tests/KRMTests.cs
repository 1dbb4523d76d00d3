/*
 * Tests the KRM purchase wrapper against a krm.dll whose paid switch decides whether a run ends in
 * a paid order; Dispose turns it back to unpaid after each test. Configured builds an initialised
 * KRM with supplier, product, URLs and user name set, and records its events. The tests cover Init
 * and its version, calls made before Init, the values that Execute sends as read back from
 * OrderXML, the order of events, unpaid and cancelled runs, price rules, unloading of the module
 * and the embedded toolbox bitmap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using welvavia;
using Xunit;

public class KRMTests : IDisposable
{
	// The stand-in's own switch (stubs/krm.c); the stand-in answers unpaid unless a test sets it.
	[DllImport("krm.dll")]
	private static extern void krmStubSetPaid(int paid);

	private readonly List<krmEventArgs> events = new List<krmEventArgs>();

	public void Dispose()
	{
		krmStubSetPaid(0);
	}

	private KRM Configured()
	{
		KRM krm = new KRM();
		krm.SupplierID = "S100";
		krm.ProductDbName = "pdb";
		krm.ProductName.Add("en=Tool");
		krm.ProductSupplierSKU = "SKU7";
		krm.ConnectFailureURL = "http://localhost/connect";
		krm.TransactFailureURL = "http://localhost/transact";
		krm.UserName = "Ann";
		krm.OnKRMEvent += (sender, e) => events.Add(e);
		// Asserting Init here makes any test that uses Configured fail at once if the module
		// cannot load.
		Assert.True(krm.Init());
		return krm;
	}

	[Fact]
	public void InitLoadsTheModuleAndChecksItsVersion()
	{
		KRM krm = new KRM();
		Assert.True(krm.Init());
		Assert.True(krm.Initialized);
		// Version and build number come from the loaded module: 1.1.003 gives build 3.
		Assert.Equal("1.1.003", krm.Version);
		Assert.Equal(3u, krm.VersionInfo.dwBuildNumber);

		KRM missing = new KRM();
		// A path inside a folder that doesn't exist makes Init return false with
		// krmErrorDLLNotFound instead of throwing.
		missing.DLL = Path.Combine(Path.GetTempPath(), "no-such-dir", "krm.dll");
		Assert.False(missing.Init());
		Assert.Equal(krmError.krmErrorDLLNotFound, missing.LastError);
	}

	[Fact]
	public void NothingRunsBeforeInit()
	{
		KRM krm = new KRM();
		// All four calls return false, and LastError after the last one is krmErrorNotInitialized.
		Assert.False(krm.Execute());
		Assert.False(krm.ExecuteModal(IntPtr.Zero));
		Assert.False(krm.AddPrice("EUR", 1, null));
		Assert.False(krm.CloseWizard());
		Assert.Equal(krmError.krmErrorNotInitialized, krm.LastError);
	}

	[Fact]
	public void ExecuteSendsEveryValueReportsEventsAndReadsThePaidResultsBack()
	{
		KRM krm = Configured();
		krm.SupplierName = "Acme"; krm.SupplierURL = "http://localhost/acme"; krm.SupplierEMail = "a@localhost";
		krm.ProductVersion = "2.0"; krm.ProductPartNo = "P9"; krm.OrderPassThroughData = "pass";
		krm.PurchaseOrderData = "PO1"; krm.LangCode = "de"; krm.ACGVar.Add("k=\"v\"");
		krm.UserCountry = "AT"; krm.Currency = "EUR"; krm.TestOrder = true; krm.ExcemptVAT = true;
		krm.ConnectLimit = 4; krm.InitURLTimeout = 31; krm.InitDOCTimeout = 32; krm.TransactTimeout = 61;
		krmStubSetPaid(1);

		Assert.True(krm.Execute());

		Assert.Equal(krmError.krmErrorOk, krm.LastError);
		Assert.Equal((int)krmOrderResults.krmOrderSuccess, krm.StatusCode);
		Assert.True(krm.TestOrder);
		Assert.Equal("Ann", krm.UserName);
		// The results follow the inputs: TransactionID starts with the supplier ID and SKU,
		// TransactionKey starts with the product DB name and that ID, and LicenseKey starts with
		// the DB name and the user name.
		Assert.StartsWith("S100-SKU7-", krm.TransactionID);
		Assert.StartsWith("pdb-" + krm.TransactionID, krm.TransactionKey);
		Assert.StartsWith("pdb-Ann-", krm.LicenseKey);
		// Each value must appear in OrderXML as a data element whose id is the enum's number;
		// booleans are sent as 1, and ShowRegCode and ShowUnlockText arrive as 1 even though this
		// test never sets them.
		var sent = new Dictionary<krmSetData, string> {
			{ krmSetData.krmSetSupplierID, "S100" }, { krmSetData.krmSetSupplierName, "Acme" },
			{ krmSetData.krmSetSupplierURL, "http://localhost/acme" }, { krmSetData.krmSetSupplierEMail, "a@localhost" },
			{ krmSetData.krmSetTransactFailURL, "http://localhost/transact" }, { krmSetData.krmSetConnectFailURL, "http://localhost/connect" },
			{ krmSetData.krmSetProductPartNo, "P9" }, { krmSetData.krmSetProductDbName, "pdb" },
			{ krmSetData.krmSetProductSupplierSKU, "SKU7" }, { krmSetData.krmSetProductName, "en=Tool" },
			{ krmSetData.krmSetProductVersion, "2.0" }, { krmSetData.krmSetOrderPassThroughData, "pass" },
			{ krmSetData.krmSetPurchaseOrderData, "PO1" }, { krmSetData.krmSetLanguage, "de" },
			{ krmSetData.krmSetACGVar, "k=\"v\"" }, { krmSetData.krmSetUserName, "Ann" },
			{ krmSetData.krmSetUserCountry, "AT" }, { krmSetData.krmSetCurrencyCode, "EUR" },
			{ krmSetData.krmSetTestOrder, "1" }, { krmSetData.krmSetExemptVAT, "1" },
			{ krmSetData.krmSetShowRegCode, "1" }, { krmSetData.krmSetShowUnlockText, "1" },
			{ krmSetData.krmSetConnectLimit, "4" }, { krmSetData.krmSetInitURLTimeout, "31" },
			{ krmSetData.krmSetInitDocTimeout, "32" }, { krmSetData.krmSetTransactionTimeout, "61" },
		};
		foreach (var value in sent)
			Assert.Contains("<data id=\"" + (int)value.Key + "\">" + value.Value + "</data>", krm.OrderXML);

		// A paid run reports init, GUI shown, transaction start and result, then one event per
		// result value, ending with the order XML; so index 4 holds the TransactionID and index 9
		// the XML.
		Assert.Equal(new[] {
			krmStatusCodes.krmStatusInitSuccess, krmStatusCodes.krmStatusDisplayGUI, krmStatusCodes.krmStatusTransactionStart,
			krmStatusCodes.krmStatusTransactionResult, krmStatusCodes.krmStatusTransactionID, krmStatusCodes.krmStatusTransactionKey,
			krmStatusCodes.krmStatusTestOrder, krmStatusCodes.krmStatusUserName, krmStatusCodes.krmStatusLicenseKey,
			krmStatusCodes.krmStatusKartOrderXML }, events.ConvertAll(e => e.enStatus).ToArray());
		Assert.Equal(krm.TransactionID, events[4].sValue);
		Assert.Equal(krm.OrderXML, events[9].sValue);
	}

	[Fact]
	public void ExecuteModalUnpaidEndsInUserCancelWithNoResults()
	{
		KRM krm = Configured();

		// Unpaid, even with a parent window handle, the run ends as a user cancel: the last event
		// is Cancel, the status code is 0 and every result string is empty.
		Assert.False(krm.ExecuteModal(new IntPtr(42)));

		Assert.Equal(krmError.krmErrorUserCancel, krm.LastError);
		Assert.Equal(krmStatusCodes.krmStatusCancel, events[events.Count - 1].enStatus);
		Assert.Equal(0, krm.StatusCode);
		Assert.Equal("", krm.TransactionID);
		Assert.Equal("", krm.TransactionKey);
		Assert.Equal("", krm.LicenseKey);
		Assert.Equal("", krm.OrderXML);
	}

	[Fact]
	public void ExecuteWithARequiredValueEmptyNamesIt()
	{
		KRM krm = Configured();
		// Emptying a required value makes Execute fail with that value's error even when paid, and
		// no transaction ID is produced.
		krm.ProductSupplierSKU = "";
		krmStubSetPaid(1);

		Assert.False(krm.Execute());
		Assert.Equal(krmError.krmErrorNoSupplierSKU, krm.LastError);
		Assert.Equal("", krm.TransactionID);
	}

	[Fact]
	public void AddPriceTakesOnePricePerCurrencyAndRefusesABadOne()
	{
		KRM krm = Configured();
		Assert.True(krm.AddPrice("USD", 12.5, null));
		// USD 12.5 shows in OrderXML as 12.50, so prices are written with two decimals; the
		// four-letter code EURO is refused and never reaches the XML.
		Assert.True(krm.AddPrice("GBP", 9.75, "USD"));
		Assert.False(krm.AddPrice("EURO", 11, null));
		krmStubSetPaid(1);

		Assert.True(krm.Execute());
		Assert.Contains("<price currency=\"USD\">12.50</price>", krm.OrderXML);
		Assert.Contains("<price currency=\"GBP\">9.75</price>", krm.OrderXML);
		Assert.DoesNotContain("EURO", krm.OrderXML);
	}

	[Fact]
	public void CloseWizardFromAHandlerEndsTheRun()
	{
		KRM krm = Configured();
		// Outside a run there is no wizard to close, so CloseWizard returns false; called from the
		// DisplayGUI handler it returns true, and Execute then fails with UserCancel before any
		// transaction starts.
		Assert.False(krm.CloseWizard());
		bool closed = false;
		krm.OnKRMEvent += (sender, e) => {
			if (e.enStatus == krmStatusCodes.krmStatusDisplayGUI)
				closed = ((KRM)sender).CloseWizard();
		};
		krmStubSetPaid(1);

		Assert.False(krm.Execute());
		Assert.True(closed);
		Assert.Equal(krmError.krmErrorUserCancel, krm.LastError);
		Assert.DoesNotContain(events, e => e.enStatus == krmStatusCodes.krmStatusTransactionStart);
		Assert.Equal("", krm.TransactionID);
	}

	[Fact]
	public void DisposeFreesTheModule()
	{
		// Copying the module under a fresh name gives it a unique path, so /proc/self/maps, which
		// exists only on Linux, shows whether that exact module is still mapped.
		string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dll");
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "krm.dll"), copy);
		KRM krm = new KRM();
		krm.DLL = copy;
		Assert.True(krm.Init());
		Assert.Contains(copy, File.ReadAllText("/proc/self/maps"));

		krm.Dispose();
		Assert.DoesNotContain(copy, File.ReadAllText("/proc/self/maps"));
		File.Delete(copy);
	}

	[Fact]
	public void TheToolboxBitmapIsEmbedded()
	{
		// The attribute is read through TypeDescriptor and its image is loaded for the KRM type; a
		// 16 by 16 size shows the bitmap was found.
		var attribute = (ToolboxBitmapAttribute)TypeDescriptor.GetAttributes(typeof(KRM))[typeof(ToolboxBitmapAttribute)];
		Image image = attribute.GetImage(typeof(KRM));
		Assert.Equal(new Size(16, 16), image.Size);
	}
}
