/*
 * Names four reasons a click can fail, from bad URIs to internal errors.
 */
namespace ChartboostSDK
{
  public enum CBClickError
  {
    UriInvalid,
    UriUnrecognized,
    AgeGateFailure,
    Internal
  }
}
