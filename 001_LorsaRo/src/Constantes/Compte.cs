/*
 * Account constants: a custom public views folder name and the French VAT rate (0.2 = 20%).
 */
namespace LorsaRo.Constantes
{
    public static class Compte
    {
        public const string FolderCustomViews = "CustomPublicViews";
        public const double CstFranceVATRate = 0.2;
    }
}
