/*
 * Three named choices for how the status bar is taken into account.
 */
namespace ChartboostSDK
{
  public enum CBStatusBarBehavior
  {
    Ignore,
    RespectButtons,
    Respect
  }
}
