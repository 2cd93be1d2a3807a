namespace BelsaVia
{
  /// <summary>
  /// Members are implicitly numbered 0 to 3, so the default value is OK.
  /// </summary>
  public enum CALTALOR_RESULT_LEVEL
  {
    CALTALOR_RESULT_LEVEL_OK,
    CALTALOR_RESULT_LEVEL_INFO,
    CALTALOR_RESULT_LEVEL_WARNING,
    CALTALOR_RESULT_LEVEL_ERROR
  };
}
