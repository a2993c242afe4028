/*
 * Checks digit-only barcodes by their trailing mod-10 check digit and draws goods labels onto a
 * WPF Canvas. CheckBarcode's result picks the ZXing format: EAN-8 or EAN-13 for valid 8- or
 * 13-digit codes, and CODE_128 for everything else. CreateBarcode renders a GDI Bitmap,
 * BitmapToResource turns it into a BitmapSource, and LoadBarcode places it in a grid cell.
 * Positions are scaled from label units to pixels as bgWidth * value / label.width, with heights
 * scaled the same way, and then shifted by row and column. The text helpers measure with
 * FormattedText, align left, right or centered, and align the text's bottom with the bottom of the
 * item's box.
 */
using System;
using System.Text;
using System.Drawing.Imaging;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using ZXing;
using System.Windows.Media;
using System.Drawing;
using Size = System.Windows.Size;
using Image = System.Windows.Controls.Image;
using Brushes = System.Windows.Media.Brushes;
using FontFamily = System.Windows.Media.FontFamily;

namespace CaldeLix.utils
{
    public class BarCode
    {
        /// <summary>
        /// Return codes of CheckBarcode. Negative values reject the input, and positive values name
        /// the format.
        /// </summary>
        public const int BARCODE_CHECK_NUM_FAIL = -1;
        public const int BARCODE_NON_SUPPORT = -2;
        public const int BARCODE_EAN_8 = 1;
        public const int BARCODE_EAN_13 = 2;
        public const int BARCODE_UNKNOWN = 3;


        public const int PAY_CODE_WEIXIN = 1;
        public const int PAY_CODE_ALIPAY = 2;

        public const int PAY_CODE_OK = 0;
        public const int PAY_CODE_ERROR = -1;

        /// <summary>
        /// The digits left of the last one get weights 3, 1, 3, … moving leftward, and the last
        /// digit must equal (10 - weighted sum mod 10) mod 10. For "96385074": sum0 = 7+5+3+9 = 24,
        /// sum1 = 0+8+6 = 14, 24*3+14 = 86, and (10-6)%10 = 4 matches the final 4. The length is 8,
        /// so the result is EAN_8.
        /// </summary>
        public static int CheckBarcode(String barcode)
        {
            byte[] b = Encoding.Default.GetBytes(barcode);
            int length = b.Length;
            // Length is counted in Encoding.Default bytes, so 1 to 14 bytes pass here. The digit
            // test below then rejects any byte outside '0'..'9'.
            if (length > 14 || length == 0)
            {
                return BARCODE_NON_SUPPORT;
            }
            for (int i = 0; i < length; i++)
            {
                if (b[i] < 0x30 || b[i] > 0x39)
                {
                    return BARCODE_NON_SUPPORT;
                }
            }
            int sum0 = 0;
            int sum1 = 0;
            bool isEven = true;
            // Starts at the digit just before the check digit, which gets weight 3 (sum0), and
            // then alternates.
            for (int i = length - 2; i >= 0; i--)
            {
                if (isEven)
                {
                    sum0 += b[i] - 0x30;
                }
                else
                {
                    sum1 += b[i] - 0x30;
                }
                isEven = !isEven;
            }
            // The outer % 10 maps a remainder of 0 to check digit 0 instead of 10. A single digit
            // has no weighted digits, so only "0" passes, and it gives BARCODE_UNKNOWN.
            int checkNum = (10 - ((sum0 * 3 + sum1) % 10)) % 10;
            if (checkNum != b[length - 1] - 0x30)
            {
                return BARCODE_CHECK_NUM_FAIL;
            }
            if (length == 8)
            {
                return BARCODE_EAN_8;
            }
            else if (length == 13)
            {
                return BARCODE_EAN_13;
            }
            else
            {
                // The check digit is valid but the length is not 8 or 13, for example 12 or 14
                // digits. The drawing methods encode these as CODE_128.
                return BARCODE_UNKNOWN;
            }

        }

        /// <summary>
        /// Builds the barcode image for one label cell and adds it to canvas. Before that, it draws
        /// labelItem's text there through MeasureString, so the image height can leave room for it.
        /// Only writer.Options Width and Height are passed on, because CreateBarcode makes its own
        /// writer and picks its own format.
        /// </summary>
        public static void LoadBarcode(Canvas canvas, Double bgWidth, Double bgHeight, GoodsLabel label, LabelItem labelItem, int row, int col, int vOffset, int hOffset)
        {           
            BarcodeWriter writer = new BarcodeWriter();  
             writer.Format = BarcodeFormat.CODE_128;  
          
             int flag = CheckBarcode(label.goodsBarcode.context);
             if (flag == BARCODE_EAN_8)
             {
                 writer.Format = BarcodeFormat.EAN_8;
             }
             else if (flag == BARCODE_EAN_13)
             {
                 writer.Format = BarcodeFormat.EAN_13;
             }
             else
             {
                 writer.Format = BarcodeFormat.CODE_128;
             }
             
             
            // Scales the barcode box from label units to pixels. For example, bgWidth 300,
            // label.width 60 and goodsBarcode.width 40 give 300*40/60 = 200 px wide. The int casts
            // truncate.
            writer.Options.Height = (int)(bgHeight * label.goodsBarcode.height / label.height);
            writer.Options.Width = (int)(bgWidth * label.goodsBarcode.width / label.width);
            writer.Options.Margin = 0;
            writer.Options.PureBarcode = true;  

            //生成条形码
            BitmapSource image = BitmapToResource(CreateBarcode(label.goodsBarcode.context, writer.Options.Width, writer.Options.Height), writer.Options.Width, writer.Options.Height);
            Image imageElement = new Image();
            imageElement.Source = image;
            imageElement.Stretch = Stretch.UniformToFill;

           

            // The cell origin is col*bgWidth, row*bgHeight. The barcode's own offset plus
            // hOffset/vOffset, and then the label margin, are scaled the same way.
            Double left = col * bgWidth + bgWidth * (label.goodsBarcode.left + hOffset) / label.width;
            Double top =  row * bgHeight + bgHeight * (label.goodsBarcode.top + vOffset) / label.height;

            left = left + bgWidth * label.margin.left / label.width;
            top = top + bgHeight * label.margin.top / label.height;

            // Works on a copy, so forcing left alignment and font size 10 for the caption leaves
            // the caller's labelItem unchanged.
            LabelItem tempItem = new LabelItem();
            tempItem.context = labelItem.context;
            tempItem.left = labelItem.left;
            tempItem.top = labelItem.top;
            tempItem.height = labelItem.height;
            tempItem.width = labelItem.width;
            tempItem.align = 0;
            tempItem.font_size = 10;
            // This call adds the caption TextBlock to canvas as a side effect. The height it
            // returns is what gets cut from the image.
            Size size =  MeasureString(canvas, bgWidth,bgHeight, label,tempItem, row, col, vOffset, hOffset);

            Canvas.SetLeft(imageElement, left);
            Canvas.SetTop(imageElement, top);
            // The image height shrinks by the caption height, so 80 px bars with a 14 px caption
            // become 66 px. UniformToFill then scales the bitmap to fill that box while keeping
            // its aspect ratio.
            imageElement.Width = image.Width;
            imageElement.Height = writer.Options.Height - size.Height;

               
            canvas.Children.Add(imageElement);  
        }

        /// <summary>
        /// Picks the format from CheckBarcode the same way as LoadBarcode. It uses no margin, and
        /// PureBarcode makes ZXing draw bars only, without its own text line. A string that fails
        /// the digit test or the check digit is encoded as CODE_128.
        /// </summary>
        public static Bitmap CreateBarcode(String barcode, int width, int height)
        {
           BarcodeWriter writer = new BarcodeWriter();
           int flag = CheckBarcode(barcode);
           if (flag == BARCODE_EAN_8)
           {
               writer.Format = BarcodeFormat.EAN_8;
           }
           else if (flag == BARCODE_EAN_13)
           {
               writer.Format = BarcodeFormat.EAN_13;
           }
           else
           {
               writer.Format = BarcodeFormat.CODE_128;
           }
           writer.Options.Height = height;
           writer.Options.Width = width;
           writer.Options.Margin = 0;
           writer.Options.PureBarcode = true;  

           Bitmap writeableBitmap =   writer.Write(barcode);
           return writeableBitmap;
        }


        /// <summary>
        /// GetHbitmap allocates a GDI bitmap handle that the BitmapSource does not own.
        /// DeleteObject in finally releases it even if the conversion throws; without it, each call
        /// would leak one GDI handle. The output size comes from bmp.Width and bmp.Height.
        /// </summary>
        public static BitmapSource BitmapToResource(Bitmap bmp, int width, int height)
        {
                IntPtr hBitmap = bmp.GetHbitmap();
                BitmapSource bs;
                try
                {
                    bs = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                             hBitmap, IntPtr.Zero, Int32Rect.Empty,
                             System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(bmp.Width, bmp.Height));
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            return bs;
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);


        /// <summary>
        /// Measures candidate as a single unconstrained line in textBlock's font settings, ignoring
        /// its TextWrapping and Width. The brush does not affect the size.
        /// </summary>
        public static Size MeasureString(String candidate, TextBlock textBlock)
        {
            var formattedText = new FormattedText(candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                textBlock.FontSize,
                Brushes.Black); 
                 return new Size(formattedText.Width, formattedText.Height);
        }

        /// <summary>
        /// Passes marginTop as the vertical extra offset and marginLeft as the horizontal one to
        /// OffSetUI, and returns its measured text size.
        /// </summary>
        public static Size ResetLabelUI(TextBlock tb, double bgWidth, double bgHeight, GoodsLabel label, LabelItem labelItem,double xOffset, double yOffSet, int marginTop,int marginLeft)
        {

            Size size = OffSetUI(tb, bgWidth, bgHeight, label, labelItem, xOffset, yOffSet, marginTop, marginLeft);

            return size;

        }

        /// <summary>
        /// Fills tb from labelItem and places it through the top and left of its Margin. The text
        /// size it returns is measured before the placement.
        /// </summary>
        public static Size OffSetUI(TextBlock tb, double bgWidth, double bgHeight, GoodsLabel label, LabelItem labelItem, double xOffSet, double yOffSet, int addVOffset, int addHOffset)
        {
            tb.Text = labelItem.context;
            tb.FontSize = labelItem.font_size ;
            // font_style 1, 2 and 3 give Bold, ExtraBold and UltraBold; any other value gives
            // Normal.
            if (labelItem.font_style.Equals(1))
            {
                tb.FontWeight = FontWeights.Bold;
            }
            else if (labelItem.font_style.Equals(2))
            {
                tb.FontWeight = FontWeights.ExtraBold;
            }
            else if (labelItem.font_style.Equals(3))
            {
                tb.FontWeight = FontWeights.UltraBold;
            }
            else
            {
                tb.FontWeight = FontWeights.Normal;
            }


            Size size = BarCode.MeasureString(labelItem.context, tb);



            Double left ; ;
            // align 0 is left, 1 is right, and anything else is centered inside the item's scaled
            // width. Take bgWidth 300, label.width 60, left 10, width 20 and text 40 px wide: the
            // box starts at 50 and is 100 wide, so left alignment gives 50, right gives 110 and
            // centered gives 80.
            if (labelItem.align == 0)
            {
                left = bgWidth * (labelItem.left + addHOffset)/ label.width;
            }
            else if (labelItem.align == 1)
            {
                left = bgWidth * (labelItem.left + addHOffset) / label.width + bgWidth * (labelItem.width) / label.width - size.Width;
            }
            else
            {
                left = bgWidth * (labelItem.left + addHOffset) / label.width + (bgWidth * (labelItem.width) / label.width - size.Width) / 2;
            }
            // The top puts the text's bottom on the item's bottom edge: the scaled (top + height +
            // addVOffset) minus the text height.
            tb.Margin = new Thickness((xOffSet + left), (yOffSet + bgHeight * (labelItem.top + labelItem.height  + addVOffset) / label.height -   size.Height), 0, 0);
            return size;
        }

        /// <summary>
        /// Despite returning a Size, the two values are the left and top position within one cell,
        /// with no offsets or margin. tb's font is changed, but its Text is not.
        /// System.Windows.Size throws on negative values, so this throws for right-aligned or
        /// centered text wider than its box, or for text taller than the scaled bottom of its box.
        /// </summary>
        public static Size MeasureString(TextBlock tb, double bgWidth, double bgHeight, GoodsLabel label, LabelItem labelItem)
        {
            tb.FontSize = labelItem.font_size;
            if (labelItem.font_style.Equals(1))
            {
                tb.FontWeight = FontWeights.Bold;
            }
            else if (labelItem.font_style.Equals(2))
            {
                tb.FontWeight = FontWeights.ExtraBold;
            }
            else if (labelItem.font_style.Equals(3))
            {
                tb.FontWeight = FontWeights.UltraBold;
            }
            else
            {
                tb.FontWeight = FontWeights.Normal;
            }

            Size size = BarCode.MeasureString(labelItem.context, tb);



            Double left;
            if (labelItem.align == 0)
            {
                left = bgWidth * labelItem.left / label.width;
            }
            else if (labelItem.align == 1)
            {
                left = bgWidth * labelItem.left / label.width + bgWidth * (labelItem.width) / label.width - size.Width;
            }
            else
            {
                left = bgWidth * labelItem.left / label.width + (bgWidth * (labelItem.width) / label.width - size.Width) / 2;

            }

            Double top = bgHeight * (labelItem.top + labelItem.height) / label.height -  size.Height;


            return new Size(left, top);
        }

        /// <summary>
        /// Creates a new TextBlock in label.fontName and positions it in cell (row, col) using
        /// vOffSet/hOffSet and the label margin. It adds the block to canvas and returns its
        /// single-line size. With wrap, the block's width is fixed to the item's scaled width, but
        /// the returned size still comes from the unwrapped FormattedText measurement, so its
        /// height is one line.
        /// </summary>
        public static Size MeasureString(Canvas canvas, Double bgWidth, Double bgHeight, GoodsLabel label, LabelItem labelItem, int row, int col, int vOffSet, int hOffSet, bool wrap)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = labelItem.context;
            textBlock.FontFamily = new FontFamily(label.fontName);
            if (wrap)
            {
                textBlock.TextWrapping = TextWrapping.Wrap;
            }
            else {
                textBlock.TextWrapping = TextWrapping.NoWrap;
            }

           

            if (labelItem.font_style.Equals(1))
            {
                textBlock.FontWeight = FontWeights.Bold;
            }
            else if (labelItem.font_style.Equals(2))
            {
                textBlock.FontWeight = FontWeights.ExtraBold;
            }
            else if (labelItem.font_style.Equals(3))
            {
                textBlock.FontWeight = FontWeights.UltraBold;
            }
            else
            {
                textBlock.FontWeight = FontWeights.Normal;
            }
            textBlock.FontSize = labelItem.font_size;
            Size size = BarCode.MeasureString(labelItem.context, textBlock);

            Double left;
            if (labelItem.align == 0)
            {
                left = bgWidth * (labelItem.left + hOffSet) / label.width;
            }
            else if (labelItem.align == 1)
            {
                left = bgWidth * (labelItem.left + hOffSet) / label.width + bgWidth * (labelItem.width) / label.width - size.Width;
            }
            else
            {
                left = bgWidth * (labelItem.left + hOffSet) / label.width + (bgWidth * (labelItem.width) / label.width - size.Width) / 2;
            }


            // Aligns the text's bottom with the bottom of the item box, as in OffSetUI.
            Double top = bgHeight * (labelItem.top + labelItem.height + vOffSet) / label.height - size.Height;

            left = left + bgWidth * label.margin.left / label.width;
            top = top + bgHeight * label.margin.top / label.height;

            if (wrap) {
                textBlock.Width = bgWidth * (labelItem.width) / label.width;
            }
            // The cell shift is applied last; for example, row 2 with bgHeight 120 moves the top
            // down 240 px.
            Canvas.SetTop(textBlock, (top + bgHeight * row));
            Canvas.SetLeft(textBlock, (left + bgWidth * col));

            canvas.Children.Add(textBlock);

            return size;

           
        }

        /// <summary>
        /// Non-wrapping form, used by LoadBarcode for the caption.
        /// </summary>
        public static Size MeasureString(Canvas canvas, Double bgWidth, Double bgHeight, GoodsLabel label, LabelItem labelItem, int row, int col, int vOffSet, int hOffSet)
        {
            return MeasureString( canvas, bgWidth,  bgHeight,  label,  labelItem,  row,  col,  vOffSet,  hOffSet,false);
        
        }


    }
}
