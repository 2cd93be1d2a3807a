using System;

namespace CaltalorCSharpDemo
{
	/// <summary>
	/// A demo that configures, starts, authenticates, queries, optionally shows a popup and cleans
	/// up, in that order.
	/// </summary>
	class CaltalorLiteClass
	{
		/// <summary>
		/// The SDK shows a popup window, and Windows Forms UI needs a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			BelsaVia.CALTALOR_CODE CaltalorCode;
			UInt32 CaltalorResultHandle = 0;

			// Change the values below to those that were provided by Caltalor
			string VendorID = "YOUR_VENDOR_ID";
			string ApplicationName = "Caltalor C# Demo";
			string ApplicationVersion = "1.2.3.4";

			// String that represent the barcodes (in the real world these would have been scanned in)
			string BarCode1 = "023673066";
			string BarCode2 = "0024354653";


			// Configure some parameters BEFORE calling CALTALOR_API_Startup
			ConsolePrintLine("\nCALTALOR_SetParameter : Setting PMR Parameters");

			// Set the vendor ID
			CaltalorCode = BelsaVia.CaltalorLite.CALTALORSetParameter(
				BelsaVia.CALTALOR_PARAMETER.CALTALOR_PARAMETER_PMR_VENDOR_ID,
				VendorID);
			ConsolePrintLine(CaltalorCode); // Write to console

			// Set the application name
			CaltalorCode = BelsaVia.CaltalorLite.CALTALORSetParameter(
				BelsaVia.CALTALOR_PARAMETER.CALTALOR_PARAMETER_PMR_APPLICATION_NAME,
				ApplicationName);
			ConsolePrintLine(CaltalorCode); // Write to console

			// Set the application version
			CaltalorCode = BelsaVia.CaltalorLite.CALTALORSetParameter(
				BelsaVia.CALTALOR_PARAMETER.CALTALOR_PARAMETER_PMR_APPLICATION_VERSION,
				ApplicationVersion);
			ConsolePrintLine(CaltalorCode); // Write to console

			// Setting the Locale changes the translations returned back when calling the CALTALORGetAuthenticationResponseString API.
			// e.g. The string returned for Good Result is "All parts are for sale and are genuine" in an English environment, but is
			// translated to "Todas las piezas son para vender y son genuinos"  if the locale is set to "es_ES", i.e. Spanish (Spain)   
			// These strings are ONLY returned for display purposes.
			// Use the text fields (e.g. CALTALOR_RESPONSE_TYPE_GOOD = 2000) rather than the returned strings to determine the result of the authentication.
			CaltalorCode = BelsaVia.CaltalorLite.CALTALORSetParameter(
				BelsaVia.CALTALOR_PARAMETER.CALTALOR_PARAMETER_LOCALE,
				"en_GB"); // set to English in this case
			ConsolePrintLine(CaltalorCode); // Write to console

			// Set the expected symbology used ('Code 128' or 'EAN 13')
			CaltalorCode = BelsaVia.CaltalorLite.CALTALORSetParameter(
				BelsaVia.CALTALOR_PARAMETER.CALTALOR_PARAMETER_SYMBOLOGY,
				"EAN 13");
			ConsolePrintLine(CaltalorCode); // Write to console


			// Initialise the Caltalor DLL - needed before calling other Caltalor APIs
			ConsolePrintLine("\nInitialise the DLL");
			// The parameters above are set before this call. The MAIN PART only runs when this
			// call returns CALTALOR_CODE_OK.
			CaltalorCode = BelsaVia.CaltalorLite.CALTALORStartUp();
			ConsolePrintLine(CaltalorCode); // Write to console


			// ************* MAIN PART *****************
			if (CaltalorCode == BelsaVia.CALTALOR_CODE.CALTALOR_CODE_OK)
			{
				// Authenticates the barcodes with the server and returns a handle with which to query the result
				ConsolePrintLine("\nAuthenticate the product");
				// CaltalorResultHandle starts at 0 and is only filled in here. Every later query and
				// the popup read it, so this call must come first.
				CaltalorCode = BelsaVia.CaltalorLite.CALTALORAuthenticateDispense(ref CaltalorResultHandle, BarCode1, BarCode2);
				ConsolePrintLine(CaltalorCode); // Write to console


				// Check that the authentication was successful BEFORE checking the authentication result
				ConsolePrintLine("\nRetrieve Result Code");
				BelsaVia.CALTALOR_RESPONSE_TYPE ResponseType = BelsaVia.CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_UNKNOWN_ERROR;
				// The handle is passed regardless of whether CALTALORAuthenticateDispense returned
				// OK, so this call's own code shows whether the handle was usable. ResponseType
				// keeps UNKNOWN_ERROR if the call leaves it unset.
				CaltalorCode = BelsaVia.CaltalorLite.CALTALORGetAuthenticationResponseType(CaltalorResultHandle, ref ResponseType);
				ConsolePrintLine(CaltalorCode); // Write to console
				ConsolePrintLine(ResponseType); // Write to console


				// This field is set if the authentication was successful, i.e. ResponseType == CALTALOR_RESPONSE_TYPE_GOOD, CALTALOR_RESPONSE_TYPE_FRAUD_*, CALTALOR_RESPONSE_TYPE_ALREADY_DISPENSED, etc
				ConsolePrintLine("\nRetrieve Product Name");
				// Starting from "" means an empty name is printed if the field is not filled in.
				string ProductName = "";
				CaltalorCode = BelsaVia.CaltalorLite.CALTALORGetAuthenticationField(CaltalorResultHandle,
														BelsaVia.CALTALOR_FIELD.CALTALOR_FIELD_PRODUCT_NAME,
														ref ProductName);
				ConsolePrintLine(CaltalorCode); // Write to console
				ConsolePrintLine("Product Name = " + ProductName); // Write to console


				// These fields are set if the authentication was successful, i.e. ResponseType == CALTALOR_RESPONSE_TYPE_EXPIRED
				ConsolePrintLine("Retrieve Expiry Date");
				string ExpiryDate = "";
				CaltalorCode = BelsaVia.CaltalorLite.CALTALORGetAuthenticationField(CaltalorResultHandle,
														BelsaVia.CALTALOR_FIELD.CALTALOR_FIELD_EXPIRY_DATE,
														ref ExpiryDate);
				ConsolePrintLine(CaltalorCode); // Write to console
				ConsolePrintLine("Expiry Date = " + ExpiryDate); // Write to console


				// This field is ALWAYS set after authentication regardless of whether it was successful or not
				ConsolePrintLine("Retrieve Result String");
				string ResultString = "";
				// The result string follows the locale set earlier. Use it for display only and
				// decide outcomes from ResponseType.
				CaltalorCode = BelsaVia.CaltalorLite.CALTALORGetAuthenticationField(CaltalorResultHandle,
														BelsaVia.CALTALOR_FIELD.CALTALOR_FIELD_RESULT_STRING,
														ref ResultString);
				ConsolePrintLine(CaltalorCode); // Write to console
				ConsolePrintLine("Result String = " + ResultString); // Write to console


				// Displaying the popup is optional
				ConsolePrintLine("\nDisplay Caltalor Popup");
				// Passing IntPtr.Zero as the owner window makes the popup non-modal. It shows for
				// 1 second.
				CaltalorCode = BelsaVia.CaltalorLite.CALTALORShowPopup(CaltalorResultHandle,
											1, // show for 1 seconds
											IntPtr.Zero); // non-modal
				ConsolePrintLine(CaltalorCode); // Write to console
			}
			// *****************************************


			// Clean up when finished
			ConsolePrintLine("\nCleaning up  CaltalorLite Dll");
			// This runs whether or not startup succeeded, so it is always paired with the
			// CALTALORStartUp attempt.
			CaltalorCode = BelsaVia.CaltalorLite.CALTALORCleanUp();
			ConsolePrintLine(CaltalorCode);

			ConsolePrintLine("\nPress a key to continue");
			// This keeps the console window open until input arrives. Console.Read returns once a
			// line is entered, not after a single key.
			Console.Read();

		} //Main()

		// Helper methods to write to the console
		private static void ConsolePrintLine(string str)
		{
			Console.WriteLine(str);
		}
		private static void ConsolePrintLine(BelsaVia.CALTALOR_CODE CaltalorCode)
		{
			// Enum.GetName returns null for a value with no named member, so an unknown code
			// prints as "CALTALOR_CODE = ".
			string CodeAsString = Enum.GetName(typeof(BelsaVia.CALTALOR_CODE), CaltalorCode);
			ConsolePrintLine("CALTALOR_CODE = " + CodeAsString);

		}
		private static void ConsolePrintLine(BelsaVia.CALTALOR_RESPONSE_TYPE ResponseType)
		{
			// Same null-name case as above, for response types.
			string CodeAsString = Enum.GetName(typeof(BelsaVia.CALTALOR_RESPONSE_TYPE), ResponseType);
			ConsolePrintLine("CALTALOR_RESPONSE_TYPE = " + CodeAsString);

		}


	} //class


} //namespace
