using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections.Specialized;
using System.Text;

/*
 * Module:		krm.cs
 * 
 * This module implements a C# wrapper class for the Welvavia Registration Module.
 */
namespace welvavia
{
	// Structures to hold KRM Interface data
	//---------------------------------------------------------
	/// <summary>
	/// Structure that holds the KRM version information.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct TKRMVersionInfo
	{
		/// <summary>
		/// Size of this structure
		/// </summary>
		public uint dwVersionInfoSize;
		/// <summary>
		/// Major version
		/// </summary>
		public uint dwMajorVersion;
		/// <summary>
		/// Minor version
		/// </summary>
		public uint dwMinorVersion;
		/// <summary>
		/// Build number of the version
		/// </summary>
		public uint dwBuildNumber;
	}


	// Enumerations to be used with KRM
	//---------------------------------------------------------
	/// <summary>
	/// The version of the KRM module
	/// </summary>
	public enum krmVersion : uint
	{
		/// <summary>
		/// Major Version
		/// </summary>
		krmVersionMajor = 1,
		/// <summary>
		/// Minor Version
		/// </summary>
		krmVersionMinor = 1,
		/// <summary>
		/// Build
		/// </summary>
		krmVersionBuild = 3
	}

	/// <summary>
	/// Status codes that can be received through the callback
	/// </summary>
	public enum krmStatusCodes : uint
	{
		/// <summary>
		/// An error occurred
		/// </summary>
		krmStatusError					= 0x00000000,
		/// <summary>
		/// The user cancelled the operation
		/// </summary>
		krmStatusCancel					= 0x00000001,
		/// <summary>
		/// The KRM was successfully initialized
		/// </summary>
		krmStatusInitSuccess			= 0x00000010,
		/// <summary>
		/// The Initialization Document is being downloaded.
		/// </summary>
		krmStatusDownloadInitDoc		= 0x00000020,
		/// <summary>
		/// The Initialization Document was successfully downloaded.
		/// </summary>
		krmStatusInitDocSuccess			= 0x00000021,
		/// <summary>
		/// The wizard was started
		/// </summary>
		krmStatusDisplayGUI				= 0x00000030,
		/// <summary>
		/// The purchase transfer has started
		/// </summary>
		krmStatusTransactionStart		= 0x00000040,
		/// <summary>
		/// The purchase transfer has finished
		/// </summary>
		krmStatusTransactionResult		= 0x00000041,
		/// <summary>
		/// The TransactionID is available
		/// </summary>
		krmStatusTransactionID			= 0x00000042,
		/// <summary>
		/// The TransactionKey is available
		/// </summary>
		krmStatusTransactionKey			= 0x00000043,
		/// <summary>
		/// TestOrder is available
		/// </summary>
		krmStatusTestOrder				= 0x00000044,
		/// <summary>
		/// UserName is available
		/// </summary>
		krmStatusUserName				= 0x00000045,
		/// <summary>
		/// LicenseKey is available
		/// </summary>
		krmStatusLicenseKey				= 0x00000046,
		/// <summary>
		/// The order XML is available
		/// </summary>
		krmStatusKartOrderXML			= 0x00000047
	}

	/// <summary>
	/// Errors that may occur while using the KRM.
	/// </summary>
	public enum krmError : int
	{
		/// <summary>
		/// No error occurred
		/// </summary>
		krmErrorOk				= 0,
		/// <summary>
		/// krm.dll could not be loaded or the function entry points could not be resolved
		/// </summary>
		krmErrorDLLNotFound		= -1,
		/// <summary>
		/// krm.dll has the wrong version
		/// </summary>
		krmErrorWrongDLLVersion	= -2,
		/// <summary>
		/// KRM.Init() was not called.
		/// </summary>
		krmErrorNotInitialized		= -5,
		/// <summary>
		/// An internal error occurred
		/// </summary>
		krmErrorException			= -6,
		/// <summary>
		/// One of the arguments passed to KRM.DLL is not valid
		/// </summary>
		krmErrorInvalidArgument		= -7,
		/// <summary>
		/// The Supplier's Welvavia-ID was not set
		/// </summary>
		krmErrorNoSupplierID		= -11,
		/// <summary>
		/// Product Name was not set
		/// </summary>
		krmErrorNoProductName		= -12,
		/// <summary>
		/// Product DB-Name was not set
		/// </summary>
		krmErrorNoProductDbName		= -13,
		/// <summary>
		/// Supplier SKU was not set
		/// </summary>
		krmErrorNoSupplierSKU		= -14,
		/// <summary>
		/// Connect Failure URL was not set
		/// </summary>
		krmErrorNoConnectFailURL	= -15,
		/// <summary>
		/// Transact Failure URL was not set
		/// </summary>
		krmErrorNoTransactFailURL	= -16,
		/// <summary>
		/// the supplied currency string is no valid ISO-Currency string
		/// </summary>
		krmErrorInvalidCurrency		= -17,
		/// <summary>
		/// The init string does not contain any valid initialization options.
		/// </summary>
		krmErrorNoValidInitString   = -18,

        /// <summary>
		/// The user cancelled the operation.
		/// </summary>
		krmErrorUserCancel			= -30,
		/// <summary>
		/// The KRM was unable to download the Initialization Document URL.
		/// </summary>
		krmErrorInitDocURLDownloadFailed	= -40,
		/// <summary>
		/// The Initialization Document URL File could not be parsed.
		/// </summary>
		krmErrorInitDocURLParseError		= -41,
		/// <summary>
		/// The KRM could not download the Initialization Document.
		/// </summary>
		krmErrorInitDocDownloadFailed		= -42,
		/// <summary>
		/// The Initialization Document is not valid.
		/// </summary>
		krmErrorInvalidInitDoc				= -43,
		/// <summary>
		/// The Initialization Document has the wrong status.
		/// </summary>
		krmErrorInitDocStatusError			= -44,
		/// <summary>
		/// The Initialization Document could not be parsed.
		/// </summary>
		krmErrorInitDocParseError			= -45,
		/// <summary>
		/// The contents of the Document are missing.
		/// </summary>
		krmErrorInitDocContentsMissing		= -46,
		/// <summary>
		/// The KRM could not download the transaction results.
		/// </summary>
		krmErrorOrderDownloadFailed			= -50,
		/// <summary>
		/// The order XML is not valid.
		/// </summary>
		krmErrorOrderXMLInvalid				= -51,
		/// <summary>
		/// An internal error occurred while parsing the XML.
		/// </summary>
		krmErrorOrderXMLException			= -52,
		/// <summary>
		/// Unable to decode the transaction results.
		/// </summary>
		krmErrorOrderDecodeFailed			= -53,
		/// <summary>
		/// The XML order data could not be parsed.
		/// </summary>
		krmErrorOrderXMLParseError			= -54,
		/// <summary>
		/// The transaction order has failed.
		/// </summary>
		krmErrorOrderFailed					= -55,
		/// <summary>
		/// An unsupported data encoding has been specified.
		/// </summary>
		krmErrorUnsupportedXMLEncoding		= -56
	}

	/// <summary>
	/// Valid values for KRM.GetResult()
	/// </summary>
	public enum krmGetData : uint
	{
		/// <summary>
		/// Retrieve the overall KRM result status
		/// </summary>
		krmGetStatusCode						= 0x00000000,
		/// <summary>
		/// Retrieve a value indiating whether the transaction was a test order
		/// </summary>
		krmGetTestOrder							= 0x00000001,
		/// <summary>
		/// Retrieve the transaction key
		/// </summary>
		krmGetTransactionKey					= 0x00000010,
		/// <summary>
		/// Retrieve the unique Welvavia transaction ID
		/// </summary>
		krmGetTransactionID						= 0x00000011,
		/// <summary>
		/// Retrieve the username
		/// </summary>
		krmGetUserName							= 0x00000012,
		/// <summary>
		/// Retrieve the license key checkword
		/// </summary>
		krmGetLicenseKey						= 0x00000013,
		/// <summary>
		/// Retrieve the order result XML
		/// </summary>
		krmGetOrderXML							= 0x00000020
	}
	
	/// <summary>
	/// Valid values for KRM.SetData
	/// </summary>
	public enum krmSetData : uint
	{
		/// <summary>
		/// Set the username
		/// </summary>
		krmSetUserName							= 0x00000001,
		/// <summary>
		/// Set the user's country
		/// </summary>
		krmSetUserCountry						= 0x00000006,
		/// <summary>
		/// Set the exempt VAT flag - 1 for exempty VAT, 0 otherwise
		/// </summary>
		krmSetExemptVAT							= 0x0000000A,
		/// <summary>
		/// Set the currency (requires string in 3-letter ISO format)
		/// </summary>
		krmSetCurrencyCode						= 0x0000000B,
		/// <summary>
		/// Set an ACG variable (requires string in the following format: name="value")
		/// </summary>
		krmSetACGVar							= 0x0000000D,
		/// <summary>
		/// Set an order pass through data value (requires a string)
		/// </summary>
		krmSetOrderPassThroughData				= 0x0000000E,
		/// <summary>
		/// Set an affiliate tracking data (requires a string)
		/// </summary>
		krmSetAffiliateTrackingData				= 0x0000000F,
		/// <summary>
		/// Set a Purchase Order number value (requires a string)
		/// </summary>
		krmSetPurchaseOrderData					= 0x00000010,
		/// <summary>
		/// Set the number of tries the KRM shall try to connect to the Welvavia server.
		/// </summary>
		krmSetConnectLimit						= 0x00000020,
		/// <summary>
		/// Set the number of seconds until the init URL connection will time out.
		/// </summary>
		krmSetInitURLTimeout					= 0x00000021,
		/// <summary>
		/// Set the number of seconds until the init document connection will time out.
		/// </summary>
		krmSetInitDocTimeout					= 0x00000022,
		/// <summary>
		/// Overall transaction timeout in seconds.
		/// </summary>
		krmSetTransactionTimeout				= 0x00000023,
		/// <summary>
		/// Set the supplier's name (requires a string)
		/// </summary>
		krmSetSupplierName						= 0x00000100,
		/// <summary>
		/// Set the supplier's ID (requires a string)
		/// </summary>
		krmSetSupplierID						= 0x00000101,
		/// <summary>
		/// Set the supplier's URL (requires a string)
		/// </summary>
		krmSetSupplierURL						= 0x00000102,
		/// <summary>
		/// Set the supplier's E-Mail address (requires a string)
		/// </summary>
		krmSetSupplierEMail						= 0x00000103,
		/// <summary>
		/// Set the product DB name (requires a string)
		/// </summary>
		krmSetProductDbName						= 0x00000110,
		/// <summary>
		/// Set the product's partno (requires a string)
		/// </summary>
		krmSetProductPartNo						= 0x00000111,
		/// <summary>
		/// Set the product's supplier SKU (requires a string)
		/// </summary>
		krmSetProductSupplierSKU				= 0x00000112,
		/// <summary>
		/// Set the product's name - language or script specific data can be supplied with a 'language=name' string
		/// </summary>
		krmSetProductName						= 0x00000113,
		/// <summary>
		/// Set the product's version number (requires a string)
		/// </summary>
		krmSetProductVersion					= 0x00000114,
		/// <summary>
		/// Set the URL to forward the users browser to if the transaction failed (analog to connection failure)
		/// </summary>
		krmSetTransactFailURL					= 0x00000120,
		/// <summary>
		/// Set the fail URLs that should be used for connection problems (requires a string)
		/// </summary>
		krmSetConnectFailURL					= 0x00000121,
		/// <summary>
		/// Set the language that should be used by the wizard (requires ISO language code as string)
		/// </summary>
		krmSetLanguage							= 0x00001001,
		/// <summary>
		/// Set value indicating whether the wizard shall display the regeistration code after a successful transaction (requires an int value)
		/// </summary>
		krmSetShowRegCode						= 0x00001004,
		/// <summary>
		/// Set value indicating whether the wizard shall display the message that this application can be unlocked (requires an int value)
		/// </summary>
		krmSetShowUnlockText					= 0x00001005,
		/// <summary>
		/// Set bool value - if true this will mark it as a test order
		/// </summary>
		krmSetTestOrder							= 0x00001010,
		/// <summary>
		/// Override the language that is used to process XML, as language modules don't always include all messages.
		/// </summary>
		krmSetLanguageXML						= 0x00001011,
		/// <summary>
		/// Override the language that is used to process receipts, as language modules don't always include all messages.
		/// </summary>
		krmSetLanguageReceipt					= 0x00001012,

		/// <summary>
		/// A special initialization string (reserved for future use).
		/// </summary>
		krmSetInitializationString				= 0x00002000
	}

	/// <summary>
	/// Error codes that may be returned by a Welvavia or cFx transaction.
	/// </summary>
	public enum krmOrderResults : int
	{
		/// <summary>
		/// A general network error occurred. No connection could be opened.
		/// </summary>
		krmOrderNetworkError		= -2000,
		/// <summary>
		/// A response error occurred. A socket connection could be opened but the HTTP protocol failed.
		/// </summary>
		krmOrderResponseError		= -1000,
		/// <summary>
		/// The order was reported as being invalid.
		/// </summary>
		krmOrderInvalid				= 0,
		/// <summary>
		/// The order was reported as being duplicate.
		/// </summary>
		krmOrderDuplicate			= 1000,
		/// <summary>
		/// The order failed and no charge was made.
		/// </summary>
		krmOrderFailureNoCharge		= 2000,
		/// <summary>
		/// The order failed and the user was charged.
		/// </summary>
		krmOrderFailureCharged		= 3000,
		/// <summary>
		/// The order failed and Welvavia could not determine whether the user was charged or not.
		/// </summary>
		krmOrderFailureUnknownCharge= 4000,
		/// <summary>
		/// The order has failed because Welvavia cancelled the order because further investigation is needed before a licence can be given.
		/// </summary>
		krmOrderOrderApprovalNeeded = 4500,
		/// <summary>
		/// The order was successful.
		/// </summary>
		krmOrderSuccess				= 5000
	}

	// Public event and delegate declaration
	// --------------------------------------------------------

	/// <summary>
	/// Class that encapsulates more detailed information about krmStatusEvents.
	/// </summary>
	public class krmEventArgs : System.EventArgs
	{
		/// <summary>
		/// The status code of the event
		/// </summary>
		public readonly krmStatusCodes	enStatus;
		/// <summary>
		/// An integer value as sent by KRM.DLL
		/// </summary>
		public readonly int nValue;
		/// <summary>
		/// A string as sent by KRM.DLL
		/// </summary>
		public readonly string sValue;

		/// <summary>
		/// Constructor
		/// </summary>
		public krmEventArgs(krmStatusCodes enStatus, int nValue, string sValue)
		{
			this.enStatus	= enStatus;
			this.nValue		= nValue;
			this.sValue		= sValue;
		}


	}


	/// <summary>
	/// This class wraps around the KRM.DLL
	/// </summary>
	[ToolboxBitmap(typeof(KRM), "welvavia.krmNET")]
	public class KRM : System.ComponentModel.Component
	{
		// Non-public fields
		private string m_sSupplierName;
		private string m_sSupplierURL;
		private string m_sSupplierEMail;
		private string m_sSupplierID;

		/// <summary>
		/// One entry per language or script, each of the form 'lang=name'. All entries are sent on
		/// each run.
		/// </summary>
		private StringCollection m_lstProductName;

		private string m_sProductDbName;
		private string m_sProductVersion;
		private string m_sProductPartNo;
		private string m_sProductSupplierSKU;

		private int   m_nConnectLimit;
		private int   m_nInitURLTimeout;
		private int   m_nInitDOCTimeout;
		private int   m_nTransactTimeout;

		private	int   m_nTestOrder;

		private bool  m_bExcemptVAT;
		private bool  m_bShowRegCode;
		private bool  m_bShowUnlockText;
		

		private string m_sDLL;

		private string m_sConnectFailURL;
		private string m_sTransactFailURL;

		private string m_sUserName;
		private string m_sUserCountry;
		private string m_sCurrency;
		private string m_sLangCode;
		private string m_sOrderPassThroughData;
		private string m_sPurchaseOrderData;

		/// <summary>
		/// Each entry has the form name="value" and is sent as its own call on each run.
		/// </summary>
		private StringCollection m_lstACGVar;

		private string m_sTransactionID;
		private string m_sTransactionKey;
		private string m_sOrderResultXML;
		private string m_sLicenseKey;

		private int		m_nStatusCode;
		/// <summary>
		/// Starts as NotInitialized, so LastError already explains a false return from Execute,
		/// ExecuteModal, CloseWizard or AddPrice made before Init.
		/// </summary>
		private krmError	m_enLastError = krmError.krmErrorNotInitialized;
		private bool		m_bInit;

		private IntPtr	m_hModule;
		private TKRMVersionInfo m_rVersion;
		private krmCallbackDelegate m_evCallback;

		/// <summary>
		/// Native signature for the progress callback. The string arrives as LPTStr, so the handler
		/// gets a managed copy and must not keep any native pointer to it.
		/// </summary>
		private delegate void krmCallbackDelegate(int nStatus, int nValue, [MarshalAs(UnmanagedType.LPTStr)] string sValue);
		private void krmCallbackHandler(int nStatusID, int nValue, string sValue)
		{
			// The raw status is cast without checking it. A value not listed in krmStatusCodes
			// still passes through as its number.
			krmStatusCodes	enStatus = (krmStatusCodes)nStatusID;
			krmEventArgs	kEvent = new krmEventArgs(enStatus, nValue, sValue);

			// With no subscribers the status is dropped. Handlers run inside the native callback,
			// while the DLL is waiting for it to return.
			if (OnKRMEvent != null)
				OnKRMEvent(this, kEvent);
		}

		// DLL Interface functions for KRM

		/// <summary>
		/// Imported function for the module KERNEL32.DLL - exported function LoadLibrary
		/// </summary>
		/// <param name="lpFileName">The name or path of the module to load.</param>
		/// <returns>The module handle or zero on failure.</returns>
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr LoadLibrary(string lpFileName);
		
		/// <summary>
		/// Imported function for the module KERNEL32.DLL - exported function FreeLibrary
		/// </summary>
		/// <param name="hModule">The module handle to free.</param>
		/// <returns>Indicates whether the operation was successful.</returns>
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool FreeLibrary(IntPtr hModule);
		
		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmGetVersion
		/// </summary>
		/// <param name="lpKRMVersionInfo">The TKRMVersionInfo struct.</param>
		/// <returns>True.</returns>
		[DllImport(@"krm.dll")]
		private static extern bool krmGetVersion(ref TKRMVersionInfo lpKRMVersionInfo);

		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmSetDataStr
		/// </summary>
		/// <param name="nDataID">An integer specifying which data to set. Must be one of the values specified in the krmSetData enumeration, e.g. (int)krmSetData.krmSetUserName</param>
		/// <param name="sValue">A string containing the value</param>
		/// <returns>Indicates whether the operation was successful.</returns>
		[DllImport(@"krm.dll", CharSet = CharSet.Unicode)]
		private static extern bool krmSetDataStr(int nDataID, [MarshalAs(UnmanagedType.LPTStr)] string sValue);

		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmSetDataInt
		/// </summary>
		/// <param name="nDataID">An integer specifying which data to set. Must be one of the values specified in the krmSetData enumeration, e.g. (int)krmSetData.krmSetTestOrder</param>
		/// <param name="nValue">An integer value</param>
		/// <returns>Indicates whether the operation was successful.</returns>
		[DllImport("krm.dll")]
		private static extern bool krmSetDataInt(int nDataID, int nValue);

		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmAddPrice
		/// </summary>
		/// <param name="sCurrency">The currency code in ISO format (e.g. USD for US Dollar)</param>
		/// <param name="dPrice">The price (in the currency specified)</param>
		/// <param name="sBaseCurrency">The base currency for conversion - set to null</param>
		/// <returns>Indicates whether the operation was successful.</returns>
		[DllImport(@"krm.dll", CharSet = CharSet.Unicode)]
		private static extern bool krmAddPrice([MarshalAs(UnmanagedType.LPTStr)] string sCurrency, double dPrice, [MarshalAs(UnmanagedType.LPTStr)] string sBaseCurrency);

		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmExec
		/// </summary>
		/// <returns>Indicates whether the operation was successful.</returns>
		[DllImport("krm.dll")]
		private static extern bool krmExec();
		
		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmExecModal
		/// </summary>
		/// <returns>Indicates whether the operation was successful.</returns>
		[DllImport("krm.dll")]
		private static extern bool krmExecModal(IntPtr hwndParent);

		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmCloseWizard
		/// </summary>
		/// <returns>Indicates whether the operation was successful.</returns>
		[DllImport("krm.dll")]
		private static extern bool krmCloseWizard();

		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmGetLastError
		/// </summary>
		/// <returns><see cref="krmError">KRM Error Codes.</see></returns>
		[DllImport("krm.dll")]
		private static extern int krmGetLastError();

		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmGetResultStr
		/// </summary>
		/// <param name="nResultID">An integer specifying which data to retrieve. Must be one of the values specified in the krmGetData enumeration, e.g. (int)krmGetData.krmGetUserName</param>
		/// <param name="sValue">A StringBuilder holding the string.</param>
		/// <param name="nBufSize">The size of the buffer.</param>
		/// <returns>Size of the string or 0 if it does not exist.</returns>
		[DllImport(@"krm.dll", CharSet = CharSet.Unicode)]
		private static extern int krmGetResultStr(int nResultID, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder sValue, int nBufSize);

		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmGetResultInt
		/// </summary>
		/// <param name="nResultID">An integer specifying which data to retrieve. Must be one of the values specified in the krmGetData enumeration, e.g. (int)krmGetData.krmGetTestOrder</param>
		/// <param name="nValue">The int that shall receive the result</param>
		/// <returns>1 if the data stored is of type long or 0 if it is not.</returns>
		[DllImport("krm.dll")]
		private static extern int krmGetResultInt(int nResultID, ref int nValue);

		/// <summary>
		/// Imported function for the module KRM.DLL - exported function krmSetCallback
		/// </summary>
		/// <param name="callback">Address of a callback function that conforms to krmCallbackDelegate.</param>
		/// <param name="dwUser">Any value.</param>
		[DllImport("krm.dll")]
		private static extern void krmSetCallback(krmCallbackDelegate callback, uint dwUser);

		/// <summary>
		/// Sends each string of the list as one call with the same data ID, in list order.
		/// </summary>
		private void SendList(int iDataID, StringCollection lstList)
		{
			foreach (string sItem in lstList)
				krmSetDataStr(iDataID, sItem);
		}


		/// <summary>
		/// Two-call pattern. The first call, with a null buffer and size 0, only asks for the
		/// length of the result. The second call fills a buffer of that capacity. For example, if
		/// the first call returns 12, the builder is created with capacity 12 and passed with
		/// nBufSize 12. When the result does not exist, the size is 0 and sResult becomes an empty
		/// string.
		/// </summary>
		private void GetString(krmGetData nResultID, ref string sResult)
		{
			// Get the size of the result.
			int nResultSize = krmGetResultStr((int)nResultID, null, 0);
			
			// Create a new StringBuilder and call krmGetResultStr
			StringBuilder sBuffer = new StringBuilder(nResultSize);
			krmGetResultStr((int)nResultID, sBuffer, nResultSize);
			sResult = sBuffer.ToString();
		}

		/// <summary>
		/// Pushes every configured value into the DLL before each wizard run, so changes made to
		/// properties between runs take effect. Values go over even when they are empty strings or
		/// zero. Callers must call this only after Init has loaded the module, because every call
		/// here goes into krm.dll.
		/// </summary>
		private void PrepareExecute()
		{
			krmSetDataStr((int)krmSetData.krmSetSupplierID,     m_sSupplierID);
			krmSetDataStr((int)krmSetData.krmSetSupplierName,   m_sSupplierName);
			krmSetDataStr((int)krmSetData.krmSetSupplierURL,    m_sSupplierURL);
			krmSetDataStr((int)krmSetData.krmSetSupplierEMail,  m_sSupplierEMail);
			krmSetDataStr((int)krmSetData.krmSetTransactFailURL, m_sTransactFailURL);
			krmSetDataStr((int)krmSetData.krmSetConnectFailURL, m_sConnectFailURL);
			
			krmSetDataStr((int)krmSetData.krmSetProductPartNo,  m_sProductPartNo);
			krmSetDataStr((int)krmSetData.krmSetProductDbName,  m_sProductDbName);
			krmSetDataStr((int)krmSetData.krmSetProductSupplierSKU, m_sProductSupplierSKU);
			// Each entry of ProductName is sent as its own krmSetProductName call, in collection
			// order, so several 'language=name' entries can be supplied. An empty collection sends
			// nothing.
			SendList((int)krmSetData.krmSetProductName, m_lstProductName);
			krmSetDataStr((int)krmSetData.krmSetProductVersion, m_sProductVersion);

			krmSetDataStr((int)krmSetData.krmSetOrderPassThroughData, m_sOrderPassThroughData);
			krmSetDataStr((int)krmSetData.krmSetPurchaseOrderData,	  m_sPurchaseOrderData);

			krmSetDataStr((int)krmSetData.krmSetLanguage,		m_sLangCode);

			// Each ACG entry, of the form name="value", is sent as a separate call. An empty
			// collection sends nothing.
			SendList((int)krmSetData.krmSetACGVar, m_lstACGVar);

			krmSetDataStr((int)krmSetData.krmSetUserName,		m_sUserName);
			krmSetDataStr((int)krmSetData.krmSetUserCountry,	m_sUserCountry);
			krmSetDataStr((int)krmSetData.krmSetCurrencyCode,	m_sCurrency);
			
			// TestOrder is kept as 0 or 1 so it can be passed directly as the int the DLL expects.
			krmSetDataInt((int)krmSetData.krmSetTestOrder,		m_nTestOrder);
			// Convert.ToInt32 turns the bool into 1 or 0, the int form the DLL takes for flags.
			krmSetDataInt((int)krmSetData.krmSetExemptVAT,		Convert.ToInt32(m_bExcemptVAT));

			// Set visual options
			krmSetDataInt((int)krmSetData.krmSetShowRegCode,	Convert.ToInt32(m_bShowRegCode));
			krmSetDataInt((int)krmSetData.krmSetShowUnlockText,	Convert.ToInt32(m_bShowUnlockText));

		    // Set KRM parameters
			krmSetDataInt((int)krmSetData.krmSetInitDocTimeout, m_nInitDOCTimeout);
			krmSetDataInt((int)krmSetData.krmSetInitURLTimeout, m_nInitURLTimeout);
			krmSetDataInt((int)krmSetData.krmSetConnectLimit,   m_nConnectLimit);
			krmSetDataInt((int)krmSetData.krmSetTransactionTimeout, m_nTransactTimeout);

			// Clears the results of any previous run before the wizard starts. Otherwise a
			// cancelled or failed run would leave the previous transaction's ID, key and license
			// visible through the properties.
			m_nStatusCode		= 0;
			m_sTransactionKey	= "";
			m_sTransactionID	= "";
			m_sOrderResultXML	= "";
			m_sLicenseKey		= "";
			
			// Install the callback
			krmSetCallback(m_evCallback, 0);

		}



		/// <summary>
		/// Reads the outcome of the finished wizard back into the fields exposed by the read-only
		/// properties. It must run after krmExec or krmExecModal returns.
		/// </summary>
		private void ExtractResults()
		{
			// Retrieve the TestOrder result
			krmGetResultInt((int)krmGetData.krmGetTestOrder, ref m_nTestOrder);
			krmGetResultInt((int)krmGetData.krmGetStatusCode, ref m_nStatusCode);

			GetString(krmGetData.krmGetTransactionKey,	ref m_sTransactionKey);
			GetString(krmGetData.krmGetTransactionID,	ref m_sTransactionID);
			// UserName is replaced by the name the DLL returns. The next run therefore presets the
			// name the user entered last time.
			GetString(krmGetData.krmGetUserName,		ref m_sUserName);
			GetString(krmGetData.krmGetLicenseKey,		ref m_sLicenseKey);
			GetString(krmGetData.krmGetOrderXML,		ref m_sOrderResultXML);

			// Unregisters the callback so the DLL holds no pointer into this object between runs.
			krmSetCallback(null, 0);
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public KRM() {
			// This call is required by the Windows.Forms Component Designer.
			InitializeComponent();

			// Properly initialize fields in this class.
			m_hModule = IntPtr.Zero;
			m_rVersion = new TKRMVersionInfo();
			// The delegate is kept in a field so the same instance is the one handed to
			// krmSetCallback. The native side holds only a function pointer, so this field is what
			// stops the delegate from being collected while the DLL may still call it.
			m_evCallback = new krmCallbackDelegate(this.krmCallbackHandler);

			m_sSupplierName = "";
			m_sSupplierURL = "";
			m_sSupplierEMail = "";
			m_sSupplierID = "";
			
			m_lstProductName = new StringCollection();

			m_sProductDbName = "";
			m_sProductVersion = "";
			m_sProductPartNo = "";
			m_sProductSupplierSKU = "";
			
			// Init loads from this name or path, so DLL must be set before Init is called. The
			// DllImport declarations also name krm.dll.
			m_sDLL = @"krm.dll";

			m_nTestOrder = 0;

			m_bExcemptVAT = false;
			// Both visual options default to shown, which matches the DefaultValue(true)
			// attributes on their properties.
			m_bShowRegCode = true;
			m_bShowUnlockText = true;

			// Zero means "use the DLL's own default". The property descriptions give these
			// defaults as 3 tries, 30 s, 30 s and 60 s.
			m_nConnectLimit = 0;
			m_nInitURLTimeout = 0;
			m_nInitDOCTimeout = 0;
			m_nTransactTimeout = 0;

			m_sConnectFailURL = "";
			m_sTransactFailURL = "";

			m_sUserName = "";
			m_sUserCountry = "";
			m_sLangCode = "";

			m_sCurrency = "";

			m_sOrderPassThroughData = "";
			m_sPurchaseOrderData = "";

			m_lstACGVar = new StringCollection();

			m_sTransactionID = "";
			m_sTransactionKey = "";
			m_sOrderResultXML = "";
			m_sLicenseKey = "";

			m_nStatusCode = 0;
		}

		/// <summary>
		/// Finalization, default dispose method
		/// </summary>
		protected override void Dispose(bool disposing ) {
			// Unloads the module on explicit disposal. GC.KeepAlive keeps the callback delegate
			// reachable at least up to this point.
			if (disposing) {
				// Free DLL
				FreeLibrary(m_hModule);
				// Avoid GC of callback
				GC.KeepAlive(m_evCallback);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns string representation of component.
		/// </summary>
		public override string ToString() {
			return "Not supported!";
		}

		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent() {
		}

		/// <summary>
		/// Initializes the KRM.DLL interface. Must be called before KRM.Execute() is called.
		/// </summary>
		///
		/// <returns>True if the DLL was successfully initialized or false otherwise
		/// <br />NOTE : After receiving a false return code, the LastError property can be queried to get the cause of the error.
		/// </returns>
		public bool Init() {

			// LoadLibrary returns a null handle on failure. The result is checked right away,
			// before any krm.dll entry point is called.
			m_hModule = LoadLibrary(m_sDLL);

			// A zero handle means the module could not be loaded. Init then returns false with
			// LastError set to DLLNotFound.
			if (m_hModule.ToInt32() == 0) {		// returned NULL
				m_enLastError = krmError.krmErrorDLLNotFound;
				return(false);
			}

			// Check Version
			m_rVersion.dwVersionInfoSize = (uint)Marshal.SizeOf(m_rVersion);
			krmGetVersion( ref m_rVersion);

			// Only the exact version 1.1.3, the values in krmVersion, sets m_bInit to true. Any
			// other build reports WrongDLLVersion, and the wrapper then refuses to run the wizard.
			if ((m_rVersion.dwMajorVersion == (uint)krmVersion.krmVersionMajor)
				& (m_rVersion.dwMinorVersion == (uint)krmVersion.krmVersionMinor)
				& (m_rVersion.dwBuildNumber == (uint)krmVersion.krmVersionBuild))
					m_bInit = true;
			else
				m_enLastError = krmError.krmErrorWrongDLLVersion;

			return(m_bInit);
		}


		/// <summary>
		/// Executes the KRM.DLL.
		/// </summary>
		/// <returns>True if successful, otherwise false</returns>
		public bool Execute() {
			bool bResult = false;

			// Without a successful Init nothing is sent to the DLL, and the method returns false.
			if (m_bInit) {
				PrepareExecute();

				bResult = krmExec();
				// The error is read immediately after the wizard returns, before ExtractResults
				// makes further DLL calls.
				m_enLastError = (krmError)krmGetLastError();

				// Results are extracted whether or not krmExec reported success, so a failed or
				// cancelled run still updates StatusCode and clears or replaces the result
				// strings.
				ExtractResults();
			}

			return(bResult);	
		}

		/// <summary>
		/// Executes the KRM.DLL Modally to the given window handle.
		/// </summary>
		/// <param name="hwndParent">The window handle to be used as parent for the KRM window.</param>
		/// <returns>True if successful, otherwise false</returns>
		public bool ExecuteModal(IntPtr hwndParent) {
			bool bResult = false;

			if (m_bInit) {
				PrepareExecute();

				// Same sequence as Execute. The only difference is that the wizard is shown modal
				// to hwndParent.
				bResult = krmExecModal(hwndParent);
				m_enLastError = (krmError)krmGetLastError();

				ExtractResults();
			}

			return(bResult);	
		}

		/// <summary>
		/// Closes the KRM window
		/// </summary>
		/// <returns>True if successful, otherwise false</returns>
		public bool CloseWizard()
		{
			bool bResult = false;

			// Returns false without calling the DLL when Init has not succeeded.
			if (m_bInit) {
				bResult = krmCloseWizard();
			}

			return(bResult);
		}

		/// <summary>
		/// Adds a price, relative to a base currency if specified.
		/// </summary>
		/// <param name="sCurrency">The currency code in ISO format (e.g. USD for US Dollar)</param>
		/// <param name="fPrice">The price (in the currency specified)</param>
		/// <param name="sBaseCurrency">The base currency for conversion - set to null</param>
		/// <returns>True if successful, otherwise false</returns>
		public bool AddPrice(string sCurrency, double fPrice, string sBaseCurrency)
		{
			bool bResult = false;

			// Prices can be added only after Init. Each call adds one price, so several currencies
			// can be offered by calling this once per currency.
			if (m_bInit) {
				bResult = krmAddPrice(sCurrency, fPrice, sBaseCurrency);
			}

			return(bResult);
		}

		/// <summary>
		/// Returns if KRM.DLL has been and initialized.
		/// </summary>
		[Browsable(false)]
		public bool Initialized {
			get {
				return(m_bInit);
			}
		}

		/// <summary>
		/// Returns the version of KRM.DLL
		/// </summary>
		[Browsable(false)]
		public string Version
		{
			get {
				// The build number is padded to three digits. For example, version 1.1.3 is shown
				// as "1.1.003".
				return(m_rVersion.dwMajorVersion.ToString() + "." + m_rVersion.dwMinorVersion.ToString() + "." + String.Format("{0:000}", m_rVersion.dwBuildNumber));
			}
		}

		/// <summary>
		/// Returns the TKRMVersionInfo structure filled in by the call to KRM.Init()
		/// </summary>
		[Browsable(false)]
		public TKRMVersionInfo VersionInfo {
			get {
				return(m_rVersion);
			}
		}

		/// <summary>
		/// The last error that occurred while using KRM.DLL
		/// </summary>
		[Browsable(false)]
		public krmError LastError {
			get {
				return(m_enLastError);
			}
		}

		/// <summary>
		/// Returns the overall result of KRM.DLL - this value is only meaningful after the wizard has finished.
		/// </summary>
		[Browsable(false)]
		public int StatusCode
		{
			// Holds 0 until a run has finished. After that it holds the status read back from the
			// DLL.
			get {
				return(m_nStatusCode);
			}
		}

		/// <summary>
		/// Returns the transaction key given by Welvavia in a result.
		/// </summary>
		[Browsable(false)]
		public string TransactionKey
		{
			get {
				return(m_sTransactionKey);
			}
		}

		/// <summary>
		/// Returns the Welvavia transaction number of the current transaction
		/// </summary>
		[Browsable(false)]
		public string TransactionID
		{
			get {
				return(m_sTransactionID);
			}
		}

		/// <summary>
		/// Returns the order XML that Welvavia passed back to KRM.DLL.
		/// </summary>
		[Browsable(false)]
		public string OrderXML
		{
			get {
				return(m_sOrderResultXML);
			}
		}

		/// <summary>
		/// Returns the license key that Welvavia passed back to KRM.DLL.
		/// </summary>
		[Browsable(false)]
		public string LicenseKey
		{
			get {
				return(m_sLicenseKey);
			}
		}

		/// <summary>
		/// The supplier's name
		/// </summary>
		[Description("The name of the supplier. This value is required!")]
		[Browsable(true)]
		[Category ("Supplier")]
		public string SupplierName
		{
			get {
				return(m_sSupplierName);
			}
			set {
				m_sSupplierName	= value;
			}
		}

		/// <summary>
		/// The Welvavia supplier ID that was assigned to the supplier.
		/// </summary>
		[Description("The Welvavia ID of the supplier. This value is required!")]
		[Browsable(true)]
		[Category("Supplier")]
		public string SupplierID
		{
			get {
				return(m_sSupplierID);
			}
			set {
				m_sSupplierID = value;
			}
		}

		/// <summary>
		/// The E-Mail of the supplier
		/// </summary>
		[Description("Defines the E-Mail adddress of the supplier. This value is required!")]
		[Browsable(true)]
		[Category("Supplier"),]
		public string SupplierEMail
		{
			get {
				return(m_sSupplierEMail);
			}
			set {
				m_sSupplierEMail = value;
			}
		}

		/// <summary>
		/// The URL of the supplier
		/// </summary>
		[Description("The URL of the supplier's website.")]
		[Browsable(true)]
		[Category("Supplier")]
		public string SupplierURL
		{
			get {
				return(m_sSupplierURL);
			}
			set {
				m_sSupplierURL = value;
			}
		}

		/// <summary>
		/// The product name as in the Welvavia database to identify the product during registration.
		/// </summary>
		[Description("The name of the product in Welvavia's database. This value is required!")]
		[Browsable(true)]
		[Category("Product")]
		public string ProductDbName
		{
			get {
				return(m_sProductDbName);
			}
			set {
				m_sProductDbName = value;
			}
		}
		/// <summary>
		/// The name of the product.
		/// </summary>
		[Description("Defines the name of your product. Use <lang>=<Name> to specify the name in different languages or scripts.")]
		[Browsable(true)]
		[Category("Product")]
		[EditorAttribute("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]	
		public virtual StringCollection ProductName
		{
			// The collection has no setter. Callers and the designer fill it through Add, and
			// DesignerSerializationVisibility.Content makes the designer serialize its items.
			get {
				return(m_lstProductName); 
			}
		}

		/// <summary>
		/// The version of the product
		/// </summary>
		[Description("The version of the product. This value is required!")]
		[Browsable(true)]
		[Category("Product")]
		public string ProductVersion
		{
			get {
				return(m_sProductVersion);
			}
			set {
				m_sProductVersion = value;
			}
		}
		/// <summary>
		/// The part number of the product
		/// </summary>
		[Description("The part number of the product")]
		[Browsable(true)]
		[Category("Product")]
		public string ProductPartNo
		{
			get {
				return(m_sProductPartNo);
			}
			set {
				m_sProductPartNo = value;
			}
		}
		/// <summary>
		/// The supplier issued SKU when uploading the product to Welvavia
		/// </summary>
		[Description("ProductSupplierSKU")]
		[Browsable(true)]
		[Category("Product")]
		public string ProductSupplierSKU
		{
			get {
				return(m_sProductSupplierSKU);
			}
			set {
				m_sProductSupplierSKU = value;
			}
		}

		/// <summary>
		/// Sets the maximum number of tries the KRM should connect to the Welvavia server while trying to download the init doc.
		/// </summary>
		[Description("Number of times the KRM tries to connect to the Welvavia server. If 0 the default value of KRM.DLL (3) is used.")]
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("Connection")]
		public int ConnectLimit
		{
			get {
				return(m_nConnectLimit);
			}
			set {
				m_nConnectLimit = value;
			}
		}

		/// <summary>
		/// Sets the number of seconds to wait until the connection to determine the location of the init doc times out.
		/// </summary>
		[Description("Seconds before the connection to retrieve the URL for downloading the Initialization Document times out. If 0 the default value of KRM.DLL (30) is used.")]
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("Connection")]
		public int InitURLTimeout
		{
			get {
				return(m_nInitURLTimeout);
			}
			set {
				m_nInitURLTimeout = value;
			}
		}

		/// <summary>
		/// Sets the number of seconds to wait until the connection to download the init doc times out.
		/// </summary>
		[Description("Seconds before the connection to download the Initialization Document times out. If 0 the default value of KRM.DLL (30) is used.")]
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("Connection")]
		public int InitDOCTimeout
		{
			get {
				return(m_nInitDOCTimeout);
			}
			set {
				m_nInitDOCTimeout = value;
			}
		}

		/// <summary>
		/// Sets the number of seconds to wait until the transaction times out.
		/// </summary>
		[Description("Seconds before the purchase transaction times out. If 0 the default value of KRM.DLL (60) is used.")]
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("Connection")]
		public int TransactTimeout
		{
			get {
				return(m_nTransactTimeout);
			}
			set {
				m_nTransactTimeout = value;
			}
		}

		/// <summary>
		/// Sets whether this is a test order or not
		/// </summary>
		[Description("If true the KRM will only perform test orders.")]
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("KRM")]
		public bool TestOrder
		{
			get {
				// Any non-zero value, including one read back from the DLL after a run, reads as
				// true.
				return(m_nTestOrder != 0);
			}
			set {
				// Stored as 1 or 0 because PrepareExecute passes this value straight to
				// krmSetDataInt.
				m_nTestOrder = (value == true) ? 1 : 0;
			}
		}

		/// <summary>
		/// Show/Hide Registration Code after a successful transaction
		/// </summary>
		[Description("If false the KRM will not display the registration code after a successful purchase.")]
		[Browsable(true)]
		[DefaultValue(true)]
		[Category("KRM")]
		public bool ShowRegCode
		{
			get {
				return m_bShowRegCode;
			}
			set {
				m_bShowRegCode = value;
			}
		}

		/// <summary>
		/// Show/Hide Message that this is an unlockable version after a successful transaction
		/// </summary>
		[Description("If false the KRM will not display that the application will unlock itself after a successful purchase.")]
		[Browsable(true)]
		[DefaultValue(true)]
		[Category("KRM")]
		public bool ShowUnlockText
		{
			get {
				return m_bShowUnlockText;
			}
			set {
				m_bShowUnlockText = value;
			}
		}

		/// <summary>
		/// Sets the name and/or path of the KRM.DLL.
		/// </summary>
		[Description("Defines the name and/or path of KRM.DLL. Should only be changed if the DLL is not placed alongside the application.")]
		[Browsable(true)]
		[DefaultValue("krm.dll")]
		[Category("KRM")]
		public string DLL
		{
			get {
				return(m_sDLL);
			}
			set {
				// Changing this after Init has no effect on the module that is already loaded.
				m_sDLL = value;
			}
		}

		/// <summary>
		/// Sets the URL to be opened if KRM.DLL was unable to connect to the Welvavia server.
		/// </summary>
		[Description("This URL is displayed when the KRM cannot contact the Welvavia server.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("Connection")]
		public string ConnectFailureURL
		{
			get {
				return(m_sConnectFailURL);
			}
			set {
				m_sConnectFailURL = value;
			}
		}

		/// <summary>
		/// Sets the URL to be opened if KRM.DLL was unable to complete the transaction
		/// </summary>
		[Description("This URL is displayed when a transaction was not successful.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("Connection")]
		public string TransactFailureURL
		{
			get {
				return(m_sTransactFailURL);
			}
			set {
				m_sTransactFailURL = value;
			}
		}

		/// <summary>
		/// Suggest a preset value for user name.
		/// </summary>
		[Description("Presets the username.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("User")]
		public string UserName
		{
			get {
				return(m_sUserName);
			}
			set {
				// Presets the name shown in the wizard. After a run it holds the name returned by
				// the DLL.
				m_sUserName = value;
			}
		}

		/// <summary>
		/// Suggest a preset user country (in ISO format).
		/// </summary>
		[Description("Presets the user's country (ISO code).")]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("User")]
		public string UserCountry
		{
			get {
				return(m_sUserCountry);
			}
			set {
				m_sUserCountry = value;
			}
		}

		/// <summary>
		/// Select a language to be used by the KRM wizard (in ISO format).
		/// </summary>
		[Description("Presets the language used by the KRM Wizard (ISO code).")]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("User")]
		public string LangCode
		{
			get {
				return(m_sLangCode);
			}
			set {
				m_sLangCode = value;
			}
		}

		/// <summary>
		/// Specify a currency (in ISO format) the KRM should use. User can select a different currency in the wizard.
		/// </summary>
		[Description("Sets the default currency that the KRM should use if the user selects no other currency.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("Payment")]
		public string Currency
		{
			get {
				return(m_sCurrency);
			}
			set {
				// Sent as the currency code on each run. The DLL expects a 3-letter ISO code.
				m_sCurrency = value;
			}
		}

		/// <summary>
		/// Specify whether customer did purchase in an EU country and needs to be charged VAT
		/// </summary>
		[Description("Set to true if it is likely that your users most likely do not need to pay VAT on their purchase.")]
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("Payment")]
		public bool ExcemptVAT
		{
			get {
				return(m_bExcemptVAT);
			}
			set {
				m_bExcemptVAT = value;
			}
		}

		/// <summary>
		/// Defines pass through data for order information.
		/// </summary>
		[Description("This value is passed unmodified to the Welvavia server and the TFYP-mail.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("User")]
		public string OrderPassThroughData
		{
			get {
				return(m_sOrderPassThroughData);
			}
			set {
				m_sOrderPassThroughData = value;
			}
		}

		/// <summary>
		/// Defines optional reference number (e. g. PO number) for the order.
		/// </summary>
		[Description("This value sets the purchase order data.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("User")]
		public string PurchaseOrderData
		{
			get {
				return(m_sPurchaseOrderData);
			}
			set {
				m_sPurchaseOrderData = value;
			}
		}

		/// <summary>
		/// Define name/value pairs that are passed to the ACG.
		/// </summary>
		[Description("Defines Name/Value-pairs that are passed to the ACG when a purchase is made. You can use multiple strings of the form 'name=value'.")]
		[Browsable(true)]
		[Category("KRM")]
		[EditorAttribute("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]	
		public virtual StringCollection ACGVar
		{
			// No setter, like ProductName. Entries are added to the existing collection and each
			// one is sent separately when the wizard starts.
			get {
				return(m_lstACGVar); 
			}
		}

		/// <summary>
		/// Delegate type for KRM Event handler
		/// </summary>
		public delegate void krmEventHandler(object KRM, krmEventArgs krmInformation);
		/// <summary>
		/// Event to handle KRM events
		/// </summary>
		public event krmEventHandler OnKRMEvent;
	}
}
