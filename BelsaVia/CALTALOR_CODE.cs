namespace BelsaVia
{
  /// <summary>
  /// Return codes of every CaltalorLite call. CALTALOR_SUCCESS and CALTALOR_CODE_OK are the same
  /// value under two names; the error codes follow from 1.
  /// </summary>
  public enum CALTALOR_CODE
  {
    CALTALOR_SUCCESS = 0,
    CALTALOR_CODE_OK = CALTALOR_SUCCESS,
    CALTALOR_CODE_ERROR,
    CALTALOR_CODE_NOT_INITIALISED,
    CALTALOR_CODE_MISSING_PARAMETER,
    CALTALOR_CODE_INVALID_PARAMETER,
    CALTALOR_CODE_INVALID_AUTH_ID
  };
}
