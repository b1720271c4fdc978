/*
 * Selects COM (0) or DOTNET (1); an unset value defaults to COM.
 */
namespace HPTrim
{
   public enum IFType
   {
      COM = 0,
      DOTNET = 1
   }
}
