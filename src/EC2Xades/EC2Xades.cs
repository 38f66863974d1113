/*
 * Wraps the native xWrapper.dll library behind a managed class whose methods each forward to a
 * matching native export. The constructor obtains an integer handle from EC2XadesDLL and keeps it
 * in one field. Every later call passes that handle first, followed by its own arguments
 * unchanged, and returns the native result as is. Nothing is computed or cached on the managed
 * side, so all signing, verification and error state lives in the native object behind the handle.
 * Close or the finalizer hands the handle back to EC2XadesCloseDLL.
 */
using System.Runtime.InteropServices;

namespace EC2Xades
{
	public class EC2Xades
	{
		/// <summary>
		/// Native handle from EC2XadesDLL. Every wrapper method passes it as the first argument, so
		/// all calls on one instance act on the same native object. It is set only in the
		/// constructor.
		/// </summary>
		private int obj;

		/// <summary>
		/// Each import uses the DllImport defaults. Strings are marshaled as ANSI, bool as a 4-byte
		/// Win32 BOOL, and the library is loaded on the first call, which is the constructor. A
		/// missing xWrapper.dll therefore shows up as a DllNotFoundException when an instance is
		/// created.
		/// </summary>
		[DllImport("xWrapper.dll")]
		private static extern int    EC2XadesDLL();

		[DllImport("xWrapper.dll")]
		private static extern void   EC2XadesCloseDLL(int obj);

		[DllImport("xWrapper.dll")]
		private static extern bool   IsOpenDLL(int obj);

		[DllImport("xWrapper.dll")]
		private static extern bool   SetSignatureFileDLL(int obj, short nMode, string szData);

		[DllImport("xWrapper.dll")]
		private static extern bool   SetXMLToSignDLL(int obj, short nMode, string szReferenceURI, string szData);

		[DllImport("xWrapper.dll")]
		private static extern bool   SetFileToSignDLL(int obj, short nMode, string szReferenceURI, string szData);

		[DllImport("xWrapper.dll")]
		private static extern bool   SetObjectToSignDLL(int obj, int nMode, int nType, string sData, string sObjectId);

		[DllImport("xWrapper.dll")]
		private static extern bool   SignDLL(int obj, short nMode);

		/// <summary>
		/// dwType1 and dwType2 are C# ulong, so each is passed as a 64-bit value.
		/// </summary>
		[DllImport("xWrapper.dll")]
		private static extern bool   SignExDLL(int obj, short nMode, string szPrefix1, string szPrefix2, ulong dwType1, ulong dwType2);

		[DllImport("xWrapper.dll")]
		private static extern bool   SignXadesTDLL(int obj, short nMode, string szData, string szServer, string szLogin, string szPassword);

		/// <summary>
		/// For a string return type, the marshaler copies the native string into a managed string
		/// and frees the native buffer with CoTaskMemFree. The same holds for every
		/// string-returning import below.
		/// </summary>
		[DllImport("xWrapper.dll")]
		private static extern string GetSignedDLL(int obj);

		[DllImport("xWrapper.dll")]
		private static extern string GetBase64SignedDLL(int obj);

		[DllImport("xWrapper.dll")]
		private static extern bool   SetXMLToVerifyDLL(int obj, short nMode, string szURIorData);

		[DllImport("xWrapper.dll")]
		private static extern short  GetNumberOfSignaturesDLL(int obj);

		[DllImport("xWrapper.dll")]
		private static extern bool   VerifySignatureDLL(int obj, short nNumber);

		/// <summary>
		/// nCheckCerts is written by the native side and reaches the caller through the out
		/// parameter of VerifyCertificateEx.
		/// </summary>
		[DllImport("xWrapper.dll")]
		private static extern bool   VerifyCertificateExDLL(int obj, short nNumber, string szDate, bool bInstallCRl, bool bCheckOCSP, int nLimit, out short nCheckCerts);

		[DllImport("xWrapper.dll")]
		private static extern string GetCertificateDLL(int obj, short nNumber);

		[DllImport("xWrapper.dll")]
		private static extern uint   GetErrorCodeDLL(int obj);

		[DllImport("xWrapper.dll")]
		private static extern string GetErrorDescriptionDLL(int obj);


		[DllImport("xWrapper.dll")]
		private static extern bool   SetCertificateSHA1DLL(int obj, string szCertSHA1);


		[DllImport("xWrapper.dll")]
		private static extern bool   InstallCRLDLL(int obj, short nMode, string szCRL);

		[DllImport("xWrapper.dll")]
		private static extern bool   SetCertificateDatabaseDLL(int obj, string szDBConnectionString, string szDBUsername, string szDBPassword);

		[DllImport("xWrapper.dll")]
		private static extern bool   LogAllOperationsDLL(int obj, string szLogFileName);

		[DllImport("xWrapper.dll")]
		private static extern bool   SetFileContentDLL(int obj, short nMode, string szReferenceURI, string szData);

		[DllImport("xWrapper.dll")]
		private static extern bool   SetOCSPAddressDLL(int obj, short nMode, string szCertificate, string szOCSPAddress);

		[DllImport("xWrapper.dll")]
		private static extern bool   SignXadesXLDLL(int obj, short nMode, string szData);

		[DllImport("xWrapper.dll")]
		private static extern bool   SignXadesADLL(int obj, short nMode, string szData, string szServer, string szLogin, string szPassword);

		[DllImport("xWrapper.dll")]
		private static extern bool   SetCommitmentTypeDLL(int obj, short nMode);

		[DllImport("xWrapper.dll")]
		private static extern short   GetCommitmentTypeDLL(int obj);

		[DllImport("xWrapper.dll")]
		private static extern string   GetCommitmentTypeStrDLL(int obj);

		[DllImport("xWrapper.dll")]
		private static extern string GetTSCertificateDLL(int obj, short nMode);

		[DllImport("xWrapper.dll")]
		private static extern string GetTSDateDLL(int obj, short nMode);

		[DllImport("xWrapper.dll")]
		private static extern int	GetCountersignedChildrenDLL(int obj, string szId);

		[DllImport("xWrapper.dll")]
		private static extern string GetCountersignedChildIdDLL(int obj, string szId, int nNumber);

		[DllImport("xWrapper.dll")]
		private static extern string GetCountersignedCertDLL(int obj, string szId);

		[DllImport("xWrapper.dll")]
		private static extern string GetCountersignedIssuerNameDLL(int obj, string szId);

		[DllImport("xWrapper.dll")]
		private static extern string GetCountersignedNameDLL(int obj, string szId);

		[DllImport("xWrapper.dll")]
		private static extern string GetCountersignedDateDLL(int obj, string szId);

		[DllImport("xWrapper.dll")]
		private static extern bool   SignCountersignedDLL(int obj, string szId, string szSHA1);

		[DllImport("xWrapper.dll")]
		private static extern bool   VerifyCountersignedDLL(int obj, string szId);

		[DllImport("xWrapper.dll")]
		private static extern bool   VerifyCountersignedCertificateDLL(int obj, string szId, string szDate, bool bInstallCRl, bool bCheckOCSP, int nLimit, string szCert, out short nCheckCerts);


		/// <summary>
		/// Opens the native object at construction. IsOpen lets a caller ask the native side
		/// whether the handle it returned is usable.
		/// </summary>
		public EC2Xades()
		{
				obj = EC2XadesDLL();
		}

		/// <summary>
		/// The finalizer closes the handle unless Close already did.
		/// </summary>
		~EC2Xades()
		{
				// Runs on the finalizer thread when the instance is collected, so the native close
				// may happen at an unpredictable time if Close is never called.
				EC2XadesCloseDLL(obj);
		}

		public bool IsOpen()
		{
			return IsOpenDLL(obj);
		}

		/// <summary>
		/// Releases the native handle explicitly.
		/// </summary>
		public void Close()
		{
			EC2XadesCloseDLL(obj);
			// Removing the instance from finalization keeps the finalizer from passing the same
			// handle to EC2XadesCloseDLL a second time.
			System.GC.SuppressFinalize(this);
		}

		public bool SetSignatureFile(short nMode, string szData)
		{
			return SetSignatureFileDLL(obj, nMode, szData);
		}

		public bool SetXMLToSign(short nMode, string szReferenceURI, string szData)
		{
			return SetXMLToSignDLL(obj, nMode, szReferenceURI, szData);
		}

		public bool SetFileToSign(short nMode, string szReferenceURI, string szData)
		{
			return SetFileToSignDLL(obj, nMode, szReferenceURI, szData);
		}

		/// <summary>
		/// nMode is forwarded untouched. Its meaning and valid range are decided by the native
		/// library, as with the other nMode arguments.
		/// </summary>
		public bool Sign(short nMode)
		{
			return SignDLL(obj, nMode);
		}

		public bool SignXadesT(short nMode, string szData, string szServer, string szLogin, string szPassword)
		{
			return SignXadesTDLL(obj, nMode, szData, szServer, szLogin, szPassword);
		}

		/// <summary>
		/// GetSigned and GetBase64Signed only read from the native object behind the same handle.
		/// They take no input of their own, so their output depends on earlier calls on this
		/// instance.
		/// </summary>
		public string GetSigned()
		{
			return GetSignedDLL(obj);
		}

		public string GetBase64Signed()
		{
			return GetBase64SignedDLL(obj);
		}

		public bool SetXMLToVerify(short nMode, string szURIorData)
		{
			return SetXMLToVerifyDLL(obj, nMode, szURIorData);
		}

		/// <summary>
		/// Returns a short from the native side. VerifySignature, GetCertificate and
		/// VerifyCertificateEx each take a short nNumber selecting one signature.
		/// </summary>
		public short GetNumberOfSignatures()
		{
			return GetNumberOfSignaturesDLL(obj);
		}

		public bool VerifySignature(short nNumber)
		{
			return VerifySignatureDLL(obj, nNumber);
		}

		/// <summary>
		/// szDate, bInstallCRl, bCheckOCSP and nLimit pass straight through. The count written into
		/// nCheckCerts is handed back through the out parameter.
		/// </summary>
		public bool VerifyCertificateEx(short nNumber, string szDate, bool bInstallCRl, bool bCheckOCSP, int nLimit, out short nCheckCerts)
		{
			return VerifyCertificateExDLL(obj, nNumber, szDate, bInstallCRl, bCheckOCSP, nLimit, out nCheckCerts);
		}

		public string GetCertificate(short nNumber)
		{
			return GetCertificateDLL(obj, nNumber);
		}

		/// <summary>
		/// GetErrorCode and GetErrorDescription query the same handle. They read error state kept
		/// by the native object rather than anything stored in this class.
		/// </summary>
		public uint GetErrorCode()
		{
			return GetErrorCodeDLL(obj);
		}

		public string GetErrorDescription()
		{
			return GetErrorDescriptionDLL(obj);
		}


		public bool SetCertificateSHA1(string szCertSHA1)
		{
			return SetCertificateSHA1DLL(obj, szCertSHA1);
		}

		public bool InstallCRL(short nMode, string szCRL)
		{
			return InstallCRLDLL(obj, nMode, szCRL);
		}

		/// <summary>
		/// Connection string, user name and password are passed through as plain managed strings
		/// with no handling on this side.
		/// </summary>
		public bool SetCertificateDatabase(string szDBConnectionString, string szDBUsername, string szDBPassword)
		{
			return SetCertificateDatabaseDLL(obj, szDBConnectionString, szDBUsername, szDBPassword);
		}

		/// <summary>
		/// The log file name is forwarded unchanged. Any file creation or writing happens in the
		/// native library.
		/// </summary>
		public bool LogAllOperations(string szLogFileName)
		{
			return LogAllOperationsDLL(obj, szLogFileName);
		}

		public bool SetFileContent(short nMode, string szReferenceURI, string szData)
		{
			return SetFileContentDLL(obj, nMode, szReferenceURI, szData);
		}

		public bool SetOCSPAddress(short nMode, string szCertificate, string szOCSPAddress)
		{
			return SetOCSPAddressDLL(obj, nMode, szCertificate, szOCSPAddress);
		}

		public bool SignXadesXL(short nMode, string szData)
		{
			return SignXadesXLDLL(obj, nMode, szData);
		}

		public bool SignXadesA(short nMode, string szData, string szServer, string szLogin, string szPassword)
		{
			return SignXadesADLL(obj, nMode, szData, szServer, szLogin, szPassword);
		}

		public bool SetCommitmentType(short nMode)
		{
			return SetCommitmentTypeDLL(obj, nMode);
		}

		public short GetCommitmentType()
		{
			return GetCommitmentTypeDLL(obj);
		}

		public string GetCommitmentTypeStr()
		{
			return GetCommitmentTypeStrDLL(obj);
		}

		/// <summary>
		/// nMode is passed as given; GetTSCertificate and GetTSDate each return the native string
		/// as is.
		/// </summary>
		public string GetTSCertificate(short nMode)
		{
			return GetTSCertificateDLL(obj, nMode);
		}

		public string GetTSDate(short nMode)
		{
			return GetTSDateDLL(obj, nMode);
		}

		/// <summary>
		/// This is the only setter whose mode is an int rather than a short, matching its import.
		/// </summary>
		public bool SetObjectToSign(int nMode, int nType, string sData, string sObjectId)
		{
			return SetObjectToSignDLL(obj, nMode, nType, sData, sObjectId);
		}

		public bool SignEx(short nMode, string szPrefix1, string szPrefix2, ulong dwType1, ulong dwType2)
		{
			return SignExDLL(obj, nMode, szPrefix1, szPrefix2, dwType1, dwType2);
		}

		/// <summary>
		/// Returns an int count for the node named by szId. GetCountersignedChildId takes the same
		/// szId plus an int nNumber to select one entry.
		/// </summary>
		public int GetCountersignedChildren(string szId)
		{
			return GetCountersignedChildrenDLL(obj, szId);
		}

		public string GetCountersignedChildId(string szId, int nNumber)
		{
			return GetCountersignedChildIdDLL(obj, szId, nNumber);
		}

		/// <summary>
		/// GetCountersignedCert, GetCountersignedIssuerName, GetCountersignedName and
		/// GetCountersignedDate all take only szId and return the native string unchanged.
		/// </summary>
		public string GetCountersignedCert(string szId)
		{
			return GetCountersignedCertDLL(obj, szId);
		}

		public string GetCountersignedIssuerName(string szId)
		{
			return GetCountersignedIssuerNameDLL(obj, szId);
		}

		public string GetCountersignedName(string szId)
		{
			return GetCountersignedNameDLL(obj, szId);
		}

		public string GetCountersignedDate(string szId)
		{
			return GetCountersignedDateDLL(obj, szId);
		}

		/// <summary>
		/// Both strings go to the native side as given, and the bool result is returned directly.
		/// </summary>
		public bool SignCountersigned(string szId, string szSHA1)
		{
			return SignCountersignedDLL(obj, szId, szSHA1);
		}

		public bool VerifyCountersigned(string szId)
		{
			return VerifyCountersignedDLL(obj, szId);
		}

		/// <summary>
		/// Same shape as VerifyCertificateEx, except the target is chosen by the string szId
		/// instead of a numeric index and an extra szCert is passed. nCheckCerts is filled the same
		/// way through the out parameter.
		/// </summary>
		public bool VerifyCountersignedCertificate(string szId, string szDate, bool bInstallCRl, bool bCheckOCSP, int nLimit, string szCert, out short nCheckCerts)
		{
			return VerifyCountersignedCertificateDLL(obj, szId, szDate, bInstallCRl, bCheckOCSP, nLimit, szCert, out nCheckCerts);
		}
	}
}
