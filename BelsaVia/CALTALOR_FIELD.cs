namespace BelsaVia
{
  /// <summary>
  /// Text fields of an authentication result, from 0 upward.
  /// </summary>
  public enum CALTALOR_FIELD
  {
    CALTALOR_FIELD_PRODUCT_NAME,
    CALTALOR_FIELD_EXPIRY_DATE,
    CALTALOR_FIELD_RESULT_STRING
  };
}
