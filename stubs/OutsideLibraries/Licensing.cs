// Stand-in for the vendor's licensing client (ZalriLio.Licensing.Client), which is not part of this
// project. It always refuses: never activated, trial expired, no serial number, and its licence
// UI shows nothing and reports that nothing was entered. No key, date or setting changes that.
using System.Windows.Forms;

namespace ZalriLio.Licensing.Client
{
	public enum TrialStatus
	{
		NotExpired,
		Expired,
		NoTrial,
	}

	public sealed class Licence
	{
		private Licence()
		{
		}

		public static Licence GetLicence(int productId, string productName, int majorVersion, int minorVersion, string blobName)
		{
			return new Licence();
		}

		public bool Activated
		{
			get { return false; }
		}

		public string Edition
		{
			get { return null; }
		}

		public TrialStatus TrialStatus
		{
			get { return TrialStatus.Expired; }
		}

		public int DaysLeftInTrial
		{
			get { return 0; }
		}

		public string SerialNumber
		{
			get { return null; }
		}

		public string LicenceFilePath
		{
			get { return null; }
		}

		public bool DisplayUI(IWin32Window owner)
		{
			return false;
		}
	}
}
