/*
 * xUnit tests that drive the static CaltalorLite API through whole sequences: set the vendor ID
 * and application name, start up, authenticate packs, then read the response type, text fields,
 * icon and acknowledgement state by the returned ID. The helper methods assert that each call
 * returns CALTALOR_SUCCESS, so a failing query stops the test inside that helper. The two
 * authentication tests call CALTALORCleanUp in finally, even when an assertion fails. A last test
 * runs the bundled console demo through reflection and checks what it prints.
 */
using System;
using System.IO;
using System.Reflection;
using BelsaVia;
using Xunit;

namespace RenlaNo.Tests
{
    public class CaltalorTests
    {
        /// <summary>
        /// Product code reused by most authentication calls below, paired with different serials.
        /// </summary>
        const string PRODOTTO = "023673066";

        /// <summary>
        /// Both parameters are set before StartUp; the start-up test shows StartUp returning
        /// MISSING_PARAMETER when the vendor ID is empty.
        /// </summary>
        static void Avvia()
        {
            Assert.Equal(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALORSetParameter(CALTALOR_PARAMETER.CALTALOR_PARAMETER_PMR_VENDOR_ID, "VENDOR-1"));
            Assert.Equal(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALORSetParameter(CALTALOR_PARAMETER.CALTALOR_PARAMETER_PMR_APPLICATION_NAME, "RenlaNo"));
            Assert.Equal(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALORStartUp());
        }

        /// <summary>
        /// The ref argument needs an assigned value first; the assertion makes the helper fail
        /// before returning if the query did not succeed.
        /// </summary>
        static CALTALOR_RESPONSE_TYPE Risposta(uint id)
        {
            CALTALOR_RESPONSE_TYPE risposta = CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_UNKNOWN_ERROR;
            Assert.Equal(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALORGetAuthenticationResponseType(id, ref risposta));
            return risposta;
        }

        static string Campo(uint id, CALTALOR_FIELD campo)
        {
            string valore = null;
            Assert.Equal(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALORGetAuthenticationField(id, campo, ref valore));
            return valore;
        }

        /// <summary>
        /// Dispensing the same pack twice gives a new ID whose response is ALREADY_DISPENSED_HERE,
        /// with a warning icon. After the first dispense is undone, both a verify and a new
        /// dispense authenticate again.
        /// </summary>
        [Fact]
        public void Dispensa_due_volte_annulla_e_ridispensa()
        {
            Avvia();
            try
            {
                // Reads back the value that Avvia set before StartUp.
                string parametro = null;
                CaltalorLite.CALTALORGetParameter(CALTALOR_PARAMETER.CALTALOR_PARAMETER_PMR_VENDOR_ID, ref parametro);
                Assert.Equal("VENDOR-1", parametro);

                uint primo = 0, secondo = 0, terzo = 0;
                Assert.Equal(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALORAuthenticateDispense(ref primo, PRODOTTO, "0024354654"));
                Assert.Equal(CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_AUTHENTICATED, Risposta(primo));
                Assert.Equal("Paracetamolo 500 mg 20 compresse", Campo(primo, CALTALOR_FIELD.CALTALOR_FIELD_PRODUCT_NAME));
                Assert.Equal("2099-12-31", Campo(primo, CALTALOR_FIELD.CALTALOR_FIELD_EXPIRY_DATE));
                Assert.Equal("All parts are for sale and are genuine.", Campo(primo, CALTALOR_FIELD.CALTALOR_FIELD_RESULT_STRING));
                // Visualizza_icona returns the icon directly instead of through a ref; here it
                // matches the AUTHENTICATED response.
                Assert.Equal(CALTALOR_RESULT_ICON.CALTALOR_RESULT_ICON_AUTHENTICATED, CaltalorLite.Visualizza_icona(primo));

                CaltalorLite.CALTALORAuthenticateDispense(ref secondo, PRODOTTO, "0024354654");
                // Each authenticate call writes a new ID, so primo still refers to the first
                // dispense when it is undone below.
                Assert.NotEqual(primo, secondo);
                Assert.Equal(CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_ALREADY_DISPENSED_HERE, Risposta(secondo));
                CALTALOR_RESULT_ICON icona = CALTALOR_RESULT_ICON.CALTALOR_RESULT_ICON_NONE;
                CaltalorLite.CALTALORGetAuthenticationIcon(secondo, ref icona);
                Assert.Equal(CALTALOR_RESULT_ICON.CALTALOR_RESULT_ICON_WARNING, icona);

                // only a dispense can be undone
                Assert.NotEqual(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALORUndoDispense(secondo));
                Assert.Equal(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALORUndoDispense(primo));
                // terzo is overwritten by the dispense two lines down, so the popup shows that
                // second result.
                CaltalorLite.CALTALORAuthenticateVerify(ref terzo, PRODOTTO, "0024354654");
                Assert.Equal(CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_AUTHENTICATED, Risposta(terzo));
                CaltalorLite.CALTALORAuthenticateDispense(ref terzo, PRODOTTO, "0024354654");
                Assert.Equal(CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_AUTHENTICATED, Risposta(terzo));
                Assert.Equal(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALORShowPopup(terzo, 1, IntPtr.Zero));
                Assert.Equal(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALORShowControlPanel());
            }
            finally
            {
                CaltalorLite.CALTALORCleanUp();
            }
        }

        /// <summary>
        /// An expired pack at goods-in needs an acknowledgement, which CALTALOR_Acknowledge clears.
        /// A recalled pack carries a special message. An unknown serial or product each gives its
        /// own response type with empty text, and an ID that was never issued is rejected.
        /// </summary>
        [Fact]
        public void Confezione_scaduta_richiamata_e_sconosciuta()
        {
            Avvia();
            try
            {
                // One variable serves every call; each authenticate call replaces its value.
                uint id = 0;
                CaltalorLite.CALTALORAuthenticateGoodsIn(ref id, PRODOTTO, "0024354655");
                Assert.Equal(CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_PACK_EXPIRED, Risposta(id));
                Assert.Equal(CALTALOR_RESULT_ICON.CALTALOR_RESULT_ICON_ERROR, CaltalorLite.Visualizza_icona(id));
                // Acknowledgement state comes back as a ushort and is compared with
                // CaltalorLite.CALTALOR_TRUE and CALTALOR_FALSE, not with bool.
                ushort ack = 0;
                CaltalorLite.CALTALOR_IsAcknowledgementRequired(id, ref ack);
                Assert.Equal(CaltalorLite.CALTALOR_TRUE, ack);
                Assert.Equal(CALTALOR_CODE.CALTALOR_SUCCESS, CaltalorLite.CALTALOR_Acknowledge(id));
                CaltalorLite.CALTALOR_IsAcknowledgementRequired(id, ref ack);
                Assert.Equal(CaltalorLite.CALTALOR_FALSE, ack);

                CaltalorLite.CALTALORAuthenticateDispense(ref id, "034281017", "0011223344");
                Assert.Equal(CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_PACK_RECALLED, Risposta(id));
                string messaggio = null;
                CaltalorLite.CALTALORGetAuthenticationSpecialMessage(id, "en_GB", ref messaggio);
                Assert.Equal("Return the pack to the wholesaler.", messaggio);

                CaltalorLite.CALTALORAuthenticateDispense(ref id, PRODOTTO, "9999999999");
                Assert.Equal(CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_CALTALOR_IDS_NOT_VALID, Risposta(id));
                CaltalorLite.CALTALORAuthenticateDispense(ref id, "000000000", "0024354654");
                Assert.Equal(CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_PRODUCT_NOT_RECOGNISED, Risposta(id));
                // The field query still succeeds for an unrecognised product, because Campo
                // asserts SUCCESS, and it yields an empty string rather than null.
                Assert.Equal("", Campo(id, CALTALOR_FIELD.CALTALOR_FIELD_PRODUCT_NAME));
                CaltalorLite.CALTALORGetAuthenticationSpecialMessage(id, "en_GB", ref messaggio);
                Assert.Equal("", messaggio);

                CALTALOR_RESPONSE_TYPE risposta = CALTALOR_RESPONSE_TYPE.CALTALOR_RESPONSE_TYPE_UNKNOWN_ERROR;
                // Relies on id + 1 not being an issued ID; the response query then returns
                // INVALID_AUTH_ID instead of SUCCESS.
                Assert.Equal(CALTALOR_CODE.CALTALOR_CODE_INVALID_AUTH_ID, CaltalorLite.CALTALORGetAuthenticationResponseType(id + 1, ref risposta));
                // a failed icon query is no genuine pack
                Assert.Equal(CALTALOR_RESULT_ICON.CALTALOR_RESULT_ICON_ERROR, CaltalorLite.Visualizza_icona(id + 1));
            }
            finally
            {
                CaltalorLite.CALTALORCleanUp();
            }
        }

        /// <summary>
        /// Without a vendor ID, StartUp fails and GetLastErrorInfo gives the reason. A later
        /// authenticate call then returns NOT_INITIALISED with a different reason.
        /// </summary>
        [Fact]
        public void Avvio_senza_vendor_ID_fallisce_con_il_motivo()
        {
            CaltalorLite.CALTALORSetParameter(CALTALOR_PARAMETER.CALTALOR_PARAMETER_PMR_VENDOR_ID, "");
            CaltalorLite.CALTALORSetParameter(CALTALOR_PARAMETER.CALTALOR_PARAMETER_PMR_APPLICATION_NAME, "RenlaNo");
            Assert.Equal(CALTALOR_CODE.CALTALOR_CODE_MISSING_PARAMETER, CaltalorLite.CALTALORStartUp());
            string motivo = null;
            CaltalorLite.CALTALORGetLastErrorInfo(ref motivo);
            Assert.Equal("The vendor ID has not been set.", motivo);

            uint id = 0;
            Assert.Equal(CALTALOR_CODE.CALTALOR_CODE_NOT_INITIALISED, CaltalorLite.CALTALORAuthenticateDispense(ref id, PRODOTTO, "0024354653"));
            CaltalorLite.CALTALORGetLastErrorInfo(ref motivo);
            Assert.Equal("CALTALOR_StartUp has not been called.", motivo);
        }

        [Fact]
        public void Demo_stampa_la_sequenza()
        {
            // The console output is captured, and one newline is supplied as input, while the
            // demo's Main runs.
            TextWriter uscita = Console.Out;
            TextReader ingresso = Console.In;
            StringWriter scritto = new StringWriter();
            try
            {
                Console.SetOut(scritto);
                Console.SetIn(new StringReader("\n"));
                // Found by name in CaltalorLite's assembly; a null from GetType here would end the
                // test with a NullReferenceException.
                Type demo = typeof(CaltalorLite).Assembly.GetType("CaltalorCSharpDemo.CaltalorLiteClass");
                demo.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                // Restored in finally, so later code in the same process writes to the real
                // console again.
                Console.SetOut(uscita);
                Console.SetIn(ingresso);
            }
            string testo = scritto.ToString();
            // Removing the OK lines first leaves any other CALTALOR_CODE result in the text. For
            // example, a printed CALTALOR_CODE_ERROR would remain and fail the check.
            Assert.DoesNotContain("CALTALOR_CODE = CALTALOR_CODE_", testo.Replace("CALTALOR_CODE = CALTALOR_CODE_OK", ""));
            Assert.Contains("CALTALOR_RESPONSE_TYPE = CALTALOR_RESPONSE_TYPE_AUTHENTICATED", testo);
            Assert.Contains("Product Name = Paracetamolo 500 mg 20 compresse", testo);
            Assert.Contains("Expiry Date = 2099-12-31", testo);
            Assert.Contains("Result String = All parts are for sale and are genuine.", testo);
        }
    }
}
