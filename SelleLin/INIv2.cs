/*
 * Declares the enum eINI nested in INIv2, with none as its only member.
 */
namespace SelleLin
{
  public class INIv2
  {
    public enum eINI
    {
      none
    }
  }
}
