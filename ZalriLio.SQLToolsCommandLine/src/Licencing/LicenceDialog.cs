/*
 * Decides whether the command-line tool may run under a licence and leaves that answer in the
 * form's DialogResult. CheckLicencing first looks beside the executing assembly for a distribution
 * DLL whose embedded resource holds an XML licence. If that licence's RSA/SHA1 signature verifies,
 * the answer is OK and no window appears. Otherwise SetupDialog loads the activation licence
 * through Licence.GetLicence and may show this form modally. When it finds an activated
 * professional edition, it writes that DLL with a dynamic assembly so later runs can take the
 * first path. Product must be set before CheckLicencing, because the DLL, module and resource
 * names are all built from it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Security;
using System.Security.Cryptography;

using ZalriLio.Licensing.Client;
using ZalriLio.Shared.Utils.CommandLine;

namespace ZalriLio.SQLToolsCommandLine.Licencing
{
	public class LicenceDialog : Form
	{
		/// <summary>
		/// Assigned only in SetupDialog. Both button handlers dereference it, so they depend on
		/// SetupDialog having run first.
		/// </summary>
		private Licence licence;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_EnterSerialNumberButton;
		private System.Windows.Forms.Label m_StandardEditionLabel;
		private System.Windows.Forms.Label m_ExpiredEditionLabel;
		private System.Windows.Forms.PictureBox m_Image;
		private System.Windows.Forms.Label m_Welcome;
		private System.Windows.Forms.Button m_CloseButton;
		private string appSerialNumber;
		private Product _product;

		public LicenceDialog()
		{
			// Stays as this placeholder until a verified distribution licence or the loaded
			// activation licence supplies a serial number.
			AppSerialNumber = "Unlicenced";
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public string AppSerialNumber
		{
			get { return appSerialNumber; }
			private set { appSerialNumber = value; }
		}

		public Product Product
		{
			get { return _product; }
			set { _product = value; }
		}

		#region Properties implemented by derived classes

		/// <summary>
		/// Unknown names return null. In this class only "Title" is requested, for the window
		/// caption in SetupDialog.
		/// </summary>
		protected virtual string GetTextItem(string name)
		{
			switch (name)
			{
				case "Title": return "Title";
				case "Welcome": return "Short Desc";
				case "Activate": return "Activate";
				case "ReActivate": return "ReActivate";
				case "IconName": return "filename of icon.ico";
			}

			return null;
		}
		#endregion

		#region Methods
		private void EnterSerialNumberButton_Clicked(object sender, System.EventArgs e)
		{
			// Proceeds only when the licensing UI reports success and the licence is now
			// activated. A professional edition closes the form with OK; any other edition leaves
			// the form open showing the standard-edition message.
			if (licence.DisplayUI(this) == true && licence.Activated == true)
			{
				if (licence.Edition == "professional")
				{
					DialogResult = DialogResult.OK;
					Close();
				}
				else
					ShowStandardEditionLabel();
			}
		}

		void CloseDialogButtonClick(object sender, EventArgs e)
		{
			// Closing gives OK for an activated professional licence or for a trial that has not
			// expired. Every other state, including an activated standard edition, gives Cancel.
			if ((licence.Activated == true && licence.Edition == "professional") ||
				licence.TrialStatus == TrialStatus.NotExpired)
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				DialogResult = DialogResult.Cancel;
			}

			Close();
		}

		/// <summary>
		/// Requires exactly one data element and one signature element. Each failure sets the
		/// InvalidLicence exit code before throwing LicencingException.
		/// </summary>
		void ParseDistributionLicence(XmlDocument document)
		{
			XmlNodeList dataElement = document.GetElementsByTagName("data");
			XmlNodeList signatureElement = document.GetElementsByTagName("signature");

			if ((dataElement.Count != 1) || (signatureElement.Count != 1))
			{
				ExitCode.Value = ExitCodes.InvalidLicence;
				throw new LicencingException(LicenceWizardStrings.ERR_INVALIDFORMAT);
			}

			// OuterXml includes the data tag itself, so the signed bytes are the whole element as
			// text, whitespace included.
			string data = dataElement[0].OuterXml;
			string base64signature = signatureElement[0].InnerXml;

			if (base64signature.Length == 0)
			{
				ExitCode.Value = ExitCodes.InvalidLicence;
				throw new LicencingException(LicenceWizardStrings.ERR_NODIGITALSIGNATURE);
			}

			RSACryptoServiceProvider cryptoService = new RSACryptoServiceProvider();
			// Only the modulus and exponent are present, so this key can verify signatures but not
			// create them.
			string publicKey = "<RSAKeyValue><Modulus>zLizNmLUd4VlIWee1GXgn/KxEwcghPASQ+NUzZhbY2fTGzpW64T6yEOdHlIbhX1DX6yAz2gMZKfnpQL2aFqxh5ACFV9dONSTzuQzkqeXwFEARsMxGP3eTQSWMpwVhEcraSn1zOqMb3CRDeQpgasq0lv4HRFhbwalOifKarjEL/8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
			cryptoService.FromXmlString(publicKey);

			byte[] signature = Convert.FromBase64String(base64signature);
			byte[] rawdata = System.Text.Encoding.UTF8.GetBytes(data);

			if (!cryptoService.VerifyData(rawdata, new SHA1Managed(), signature))
			{
				ExitCode.Value = ExitCodes.InvalidLicence;
				throw new LicencingException(LicenceWizardStrings.ERR_INVALIDDIGITALSIGNATURE);
			}

			// Exactly one serialnumber element supplies the serial. None or several give the
			// fallback text instead.
			dataElement = document.GetElementsByTagName("serialnumber");

			if (dataElement.Count == 1)
				AppSerialNumber = dataElement[0].InnerXml;
			else
				AppSerialNumber = "Unknown licence file";
		}

		void ParseDistributionLicence(string xmlString)
		{
			XmlDocument document = new XmlDocument();
			// Whitespace is preserved so that the data element's OuterXml matches the signed text.
			// A null resolver stops external resources from being fetched while loading.
			document.PreserveWhitespace = true;
			document.XmlResolver = null;

			try
			{
				document.LoadXml(xmlString);
				ParseDistributionLicence(document);
			}
			catch (XmlException xmlException)
			{
				ExitCode.Value = ExitCodes.InvalidLicence;
				throw new LicencingException(string.Format(LicenceWizardStrings.WARN_INVALIDDISTRIBUTIONLICENCE, xmlException.Message), xmlException);
			}
		}

		/// <summary>
		/// Returns true only when the DLL loads, contains the licence resource, and that licence
		/// parses and verifies. File, access and IO errors, and licence failures, all return false
		/// so the caller falls back to SetupDialog. Licence failures are also logged as warnings,
		/// and the exit code set by a failed parse is left as it is.
		/// </summary>
		bool CheckDistributionLicence(string workingFolder)
		{
			try
			{
				Assembly distributionLicenceLibrary = Assembly.LoadFrom(Path.Combine(workingFolder, GetDllName()));

				if (distributionLicenceLibrary == null)
					return false;

				// "Licence.resources" and the key from GetResourceName must match what
				// CreateDistributionLicence writes. The loop stops at the first entry whose key
				// matches.
				Stream stream = distributionLicenceLibrary.GetManifestResourceStream("Licence.resources");
				ResourceReader reader = new ResourceReader(stream);
				IDictionaryEnumerator dictEnum = reader.GetEnumerator();
				string licenceresource = null;
				string fullName = GetResourceName();

				while (licenceresource == null && dictEnum.MoveNext())
				{
					object key = dictEnum.Key;

					if (key is String && ((string)key == fullName))
						licenceresource = dictEnum.Value.ToString();
				}

				if (licenceresource == null)
					return false;

				ParseDistributionLicence(licenceresource);
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
			catch (FileNotFoundException)
			{
				return false;
			}
			catch (IOException)
			{
				return false;
			}
			catch (LicencingException licencingException)
			{
				Logger.Warn(licencingException.Message, licencingException);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reads the licence file at xmlfilename and stores its text unchanged, under the
		/// GetResourceName key, in a saved dynamic assembly named by GetDllName. That is the file
		/// CheckDistributionLicence loads. Read errors set the exit code and throw; save errors
		/// throw without setting it.
		/// </summary>
		private void CreateDistributionLicence(string workingFolder, string xmlfilename)
		{
			AssemblyName assemblyName = new AssemblyName();
			assemblyName.Name = "ZalriLio.CommandLine.Distribution";
			AssemblyBuilder domainAssembly = Thread.GetDomain().DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Save, workingFolder);
			StreamReader sr = null;

			string data;
			try
			{
				sr = new StreamReader(xmlfilename);
				data = sr.ReadToEnd();
			}
			catch (FileNotFoundException fileNotFoundException)
			{
				ExitCode.Value = ExitCodes.InvalidLicence;
				throw new LicencingException(string.Format(LicenceWizardStrings.ERR_FILENOTFOUND, fileNotFoundException.Message), fileNotFoundException);
			}
			catch (IOException ioException)
			{
				ExitCode.Value = ExitCodes.InvalidLicence;
				throw new LicencingException(string.Format(LicenceWizardStrings.ERR_IOEXCEPTION, ioException.Message), ioException);
			}
			finally
			{
				// Errors while closing the reader are swallowed so they cannot replace the read
				// result or the exception already in flight.
				if (sr != null)
				{
					try
					{
						sr.Close();
					}
					catch (IOException)
					{ }
				}
			}

			// The module file is named GetLicenceName and is emitted without symbol information.
			ModuleBuilder domainModule = domainAssembly.DefineDynamicModule("Licence", GetLicenceName(), false);
			IResourceWriter rw = domainModule.DefineResource("Licence.resources", "Distribution licencing", ResourceAttributes.Public);
			rw.AddResource(GetResourceName(), data);

			try
			{
				domainAssembly.Save(GetDllName() as string);
			}
			catch (IOException ioException)
			{
				throw new LicencingException(string.Format(LicenceWizardStrings.ERR_IOEXCEPTION, ioException.Message), ioException);
			}
		}

		private void SetupDialog(string workingFolder)
		{
			// The licence is looked up by the product's id, name, major and minor version, and
			// blob name.
			licence = Licence.GetLicence(
				(int)Product.ProductId,
				Product.ProductName,
				Product.MajorVersion,
				Product.MinorVersion,
				Product.BlobName);

			AppSerialNumber = licence.SerialNumber;
			Text = GetTextItem("Title");

			Icon ico = new Icon(this.Icon, 48, 48);
			m_Image.Image = ico.ToBitmap();

			Application.EnableVisualStyles();

			// Show / Hide labels
			m_StandardEditionLabel.Visible = false;
			m_ExpiredEditionLabel.Visible = false;

			string productName = this.Product.FullName;

			// Update Message Text
			m_Welcome.Text = string.Format(m_Welcome.Text, productName);
			m_ExpiredEditionLabel.Text = string.Format(m_ExpiredEditionLabel.Text, productName);

			// The expired message is the default. ShowStandardEditionLabel swaps it for the
			// standard-edition message.
			m_ExpiredEditionLabel.Visible = true;

			m_StandardEditionLabel.Text = string.Format(m_StandardEditionLabel.Text, productName);

			// An activated professional licence gives OK with no window. An activated standard
			// licence shows the form modally, then sets Cancel however the form was closed.
			if (licence.Activated == true)
			{
				if (licence.Edition == "professional")
				{
					DialogResult = DialogResult.OK;
				}
				else
				{
					// Activated but with standard license
					ShowStandardEditionLabel();
					ShowDialog();
					DialogResult = DialogResult.Cancel;
				}
			}
			else
			{
				// If the licence is not activated, the form is shown for an expired trial or no
				// trial, and its button handlers set the result.
				if (licence.TrialStatus == TrialStatus.Expired
					|| licence.TrialStatus == TrialStatus.NoTrial)
				{
					ShowDialog();
				}

				if (licence.TrialStatus == TrialStatus.NotExpired)
				{
					// One is added to DaysLeftInTrial, so a DaysLeftInTrial of 0 prints "1 day
					// left".
					int daysLeft = licence.DaysLeftInTrial + 1;

					if (daysLeft == 1)
						Logger.Log("TRIAL STATUS: You have 1 day left in your trial.");
					else
						Logger.Log(string.Format("TRIAL STATUS: You have {0} days left in your trial.", daysLeft));

					DialogResult = DialogResult.OK;
				}
			}

			// Cancel ends setup here, so no distribution files are written.
			if (DialogResult == DialogResult.Cancel)
				return;

			// The distribution DLL is written only for an activated professional licence. Any
			// failure is logged and does not change the OK result.
			if (licence.Activated == true)
			{
				try
				{
					if (licence.Edition == "professional")
					{
						CreateDistributionLicence(workingFolder, licence.LicenceFilePath);
					}
				}
				catch (Exception ex)
				{
					Logger.Log("Could not create licence distribution files. Please run as adminstrator if you wish to create these files.");
					Logger.Verbose(ex.Message);
				}
			}
		}

		void ShowStandardEditionLabel()
		{
			m_StandardEditionLabel.Visible = true;
			m_ExpiredEditionLabel.Visible = false;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// DialogResult starts as Cancel. It becomes OK when the distribution licence verifies;
		/// otherwise SetupDialog decides it. A FileNotFoundException raised during setup becomes a
		/// LicencingException with the InvalidLicence exit code.
		/// </summary>
		public void CheckLicencing()
		{
			Product = Product;

			DialogResult = DialogResult.Cancel;
			// Reading and writing the distribution DLL both use the folder of the executing
			// assembly.
			string workingFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

			if (CheckDistributionLicence(workingFolder))
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				try
				{
					SetupDialog(workingFolder);
				}
				catch (FileNotFoundException)
				{
					ExitCode.Value = ExitCodes.InvalidLicence;
					throw new LicencingException(LicenceWizardStrings.ERR_UNLICENSED);
				}
			}
		}

		string GetDllName()
		{
			return GetDistributionName("dll");
		}

		string GetLicenceName()
		{
			return GetDistributionName("mod");
		}

		/// <summary>
		/// Spaces are removed from the product name; for example product "SQL Compare" with "dll"
		/// gives "ZalriLio.SQLCompare.Distribution.dll".
		/// </summary>
		string GetDistributionName(string extension)
		{
			string productName = Product.ProductName.Trim();
			productName = productName.Replace(" ", "");
			return string.Format("ZalriLio.{0}.Distribution.{1}", productName, extension);
		}

		/// <summary>
		/// Spaces are kept here, unlike in GetDistributionName. "SQL Compare" with versions 3 and 1
		/// gives "SQL Compare_v3_1.lic".
		/// </summary>
		string GetResourceName()
		{
			return string.Format("{0}_v{1}_{2}.lic",
				Product.ProductName,
				Product.MajorVersion,
				Product.MinorVersion
			);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent

		/// <summary>
		/// Layout and label texts come from the form's resources. The texts loaded here are later
		/// formatted by SetupDialog. The Close button is the AcceptButton, so pressing Enter runs
		/// CloseDialogButtonClick.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LicenceDialog));
			this.m_Image = new System.Windows.Forms.PictureBox();
			this.m_Welcome = new System.Windows.Forms.Label();
			this.m_CloseButton = new System.Windows.Forms.Button();
			this.m_EnterSerialNumberButton = new System.Windows.Forms.Button();
			this.m_StandardEditionLabel = new System.Windows.Forms.Label();
			this.m_ExpiredEditionLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.m_Image)).BeginInit();
			this.SuspendLayout();
			// 
			// m_Image
			// 
			resources.ApplyResources(this.m_Image, "m_Image");
			this.m_Image.Name = "m_Image";
			this.m_Image.TabStop = false;
			// 
			// m_Welcome
			// 
			resources.ApplyResources(this.m_Welcome, "m_Welcome");
			this.m_Welcome.Name = "m_Welcome";
			// 
			// m_CloseButton
			// 
			resources.ApplyResources(this.m_CloseButton, "m_CloseButton");
			this.m_CloseButton.Name = "m_CloseButton";
			this.m_CloseButton.UseVisualStyleBackColor = true;
			this.m_CloseButton.Click += new System.EventHandler(this.CloseDialogButtonClick);
			// 
			// m_EnterSerialNumberButton
			// 
			resources.ApplyResources(this.m_EnterSerialNumberButton, "m_EnterSerialNumberButton");
			this.m_EnterSerialNumberButton.Name = "m_EnterSerialNumberButton";
			this.m_EnterSerialNumberButton.UseVisualStyleBackColor = true;
			this.m_EnterSerialNumberButton.Click += new System.EventHandler(this.EnterSerialNumberButton_Clicked);
			// 
			// m_StandardEditionLabel
			// 
			resources.ApplyResources(this.m_StandardEditionLabel, "m_StandardEditionLabel");
			this.m_StandardEditionLabel.Name = "m_StandardEditionLabel";
			// 
			// m_ExpiredEditionLabel
			// 
			resources.ApplyResources(this.m_ExpiredEditionLabel, "m_ExpiredEditionLabel");
			this.m_ExpiredEditionLabel.Name = "m_ExpiredEditionLabel";
			// 
			// LicenceDialog
			// 
			this.AcceptButton = this.m_CloseButton;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Controls.Add(this.m_ExpiredEditionLabel);
			this.Controls.Add(this.m_StandardEditionLabel);
			this.Controls.Add(this.m_EnterSerialNumberButton);
			this.Controls.Add(this.m_CloseButton);
			this.Controls.Add(this.m_Welcome);
			this.Controls.Add(this.m_Image);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenceDialog";
			((System.ComponentModel.ISupportInitialize)(this.m_Image)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}

	/// <summary>
	/// Holds an immutable product description. The licence lookup and every distribution file and
	/// resource name are built from its values.
	/// </summary>
	public sealed class Product
	{
		readonly string m_name;
		readonly ProductID m_id;
		readonly int m_majorVersion;
		readonly int m_minorVersion;
		readonly string m_blobName;

		public Product(string name, ProductID id, int majorVersion, int minorVersion, string blobName)
		{
			m_name = name;
			m_id = id;
			m_majorVersion = majorVersion;
			m_minorVersion = minorVersion;
			m_blobName = blobName;
		}

		public string ProductName
		{
			get { return m_name; }
		}

		public ProductID ProductId
		{
			get { return m_id; }
		}

		public int MajorVersion
		{
			get { return m_majorVersion; }
		}

		public int MinorVersion
		{
			get { return m_minorVersion; }
		}

		public string BlobName
		{
			get { return m_blobName; }
		}
		
		public string FullName
		{
			// Name, major and minor version joined as "name major.minor", for example "Compare
			// 3.1".
			get { return string.Format("{0} {1}.{2}", m_name, m_majorVersion.ToString(), m_minorVersion.ToString()); }
		}
	}

	/// <summary>
	///  A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	// This class was auto-generated by the StronglyTypedResourceBuilder
	// class via a tool like ResGen or Visual Studio.NET.
	// To add or remove a member, edit your .ResX file then rerun ResGen
	// with the /str option, or rebuild your VS project.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCodeAttribute()]
	internal class LicenceWizardStrings
	{
		static global::System.Resources.ResourceManager resourceManager;

		static global::System.Globalization.CultureInfo resourceCulture;

		#region Constructors

		internal LicenceWizardStrings()
		{

		}
		#endregion

		#region Properties

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// The manager is created on first access and reused after that.
				if (object.ReferenceEquals(resourceManager, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SQLToolsCommandLine.Licencing.LicenceWizardStrings", typeof(LicenceWizardStrings).Assembly);
					resourceManager = temp;
				}
				return resourceManager;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string ERR_FILENOTFOUND
		{
			get
			{
				// ResourceManager.GetString returns null for a missing key. A null resourceCulture
				// makes it use the current UI culture.
				return ResourceManager.GetString("ERR_FILENOTFOUND", resourceCulture);
			}
		}

		internal static string ERR_INVALIDDIGITALSIGNATURE
		{
			get
			{
				return ResourceManager.GetString("ERR_INVALIDDIGITALSIGNATURE", resourceCulture);
			}
		}

		internal static string ERR_INVALIDFORMAT
		{
			get
			{
				return ResourceManager.GetString("ERR_INVALIDFORMAT", resourceCulture);
			}
		}

		internal static string ERR_IOEXCEPTION
		{
			get
			{
				return ResourceManager.GetString("ERR_IOEXCEPTION", resourceCulture);
			}
		}

		internal static string ERR_NODIGITALSIGNATURE
		{
			get
			{
				return ResourceManager.GetString("ERR_NODIGITALSIGNATURE", resourceCulture);
			}
		}

		internal static string ERR_UNLICENSED
		{
			get
			{
				return ResourceManager.GetString("ERR_UNLICENSED", resourceCulture);
			}
		}

		internal static string LBL_ACTIVATEBUTTON
		{
			get
			{
				return ResourceManager.GetString("LBL_ACTIVATEBUTTON", resourceCulture);
			}
		}

		internal static string LBL_ACTIVATED
		{
			get
			{
				return ResourceManager.GetString("LBL_ACTIVATED", resourceCulture);
			}
		}

		internal static string LBL_CLICKNEXT
		{
			get
			{
				return ResourceManager.GetString("LBL_CLICKNEXT", resourceCulture);
			}
		}

		internal static string LBL_DAYSLEFT
		{
			get
			{
				return ResourceManager.GetString("LBL_DAYSLEFT", resourceCulture);
			}
		}

		internal static string LBL_DESCRIPTION
		{
			get
			{
				return ResourceManager.GetString("LBL_DESCRIPTION", resourceCulture);
			}
		}

		internal static string LBL_ENTERSERIAL
		{
			get
			{
				return ResourceManager.GetString("LBL_ENTERSERIAL", resourceCulture);
			}
		}

		internal static string LBL_TITLEBAR
		{
			get
			{
				return ResourceManager.GetString("LBL_TITLEBAR", resourceCulture);
			}
		}

		internal static string LBL_TRIALEXPIRED
		{
			get
			{
				return ResourceManager.GetString("LBL_TRIALEXPIRED", resourceCulture);
			}
		}

		internal static string LBL_WEBSITE
		{
			get
			{
				return ResourceManager.GetString("LBL_WEBSITE", resourceCulture);
			}
		}

		internal static string WARN_INVALIDDISTRIBUTIONLICENCE
		{
			get
			{
				return ResourceManager.GetString("WARN_INVALIDDISTRIBUTIONLICENCE", resourceCulture);
			}
		}

		internal static string WARN_LOCATIONDISTRIBUTIONLICENCE
		{
			get
			{
				return ResourceManager.GetString("WARN_LOCATIONDISTRIBUTIONLICENCE", resourceCulture);
			}
		}

		internal static string WARN_NODISTRIBUTIONLICENCE
		{
			get
			{
				return ResourceManager.GetString("WARN_NODISTRIBUTIONLICENCE", resourceCulture);
			}
		}
		#endregion
	}
}
