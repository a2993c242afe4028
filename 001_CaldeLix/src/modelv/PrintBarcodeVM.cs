/*
 * Wraps a PrintBarcodeM model, created in the constructor and exposed as a settable property.
 */
using CaldeLix.model;

namespace CaldeLix.modelv
{
    public class PrintBarcodeVM
    {
        public PrintBarcodeM model { get; set; }

        public PrintBarcodeVM()
        {
            model = new PrintBarcodeM();
        }
    }
}
