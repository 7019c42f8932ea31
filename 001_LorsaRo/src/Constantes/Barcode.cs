namespace LorsaRo.Constantes
{
    /// <summary>
    /// Constants for building barcodes.
    /// </summary>
    public class Barcode

    {
        /// <summary>
        /// valeur du séparateur dans les codes barres où ont besoin de valeurs codées à part : MB_ScreenPath, queryString 
        /// </summary>
        public const string barcode_separator = "$AK$";

        /// <summary>
        /// Relative handler path; the query string is appended after the "?".
        /// </summary>
        public const string barcode_relpathurl = "httphandlers/HandlerBarCode.ashx?";
    }
}
