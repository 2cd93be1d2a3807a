/*
 * Exposes functions of the native CaltalorLite.dll to .NET through P/Invoke declarations, and adds
 * static wrappers that return the same CALTALOR_CODE. Most wrappers only forward their arguments.
 * The ones that return text allocate a StringBuilder buffer, call the native function, and copy
 * the text into the caller's ref string only when the call returns CALTALOR_SUCCESS. An
 * authentication id comes back through the ref parameter of the Authenticate calls and is then
 * passed to the field, icon, response-type, popup, acknowledge, undo and special-message calls.
 */
using System;
using System.Runtime.InteropServices;

namespace BelsaVia
{
    public class CaltalorLite
    {
        /// <summary>
        /// UInt16 flag values match the UInt16 parameters used as booleans, such as ForcePopup in
        /// CALTALOR_ShowPopup and isAckRequired in CALTALOR_IsAcknowledgementRequired.
        /// </summary>
        public const UInt16 CALTALOR_TRUE = 1;
        public const UInt16 CALTALOR_FALSE = 0;
        public const Int32 CALTALOR_INVALID_AUTH_ID = 0x0;
        /// <summary>
        /// Used as the StringBuilder capacity in CALTALORGetLastErrorInfo; the native call receives
        /// no length, so this capacity is the only bound on the buffer it writes into.
        /// </summary>
        public const Int32 CALTALOR_ERROR_BUFFER_SIZE = 255;
        /// <summary>
        /// Used as the StringBuilder capacity in CALTALORGetParameter, which likewise passes no
        /// length to the native side.
        /// </summary>
        public const Int32 CALTALOR_PARAMETER_MAX_SIZE = 255;
        /// <summary>
        /// CALTALORGetAuthenticationSpecialMessage uses this value as its buffer capacity.
        /// </summary>
        public const Int32 CALTALOR_FIELD_REF_SPECIAL_MESSAGE_LEN = 4096;  // Il chiamante deve impostare a questo valore la grandezza del buffer per il campo Special Message
        
        /// <summary>
        /// With CharSet.Unicode the string arguments are marshalled as UTF-16 wide strings, and
        /// StdCall must match the native export. CaltalorAuthId is both read and written, so the
        /// caller's variable receives the id the native side returns.
        /// </summary>
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_AuthenticateDispense", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_AuthenticateDispense([In, Out] ref UInt32 CaltalorAuthId, [In] string ProductBarcode, [In] string UniqueBarcodes);

        /// <summary>
        /// Same signature and id handling as CALTALOR_AuthenticateDispense.
        /// </summary>
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_AuthenticateVerify", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_AuthenticateVerify([In, Out] ref UInt32 CaltalorAuthId, [In] string ProductBarcode, [In] string UniqueBarcodes);

        /// <summary>
        /// Same signature and id handling as CALTALOR_AuthenticateDispense.
        /// </summary>
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_AuthenticateGoodsIn", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_AuthenticateGoodsIn([In, Out] ref UInt32 CaltalorAuthId, [In] string ProductBarcode, [In] string UniqueBarcodes);

        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_CleanUp", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_CleanUp();

        /// <summary>
        /// Writes the required buffer length for one field into FieldSize;
        /// CALTALORGetAuthenticationField calls this before fetching the field.
        /// </summary>
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_GetAuthenticationFieldSize", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_GetAuthenticationFieldSize([In] UInt32 CaltalorAuthId, [In] CALTALOR_FIELD CaltalorField, ref UInt32 FieldSize);

        /// <summary>
        /// Unlike the error, parameter and special-message calls, this one receives the buffer
        /// length explicitly through FieldSize.
        /// </summary>
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_GetAuthenticationField", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_GetAuthenticationField([In] UInt32 CaltalorAuthId, [In] CALTALOR_FIELD CaltalorField, [In] UInt32 FieldSize, [Out] System.Text.StringBuilder StringField);

        /// <summary>
        /// The icon is returned through a ref enum rather than as the return value, which is kept
        /// for the status code.
        /// </summary>
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_GetAuthenticationIcon", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_GetAuthenticationIcon([In] UInt32 CaltalorAuthId, ref CALTALOR_RESULT_ICON ResultIcon);

        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_GetAuthenticationResponseType", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_GetAuthenticationResponseType([In] UInt32 CaltalorAuthId, ref CALTALOR_RESPONSE_TYPE ResponseType);

        /// <summary>
        /// No length argument is passed, so the capacity of the StringBuilder sets the size of the
        /// buffer the native code writes into.
        /// </summary>
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_GetLastErrorInfo", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_GetLastErrorInfo([Out] System.Text.StringBuilder Reason);

        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_GetParameter", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_GetParameter([In] CALTALOR_PARAMETER CaltalorParameter, [Out] System.Text.StringBuilder ParameterValue);

        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_SetParameter", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_SetParameter([In] CALTALOR_PARAMETER CaltalorParameter, [In] string ParameterValue);

        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_ShowControlPanel", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_ShowControlPanel();

        /// <summary>
        /// ForcePopup takes CALTALOR_TRUE or CALTALOR_FALSE.
        /// </summary>
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_ShowPopup", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_ShowPopup([In] UInt32 CaltalorAuthId, [In] UInt16 ForcePopup, [In] IntPtr parentWindowHandle);

        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_StartUp", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_StartUp();

        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_Activate", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_Activate();

        // Full mode methods
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_IsAcknowledgementRequired", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_IsAcknowledgementRequired(
            [In] UInt32 AuthenticationID,
            ref UInt16 isAckRequired);
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_Acknowledge", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_Acknowledge([In] UInt32 AuthenticationID);
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_UndoDispense", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_UndoDispense([In] UInt32 CaltalorAuthId);
        /// <summary>
        /// SpecialMessage has no length argument; the buffer must be allocated with
        /// CALTALOR_FIELD_REF_SPECIAL_MESSAGE_LEN capacity, as the wrapper below does.
        /// </summary>
        [DllImport("CaltalorLite.dll", EntryPoint = "CALTALOR_GetAuthenticationSpecialMessage", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern CALTALOR_CODE CALTALOR_GetAuthenticationSpecialMessage(
            [In] UInt32 CaltalorAuthId,
            [In] string Locale,
            [Out] System.Text.StringBuilder SpecialMessage);

        #region wrappers
        /// <summary>
        /// Pass-through: the id the native call writes reaches the caller's variable through the
        /// chained ref.
        /// </summary>
        public static CALTALOR_CODE CALTALORAuthenticateDispense([In,Out] ref UInt32 CaltalorAuthId, [In] string ProductBarcode, [In] string UniqueBarcodes)
        {
            return CALTALOR_AuthenticateDispense(ref CaltalorAuthId, ProductBarcode, UniqueBarcodes);
        }

        public static CALTALOR_CODE CALTALORAuthenticateVerify([In,Out] ref UInt32 CaltalorAuthId,[In] string ProductBarcode, [In] string UniqueBarcodes)
        {
            return CALTALOR_AuthenticateVerify(ref CaltalorAuthId, ProductBarcode, UniqueBarcodes);
        }

        public static CALTALOR_CODE CALTALORAuthenticateGoodsIn([In, Out] ref UInt32 CaltalorAuthId, [In] string ProductBarcode, [In] string UniqueBarcodes)
        {
            return CALTALOR_AuthenticateGoodsIn(ref CaltalorAuthId, ProductBarcode, UniqueBarcodes);
        }

        public static CALTALOR_CODE CALTALORCleanUp()
        {
            return CALTALOR_CleanUp();
        }

        /// <summary>
        /// Two-step read: first ask for the field length, then allocate exactly that capacity and
        /// fetch the text. For example, a reported size of 12 produces a 12-character builder. If
        /// either step fails, its code is returned and StringField keeps its previous value.
        /// </summary>
        public static CALTALOR_CODE CALTALORGetAuthenticationField([In] UInt32 CaltalorAuthId, [In] CALTALOR_FIELD CaltalorField, ref string StringField)
        {
            UInt32 FieldSize = 0;
            CALTALOR_CODE aRetVal = CALTALOR_GetAuthenticationFieldSize(CaltalorAuthId, CaltalorField, ref FieldSize);

            if (aRetVal == CALTALOR_CODE.CALTALOR_SUCCESS)
            {
                // The UInt32 size is cast to int without a check. A size above int.MaxValue
                // becomes negative, and the StringBuilder constructor then throws
                // ArgumentOutOfRangeException.
                System.Text.StringBuilder Value = new System.Text.StringBuilder((int)FieldSize);
                aRetVal = CALTALOR_GetAuthenticationField(CaltalorAuthId, CaltalorField, FieldSize, Value);

                // The second call's code replaces the first, so the caller sees whichever step
                // failed.
                if (aRetVal == CALTALOR_CODE.CALTALOR_SUCCESS)
                {
                    StringField = Value.ToString();
                }
            }

            return aRetVal;
        }

        public static CALTALOR_CODE CALTALORGetAuthenticationIcon([In] UInt32 CaltalorAuthId, ref CALTALOR_RESULT_ICON ResultIcon)
        {
            return CALTALOR_GetAuthenticationIcon(CaltalorAuthId, ref ResultIcon);
        }

        public static CALTALOR_CODE CALTALORGetAuthenticationResponseType([In] UInt32 CaltalorAuthId, ref CALTALOR_RESPONSE_TYPE ResponseType)
        {
            return CALTALOR_GetAuthenticationResponseType(CaltalorAuthId, ref ResponseType);
        }

        /// <summary>
        /// Reason is assigned only on success; on failure it keeps whatever the caller passed in.
        /// </summary>
        public static CALTALOR_CODE CALTALORGetLastErrorInfo(ref string Reason)
        {
            System.Text.StringBuilder Value = new System.Text.StringBuilder(CALTALOR_ERROR_BUFFER_SIZE);
            CALTALOR_CODE aRetVal = CALTALOR_GetLastErrorInfo(Value);

            if (aRetVal == CALTALOR_CODE.CALTALOR_SUCCESS)
            {
                Reason = Value.ToString();
            }

            return aRetVal;
        }

        /// <summary>
        /// The buffer is sized by CALTALOR_PARAMETER_MAX_SIZE. ParameterValue is assigned only when
        /// the native call succeeds.
        /// </summary>
        public static CALTALOR_CODE CALTALORGetParameter([In] CALTALOR_PARAMETER CaltalorParameter, ref string ParameterValue)
        {
            System.Text.StringBuilder Value = new System.Text.StringBuilder(CALTALOR_PARAMETER_MAX_SIZE);
            CALTALOR_CODE aRetVal = CALTALOR_GetParameter(CaltalorParameter, Value);

            if (aRetVal == CALTALOR_CODE.CALTALOR_SUCCESS)
            {
                ParameterValue = Value.ToString();
            }

            return aRetVal;
        }

        public static CALTALOR_CODE CALTALORSetParameter([In] CALTALOR_PARAMETER CaltalorParameter, [In] string ParameterValue)
        {
            return CALTALOR_SetParameter(CaltalorParameter, ParameterValue);
        }

        public static CALTALOR_CODE CALTALORShowControlPanel()
        {
            return CALTALOR_ShowControlPanel();
        }

        /// <summary>
        /// Pass-through; ForcePopup and the parent window handle reach the native call unchanged.
        /// </summary>
        public static CALTALOR_CODE CALTALORShowPopup([In] UInt32 CaltalorAuthId, [In] UInt16 ForcePopup, [In] IntPtr parentWindowHandle)
        {
            return CALTALOR_ShowPopup(CaltalorAuthId, ForcePopup, parentWindowHandle);
        }

        public static CALTALOR_CODE CALTALORStartUp()
        {
            return CALTALOR_StartUp();
        }

        public static CALTALOR_CODE CALTALORUndoDispense([In] UInt32 CaltalorAuthId)
        {
            return CALTALOR_UndoDispense(CaltalorAuthId);
        }

        /// <summary>
        /// The buffer is fixed at CALTALOR_FIELD_REF_SPECIAL_MESSAGE_LEN rather than queried first,
        /// as CALTALORGetAuthenticationField does. SpecialMessage changes only on success.
        /// </summary>
        public static CALTALOR_CODE CALTALORGetAuthenticationSpecialMessage([In] UInt32 CaltalorAuthId, [In] string Locale, ref string SpecialMessage)
        {
            System.Text.StringBuilder Value = new System.Text.StringBuilder(CALTALOR_FIELD_REF_SPECIAL_MESSAGE_LEN);
            CALTALOR_CODE aRetVal = CALTALOR_GetAuthenticationSpecialMessage(CaltalorAuthId, Locale, Value);
            if (aRetVal == CALTALOR_CODE.CALTALOR_SUCCESS)
            {
                SpecialMessage = Value.ToString();
            }

            return aRetVal;
        }

        /// <summary>
        /// Returns an icon value instead of a status code, so callers get a single value to act on.
        /// </summary>
        public static CALTALOR_RESULT_ICON Visualizza_icona (uint AuthId)
        {
            // Initial value needed for the ref argument. On success, whatever value is in icon
            // after the native call is returned.
            CALTALOR_RESULT_ICON icon = CALTALOR_RESULT_ICON.CALTALOR_RESULT_ICON_AUTHENTICATED;
            CALTALOR_CODE ret;
            ret = CALTALOR_GetAuthenticationIcon(AuthId, ref icon);
            if (ret == CALTALOR_CODE.CALTALOR_SUCCESS)
            {                
                return icon;
            }
            else
            {
                // Every non-success code is collapsed into the error icon, so a failed call and a
                // genuine error result look the same to the caller.
                return CALTALOR_RESULT_ICON.CALTALOR_RESULT_ICON_ERROR;
            }
        }
        #endregion
    }
}
