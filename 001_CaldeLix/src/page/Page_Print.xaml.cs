/*
 * Builds a list of goods to print shelf labels for, shows a live preview of the selected goods on
 * a label template, and prints the whole list as pages of labels through an XPS print queue. Key
 * input arrives mainly through KeyHookProcFunc, which the page registers on its parent window when
 * it loads. Timing between keys, kept in lastDateTime, separates fast scanner bursts from manual
 * presses; a scanned barcode collected in sb is looked up in the local database and added to
 * GOODS_INFO_LIST. mTicketCount and updateTotal keep the label and page totals in step with each
 * goods' printCount, and ChangeLabelTemplate (re)loads mLabel and lays out the preview. REST
 * helpers upload or delete goods and marshal their results back to the UI thread through the
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Printing;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Xps;
using CaldeLix.bean;
using CaldeLix.bean.db;
using CaldeLix.bean.request;
using CaldeLix.bean.response;
using CaldeLix.dao;
using CaldeLix.modelv;
using CaldeLix.ui;
using CaldeLix.utils;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using MessageBox = System.Windows.Forms.MessageBox;
using Message = System.Windows.Forms.Message;
using RestClient = RestSharp.RestClient;
using RestRequest = RestSharp.RestRequest;
using RestSharp;

namespace CaldeLix.page
{
    public partial class Page_Print : Page
    {
        /// <summary>
        /// Backing store for the print list; each entry's printCount is how many labels that goods
        /// gets, and addOrderDetail and DoDelLineOpt treat orderList row indices as indices into
        /// this collection.
        /// </summary>
        private ObservableCollection<GoodsInfo> _goodsInfoList = new ObservableCollection<GoodsInfo>();

        /// <summary>
        /// The setter swaps the collection object itself, so anything holding the old instance
        /// keeps the old items.
        /// </summary>
        public ObservableCollection<GoodsInfo> GOODS_INFO_LIST
        {
            get { return _goodsInfoList; }
            set { _goodsInfoList = value; }
        }

        /// <summary>
        /// Template position corrections in millimetres, restored from local settings on load,
        /// changed one step at a time by the offset buttons and added to every item position in
        /// both preview and print.
        /// </summary>
        private int vOffset, hOffset;
        /// <summary>
        /// Derived only in updateTotal from mTicketCount and the template's cells per page; it is
        /// not counted up or down on its own.
        /// </summary>
        private int mPageCount = 0;
        /// <summary>
        /// Running sum of printCount over GOODS_INFO_LIST; every path that changes a printCount or
        /// removes a line must adjust it and then call updateTotal, e.g. lines with counts 3 and 2
        /// give 5.
        /// </summary>
        private int mTicketCount = 0;

        /// <summary>
        /// Shop and user identity, filled in myDg_Loaded from local and temporary settings and used
        /// when building orders and server requests.
        /// </summary>
        private string mShopId = "";
        private string mUserId = "";
        private string mUserNm = "";

        /// <summary>
        /// The values are distinct bits (1, 2, 4, 16), so several of them can be combined in one
        /// integer and tested with a bitwise AND.
        /// </summary>
        public const int WIN_STATUS_PAGE_ADD_GOODS = 1;
        public const int WIN_STATUS_PAGE_HANGUP = 2;
        public const int WIN_STATUS_PAGE_PAY = 4;
        public const int WIN_STATUS_DLG_PAY = 16;

        /// <summary>
        /// Detail rows of the order currently fetched back, refilled by InitFunc and emptied by
        /// ResetCurrentOrderInfo.
        /// </summary>
        private ObservableCollection<OrderDetailInfo> _orderDetailInfo =
            new ObservableCollection<OrderDetailInfo>();

        /// <summary>
        /// Shares its name with its element type, so inside this class a bare OrderDetailInfo in an
        /// expression refers to this property.
        /// </summary>
        public ObservableCollection<OrderDetailInfo> OrderDetailInfo
        {
            get { return _orderDetailInfo; }
            set { _orderDetailInfo = value; }
        }

        /// <summary>
        /// Guards one-time setup in myDg_Loaded, because a WPF Loaded event can fire again each
        /// time the page re-enters the visual tree.
        /// </summary>
        private bool isAdd;
        /// <summary>
        /// Chooses between local insert and local update in InsertFunc; selecting a row sets it
        /// false and ClearInput sets it back to true.
        /// </summary>
        private bool isAddGoods = false;
        private GoodsInfo mCurGoodsInfo;

        private KeyboardHook kh;
        /// <summary>
        /// Relative template path, so it resolves against the process working directory; a stored
        /// KEY_LABEL_TEMPLATE value or the label settings dialog replaces it.
        /// </summary>
        private string labelNm = "label/label_001.json";
        /// <summary>
        /// Stays null until a template file is found and loaded; DoPrint refuses to print while it
        /// is null, and updateTotal skips the page count.
        /// </summary>
        private GoodsLabel mLabel;

        /// <summary>
        /// Message code compared with nAction so Up and Down act once per press, on key release,
        /// rather than on both press and release.
        /// </summary>
        public static int WM_KEYUP = 0x101;
        private static readonly int WM_SYSKEYDOWN = 0x0104;
        private static readonly int VK_F4 = 0x73;

        /// <summary>
        /// Gap in milliseconds the text box handlers use to tell a burst of digits from separate
        /// presses.
        /// </summary>
        private int wait = 200;
        /// <summary>
        /// Shared digit buffer: the hook handler and the text box handlers both append to it, and
        /// the hook's Enter case reads it as a barcode.
        /// </summary>
        private StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Cleared on the first hook key; no branch reads it afterwards, so the first key's
        /// interval is still measured from the time the page was constructed.
        /// </summary>
        protected bool isFirst = true;
        /// <summary>
        /// Time of the previous hooked key; the interval checks in KeyHookProcFunc compare the
        /// current time against it to detect scanner bursts.
        /// </summary>
        protected DateTime lastDateTime = DateTime.Now;

        private Window_LikeMain _parentWin;

        /// <summary>
        /// Current order, or null when none is open; _Click_BtnGetList and _Click_BtnDelOrder both
        /// branch on that.
        /// </summary>
        private tbl_OrderInfo _orderInfo;
        private CaldeLix.utils.InputDevice id;
        private int NumberOfKeyboards;
        private int count = 0;

        /// <summary>
        /// Hides the navigation bar and strips the plain Backspace gesture from BrowseBack, so
        /// Backspace typed inside the page's text boxes cannot navigate the hosting frame back.
        /// </summary>
        public Page_Print()
        {
            InitializeComponent();
            this.ShowsNavigationUI = false;
            KeyGesture keyGesture = null;
            // Only a gesture on Key.Back with no modifiers is removed; Alt+Left and other
            // BrowseBack gestures stay bound.
            foreach (var ig in NavigationCommands.BrowseBack.InputGestures)
            {
                KeyGesture kg = ig as KeyGesture;
                if (kg != null)
                {
                    if ((kg.Key == Key.Back) && (kg.Modifiers == ModifierKeys.None))
                    {
                        keyGesture = kg;
                    }
                }
            }

            // The removal happens after the loop because changing InputGestures while enumerating
            // it would make the foreach throw.
            if (keyGesture != null)
            {
                NavigationCommands.BrowseBack.InputGestures.Remove(keyGesture);
            }

            // Most setup waits for Loaded, because it needs ParentWindow and the measured size of
            // the preview grid.
            Loaded += myDg_Loaded;
        }

        /// <summary>
        /// Publishes the label total and a ceiling-divided page count; with a 7x2 template (14
        /// cells) and 30 labels, 30 / 14 = 2 with remainder 2, so 3 pages.
        /// </summary>
        private void updateTotal()
        {
            ((PagePrintVM)this.DataContext).model.PRINT_TOTAL_TICKET_COUNT = mTicketCount;
            // Without a template the page count keeps its previous value and only the label total
            // is refreshed.
            if (mLabel != null)
            {
                mPageCount = mTicketCount / (mLabel.row * mLabel.col);
                if (mTicketCount % (mLabel.row * mLabel.col) != 0)
                {
                    mPageCount++;
                }
            }
            ((PagePrintVM)this.DataContext).model.PRINT_TOTAL_PAGE_COUNT = mPageCount;
        }

        /// <summary>
        /// Receives each key seen by the parent window's keyboard hook as a virtual-key code
        /// (nCode) and a message or action value (nAction), and returns 0 on every path.
        /// </summary>
        public int KeyHookProcFunc(int nCode, int nAction)
        {
            // A -1 action is ignored completely, without touching lastDateTime, so it cannot
            // disturb the scan timing.
            if (nAction == -1)
            {
                return 0;
            }
            int retval = 0;
            // 在第一次按键的时间差不赋值
            if (isFirst)
            {
                isFirst = false;
            }

            // Keys are dispatched by virtual-key code; the inline comments name each key the code
            // handles.
            switch (nCode)
            {
                // Acts only when more than SCAN_ONE_INTERVAL_MSC has passed since the previous
                // key, so a 1 arriving inside a fast scanner burst does not open the clear-list
                // prompt.
                case 97:
                    // 小键盘1
                    DateTime now = System.DateTime.Now;
                    TimeSpan sp = now.Subtract(lastDateTime);
                    if (sp.TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        DoClearList();
                    }

                    break;
                case 27:
                    // Esc
                    ParentWindow.DoEsc();

                    break;
                case 45:
                    // Insert key
                    ShowSearchDlg();

                    break;
                case 38:
                    // Up
                    if (WM_KEYUP != nAction)
                    {
                        return retval;
                    }
                    DoUp();

                    break;
                case 40:
                    // Down
                    if (WM_KEYUP != nAction)
                    {
                        return retval;
                    }
                    DoDown();
                    break;
                // Changing a count needs a non-empty list and a selected row, because plus and
                // minus work on orderList.SelectedItem.
                case 107:
                    // 小键盘+
                    if (GOODS_INFO_LIST.Count <= 0)
                    {
                        break;
                    }

                    if (orderList.SelectedIndex == -1)
                    {
                        break;
                    }
                    plus();
                    break;
                case 46:
                    // 小键盘.
                    DoDelLine();

                    break;
                case 109:
                    // 小键盘-
                    if (GOODS_INFO_LIST.Count <= 0)
                    {
                        break;
                    }
                    if (orderList.SelectedIndex == -1)
                    {
                        break;
                    }
                    minus();
                    break;
                // Focuses the list and selects the first row only when nothing is selected yet; an
                // existing selection is kept.
                case 106:
                    // 小键盘*
                    if (!orderList.IsFocused)
                    {
                        orderList.Focus();
                    }
                    if (orderList.SelectedIndex != -1)
                    {
                        break;
                    }

                    orderList.SelectedIndex = 0;

                    break;
                // Same interval rule as the numpad 1 key: P prints only when it comes more than
                // SCAN_ONE_INTERVAL_MSC after the previous key.
                case 80:
                    // 小键盘P 打印
                    DateTime now80 = System.DateTime.Now;
                    TimeSpan sp80 = now80.Subtract(lastDateTime);
                    if (sp80.TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        DoPrint();
                    }

                    break;
                // L opens the label settings only after a pause longer than SCAN_ONE_INTERVAL_MSC,
                // matching the rule for P.
                case 76:
                    // 小键盘L
                    DateTime now76 = System.DateTime.Now;
                    TimeSpan sp76 = now76.Subtract(lastDateTime);
                    if (sp76.TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        DoShelfLabelSetting();
                    }

                    break;
                // F1 and F2 act at once with no timing check, unlike their letter counterparts
                // above.
                case 112:
                    // F1 打印
                    DoPrint();

                    break;
                case 113:
                    // F2 货架标签
                    DoShelfLabelSetting();

                    break;
                case 114:
                    // F3
                    DoSearch();

                    break;
                case 120:
                    // F9
                    DoSearchOpt();

                    break;
                case 121:
                    //F10
                    DoF10();

                    break;
                case 122:
                    //F11
                    DoF11();

                    break;
                case 123:
                    //F12
                    DoF12();

                    break;

                // A digit arriving after a gap longer than SCAN_INTERVAL_MSC starts a new barcode,
                // so stray digits from earlier manual presses are not prefixed to the next scan.
                case 48:
                    // 0
                    DateTime now48 = System.DateTime.Now;
                    TimeSpan sp48 = now48.Subtract(lastDateTime);
                    if (sp48.TotalMilliseconds > Consts.SCAN_INTERVAL_MSC)
                    {
                        // 先清空
                        sb.Clear();
                    }

                    // Utils.getInputCode turns the key code into the text appended to the buffer;
                    // the same pattern repeats for digits 1 through 9 below.
                    sb.Append(Utils.getInputCode(nCode));
                    break;
                case 49:
                    // 1
                    DateTime now49 = System.DateTime.Now;
                    TimeSpan sp49 = now49.Subtract(lastDateTime);
                    if (sp49.TotalMilliseconds > Consts.SCAN_INTERVAL_MSC)
                    {
                        // 先清空
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(nCode));
                    break;
                case 50:
                    // 2
                    DateTime now50 = System.DateTime.Now;
                    TimeSpan sp50 = now50.Subtract(lastDateTime);
                    if (sp50.TotalMilliseconds > Consts.SCAN_INTERVAL_MSC)
                    {
                        // 先清空
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(nCode));
                    break;
                case 51:
                    // 3
                    DateTime now51 = System.DateTime.Now;
                    TimeSpan sp51 = now51.Subtract(lastDateTime);
                    if (sp51.TotalMilliseconds > Consts.SCAN_INTERVAL_MSC)
                    {
                        // 先清空
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(nCode));
                    break;
                case 52:
                    // 4
                    DateTime now52 = System.DateTime.Now;
                    TimeSpan sp52 = now52.Subtract(lastDateTime);
                    if (sp52.TotalMilliseconds > Consts.SCAN_INTERVAL_MSC)
                    {
                        // 先清空
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(nCode));
                    break;
                case 53:
                    // 5
                    DateTime now53 = System.DateTime.Now;
                    TimeSpan sp53 = now53.Subtract(lastDateTime);
                    if (sp53.TotalMilliseconds > Consts.SCAN_INTERVAL_MSC)
                    {
                        // 先清空
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(nCode));
                    break;
                case 54:
                    // 6
                    DateTime now54 = System.DateTime.Now;
                    TimeSpan sp54 = now54.Subtract(lastDateTime);
                    if (sp54.TotalMilliseconds > Consts.SCAN_INTERVAL_MSC)
                    {
                        // 先清空
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(nCode));
                    break;
                case 55:
                    // 7
                    DateTime now55 = System.DateTime.Now;
                    TimeSpan sp55 = now55.Subtract(lastDateTime);
                    if (sp55.TotalMilliseconds > Consts.SCAN_INTERVAL_MSC)
                    {
                        // 先清空
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(nCode));
                    break;
                case 56:
                    // 8
                    DateTime now56 = System.DateTime.Now;
                    TimeSpan sp56 = now56.Subtract(lastDateTime);
                    if (sp56.TotalMilliseconds > Consts.SCAN_INTERVAL_MSC)
                    {
                        // 先清空
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(nCode));
                    break;
                case 57:
                    // 9
                    DateTime now57 = System.DateTime.Now;
                    TimeSpan sp57 = now57.Subtract(lastDateTime);
                    if (sp57.TotalMilliseconds > Consts.SCAN_INTERVAL_MSC)
                    {
                        // 先清空
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(nCode));
                    break;
                // Enter always empties the buffer; a lookup happens only when the buffer is
                // non-empty and Enter follows the previous key within SCAN_INTERVAL_MSC, e.g.
                // digits 1, 2, 3, 4, 5 then a fast Enter look up "12345", while a slow Enter
                // discards the buffer.
                case 13:
                    DateTime now13 = System.DateTime.Now;
                    InputScaner scaner = new InputScaner();
                    scaner.barcode = sb.ToString();
                    Console.Out.WriteLine("Page_Print Scaner: [" + scaner.barcode + "]");
                    sb.Clear();
                    if (scaner.barcode.Length <= 0)
                    {
                        break;
                    }

                    // The lookup matches the exact barcode among rows whose delFlg is "0"; if
                    // several rows match, the first one returned is added.
                    if (now13.Subtract(lastDateTime).TotalMilliseconds <= Consts.SCAN_INTERVAL_MSC)
                    {
                        // The database context is opened per scan and disposed by the using block
                        // before the key handler returns.
                        using (likedbEntities db = new likedbEntities())
                        {
                            var goodsInfoTmps = db.tbl_GoodsInfo
                                .Where(c => c.goodsBarCode == scaner.barcode)
                                .Where(c => c.delFlg.Equals("0"));
                            if (goodsInfoTmps.Any())
                            {
                                var goodsInfo = goodsInfoTmps.First();
                                addOrderDetail(goodsInfo);
                            }
                        }

                    }
                    break;
            }

            // Reached by every case that breaks out of the switch, including unknown keys, so the
            // next key's interval is measured from here.
            lastDateTime = DateTime.Now;
            return retval;
        }

        #region 设置当前商品参考价显示

        /// <summary>
        /// Formats a positive reference price with the F format (two decimals by default, e.g. 3.5
        /// becomes 3.50); zero or negative prices show the no-price text.
        /// </summary>
        private string goodsReferencePriceStr(double goodsReferencePrice)
        {
            if (goodsReferencePrice > 0)
            {
                return "参考价：（" + goodsReferencePrice.ToString("F") + "）元";
            }
            else
            {
                return "参考价：（无）";
            }
        }

        #endregion


        #region 初始化

        /// <summary>
        /// Registers the key hook, restores the template path and millimetre offsets from local
        /// settings, builds the preview, runs one-time setup and reads the shop and user ids.
        /// </summary>
        private void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces whatever callback the parent window held, so while this page is loaded,
            // hooked keys are routed to KeyHookProcFunc.
            ParentWindow.keyHookProc = KeyHookProcFunc;

            String label_template_record = Utils.GetLocalVal("KEY_LABEL_TEMPLATE");
            if (!String.IsNullOrEmpty(label_template_record))
            {
                labelNm = label_template_record;
            }


            String label_v_offset_record = Utils.GetLocalVal("KEY_LABEL_V_OFFSET");
            if (!String.IsNullOrEmpty(label_v_offset_record))
            {
                // int.Parse throws on a stored value that is not an integer, which would stop the
                // rest of this handler from running.
                vOffset = int.Parse(label_v_offset_record);
            }
            else
            {
                vOffset = 0;
            }

            String label_h_offset_record = Utils.GetLocalVal("KEY_LABEL_H_OFFSET");
            if (!String.IsNullOrEmpty(label_h_offset_record))
            {
                hOffset = int.Parse(label_h_offset_record);
            }
            else
            {
                hOffset = 0;
            }

            VOffset.Text = vOffset.ToString() + "mm";
            HOffset.Text = hOffset.ToString() + "mm";

            // Passing true forces the template file to be read again; on an empty list the preview
            // is filled from a null goods item.
            ChangeLabelTemplate(curSelectedItem(), true);

            // Runs only on the first load; later Loaded events skip this block but still refresh
            // the hook, template and identity fields.
            if (!isAdd)
            {
                Utils.ShowDebug("StartWndProcHandler 1");
                StartWndProcHandler();
                Utils.ShowDebug("StartWndProcHandler 2");
                isAdd = true;
                NavigateAddGoods();
            }

            // Identity is read after the preview is built, so nothing above may depend on mShopId,
            // mUserId or mUserNm.
            mShopId = Utils.GetLocalVal("SHOP_ID");
            Utils.ShowDebug("mShopId:" + mShopId);


            mUserId = Utils.GetTmpVal("USER_ID");
            Utils.ShowDebug("mUserId:" + mUserId);

            mUserNm = Utils.GetTmpVal("USER_NM");
            Utils.ShowDebug("mUserNm:" + mUserNm);
        }

        #endregion

        /// <summary>
        /// Returns the selected goods, selecting the first row first when the list is non-empty and
        /// nothing is selected; returns null for an empty list or a row that is not a GoodsInfo.
        /// </summary>
        private GoodsInfo curSelectedItem()
        {
            if (GOODS_INFO_LIST.Count > 0)
            {
                if (orderList.SelectedIndex == -1)
                {
                    orderList.SelectedIndex = 0;
                }

                return (orderList.SelectedItem as GoodsInfo);
            }

            return null;
        }

        /// <summary>
        /// Loads or reuses mLabel, fills it with the goods' values, scales the template into
        /// label_grid while keeping its aspect ratio, and positions the barcode, name, unit and
        /// price controls, applying the millimetre offsets.
        /// </summary>
        private void ChangeLabelTemplate(GoodsInfo goodsInfo, bool isChange)
        {
            // isChange forces a reload even when a template is already loaded; with isChange false
            // an existing mLabel is reused.
            if (isChange || mLabel == null)
            {
                if (!System.IO.File.Exists(labelNm))
                {
                    // When the file is missing, nothing below runs and mLabel keeps its previous
                    // value, which may still be null.
                    ParentWindow.ShowMessage("标签模板读取失败", 2);
                    return;
                }
                mLabel = GoodsLabel.Create(labelNm);
            }
            mLabel.loadGoodsInfo(goodsInfo);


            // The caption reads name (rows x cols) width*height in mm, e.g. a template with 7 rows
            // and 2 columns shows (7x2).
            label_dis_name.Content = mLabel.name + " (" + mLabel.row + "x" + mLabel.col + ")  "
                                     + mLabel.width + "mm*" + mLabel.height + "mm";

            // The background image is replaced only when the template changes, not for every
            // selection or offset change.
            if (isChange)
            {
                BitmapImage backImg = new BitmapImage();
                backImg.BeginInit();
                backImg.UriSource = mLabel.imSrc;
                backImg.EndInit();
                label_bg.Source = backImg;
            }

            double tdif = 0;
            double ldif = 0;
            double rW = 0;
            double rH = 0;
            // Uses the template's height-to-width ratio against the grid's to fit the label; it
            // relies on ActualWidth and ActualHeight, which are only meaningful once the grid has
            // been laid out.
            if ((label_grid.ActualHeight / label_grid.ActualWidth) <
                ((double)mLabel.height / (double)mLabel.width))
            {
                // Grid relatively wider than the label: height fills and the label is centred
                // horizontally by ldif.
                tdif = 0;
                rH = label_grid.ActualHeight;
                rW = label_grid.ActualHeight * (double)mLabel.width / (double)mLabel.height;
                ldif = (label_grid.ActualWidth - rW) / 2;
            }
            else
            {
                // Grid relatively taller: width fills and the label is centred vertically; e.g. a
                // 400x200 grid and a 95x35 mm label give rW 400, rH about 147.4 and tdif about
                // 26.3.
                rH = label_grid.ActualWidth * (double)mLabel.height / (double)mLabel.width;
                ldif = 0;
                rW = label_grid.ActualWidth;
                tdif = (label_grid.ActualHeight - rH) / 2;
            }

            // Barcode pixel size scales the template's millimetre box by the preview scale; with
            // rW 400, label width 95 and barcode width 40 the width is about 168.4, truncated to
            // 168 when cast.
            double zxingWith = rW * mLabel.goodsBarcode.width / mLabel.width;
            double zxingHeight = rH * mLabel.goodsBarcode.height / mLabel.height;
            BitmapSource bs =
                BarCode.BitmapToResource(
                    BarCode.CreateBarcode(mLabel.goodsBarcode.context, (int)zxingWith, (int)zxingHeight),
                    (int)zxingWith, (int)zxingHeight);
            label_barcode.Source = bs;

            // A copy of the barcode box with left alignment and font size 12 is used to lay out
            // the readable barcode text; the size it returns is taken off the image height so bars
            // and text do not overlap.
            var labelItem = new LabelItem();
            labelItem.context = mLabel.goodsBarcode.context;
            labelItem.left = mLabel.goodsBarcode.left;
            labelItem.top = mLabel.goodsBarcode.top;
            labelItem.height = mLabel.goodsBarcode.height;
            labelItem.width = mLabel.goodsBarcode.width;
            labelItem.align = 0;
            labelItem.font_size = 12;
            var size1 = BarCode.ResetLabelUI(label_barcode_text,
                                             rW, rH,
                                             mLabel, labelItem,
                                             ldif, tdif, vOffset, hOffset);

            // The barcode control takes the bitmap's width and the box height minus the text
            // height.
            label_barcode.Width = bs.Width;
            label_barcode.Height = zxingHeight - size1.Height;
            // Offsets are scaled with the same millimetre-to-preview ratio as the box; the top is
            // the scaled bottom edge of the box minus its scaled height, which is the box top
            // shifted by vOffset.
            label_barcode.Margin = new Thickness(
                ldif + rW * (mLabel.goodsBarcode.left + hOffset) / (double)mLabel.width,
                tdif + (rH * (mLabel.goodsBarcode.top + mLabel.goodsBarcode.height + vOffset) / (double)mLabel.height) - zxingHeight,
                0, 0);
            label_barcode.Stretch = Stretch.UniformToFill;

            // The name, unit and price items are each positioned from their own template boxes,
            // using the same fit rectangle and offsets.
            BarCode.ResetLabelUI(label_name,
                                 rW, rH,
                                 mLabel, mLabel.goodsName,
                                 ldif, tdif, vOffset, hOffset);

            BarCode.ResetLabelUI(label_unit,
                                 rW, rH,
                                 mLabel, mLabel.goodsUnit,
                                 ldif, tdif, vOffset, hOffset);

            BarCode.ResetLabelUI(label_price,
                                 rW, rH,
                                 mLabel, mLabel.goodsSellPrice,
                                 ldif, tdif, vOffset, hOffset);

            // Recalculated here because a newly loaded template can hold a different number of
            // cells per page.
            updateTotal();
        }

        /// <summary>
        /// Refreshes the preview from the current list selection without rereading the template
        /// file; the argument itself is not read.
        /// </summary>
        private void SelectItem(GoodsInfo goodsInfo)
        {
            ChangeLabelTemplate(curSelectedItem(), false);
        }

        /// <summary>
        /// Must be set before the page loads, because myDg_Loaded and many handlers call through it
        /// without a null check.
        /// </summary>
        public Window_LikeMain ParentWindow
        {
            get { return _parentWin; }
            set
            {
                _parentWin = value;
            }
        }

        #region 创建新的订单

        /// <summary>
        /// Fetches the next order id for the shop and clerk, stamps the current time, shows the
        /// order and then stores it through the DAO.
        /// </summary>
        private void createNewOrderInfo(string shopId, string clerkId)
        {
            _orderInfo = new tbl_OrderInfo();
            _orderInfo.clerkId = clerkId;
            _orderInfo.shopId = shopId;
            _orderInfo.orderId = caldeLixDao.GetNextOrderId(shopId, clerkId);
            Utils.ShowDebug("_orderInfo.orderId " + _orderInfo.orderId);
            _orderInfo.orderTime = DateTime.Now;
            updateOrderInfoUI(_orderInfo);
            caldeLixDao.UpdateOrderInfo(_orderInfo);
        }

        #endregion

        #region 当前是否有订单

        /// <summary>
        /// True only when an order exists and it has at least one detail row.
        /// </summary>
        private bool hasOrderInfo()
        {
            return _orderInfo != null && (OrderDetailInfo.Count > 0);
        }

        #endregion


        #region 更新订单相关信息

        /// <summary>
        /// Writes the display name and sale amount into the current order and persists it;
        /// _orderInfo must already be set, since it is dereferenced directly.
        /// </summary>
        private void UpdateOrderInfo(String goodsName, double price)
        {
            this._orderInfo.orderPicName = goodsName;
            this._orderInfo.saleAmount = price;
            caldeLixDao.UpdateOrderInfo(this._orderInfo);
        }

        #endregion


        #region 移除快捷键 和 添加快捷键 因为在外观购物流程时候 需要使用快捷键

        private void RemoveHook()
        {
        }

        private void AddHook()
        {
        }

        #endregion


        #region 添加一行订单详细信息

        /// <summary>
        /// Looks up the goods by goodsId; a repeat scan adds one to that line's printCount, while a
        /// new goods is appended with printCount 1. In both cases the row is focused and selected,
        /// mTicketCount grows by one and the totals are refreshed.
        /// </summary>
        private void addOrderDetail(tbl_GoodsInfo goodsInfo)
        {
            var hasItem = false;
            int j = 0;
            foreach (var orderItem in GOODS_INFO_LIST)
            {
                if (orderItem.goodsId.Equals(goodsInfo.goodsId))
                {
                    // Duplicates never create a second row; scanning the same goods three times
                    // gives one line with printCount 3.
                    orderItem.printCount += 1;
                    hasItem = true;

                    orderList.Focus();
                    orderList.SelectedIndex = j;
                    mTicketCount++;
                    updateTotal();
                    break;
                }
                j++;
            }


            if (!hasItem)
            {
                GoodsInfo i = new GoodsInfo(goodsInfo);
                i.printCount = 1;
                GOODS_INFO_LIST.Add(i);

                orderList.Focus();
                orderList.SelectedIndex = GOODS_INFO_LIST.Count - 1;
                mTicketCount++;
                updateTotal();
            }

            // Scrolls the selected row into view at the first column, so the list must define at
            // least one column.
            orderList.ScrollIntoView(orderList.SelectedItem, orderList.Columns[0]);
        }

        #endregion


        private void StartWndProcHandler()
        {
        }

        private void CloseMe(object sender, RoutedEventArgs e)
        {
        }


        #region 添加商品

        private void ClickAddGoods(object sender, RoutedEventArgs e)
        {
            ShowSearchDlg();
        }

        #endregion


        #region 导航到获取订单列表

        private void Click_BtnGetList(object sender, RoutedEventArgs e)
        {
            _Click_BtnGetList();
        }

        /// <summary>
        /// 如果当前已是操作状态，则会提示。
        /// </summary>
        private void _Click_BtnGetList()
        {
            // The pick-up dialog opens only when no order is in progress; otherwise the user is
            // told to finish the current one first.
            if (_orderInfo == null)
            {
                NavigateBackOrder();
            }
            else
            {
                _parentWin.ShowMessage("请先完成当前订单，再取单。", 1);
            }
        }

        #endregion


        #region 挂单

        private void Click_BtnHangUp(object sender, System.Windows.RoutedEventArgs e)
        {
            _Click_BtnHangUp();
        }

        private void _Click_BtnHangUp()
        {
        }


        #endregion


        #region 删除订单

        private void Click_BtnDelOrder(object sender, System.Windows.RoutedEventArgs e)
        {
            _Click_BtnDelOrder();
        }

        private void _Click_BtnDelOrder()
        {
            // Acts only when an order is open; with no order the button does nothing.
            if (this._orderInfo != null)
            {
                DelOrderConfirm();
            }
        }

        /// <summary>
        /// 询问是否删除当前订单 
        /// </summary>
        public void DelOrderConfirm()
        {
        }

        #endregion


        /// <summary>
        /// 鱼生活用户结算
        /// </summary>
        public void FishCashPay()
        {
        }

        /// <summary>
        /// Shows the message box from a thread-pool task, so the caller continues at once and the
        /// box is not owned by any window.
        /// </summary>
        private void ShowUiMsg(String msg)
        {
            Task task = new Task(() => ShowUiMsgTask(msg));
            task.Start();
        }

        private void ShowUiMsgTask(String msg)
        {
            MessageBox.Show(msg);
        }

        private void UpLink()
        {
            Task task = new Task(() => UpLinkTask());
            task.Start();
        }

        /// <summary>
        /// Fills the request from the DAO's shop record first, then overwrites shopId with the
        /// page's value and adds the tablet serial from local settings before handing it to Uplink
        /// with UpLinkFunc as the callback.
        /// </summary>
        private void UpLinkTask()
        {
            UploadShopInfoReq uploadShopInfoReq = new UploadShopInfoReq();

            caldeLixDao.GetShopInfo(uploadShopInfoReq, mShopId);

            uploadShopInfoReq.shopId = mShopId;
            uploadShopInfoReq.tabletSerialnNumber = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");

            Uplink uplink = new Uplink();
            uplink.doUpLink(uploadShopInfoReq, UpLinkFunc);
        }

        public delegate void DelUpLinkFunc(String[] obj);

        public void UpLinkFunc(String[] obj)
        {
        }

        #region 退出确认窗口

        /// <summary>
        /// A confirmed dialog sets ParentWindow.DialogResult to true, a refusal calls AddHook, and
        /// closing without a result does nothing.
        /// </summary>
        private void QuitConfirm()
        {
            var morePage = true;
            var msg = "确定退出吗";
            ConfirmDialogWindow inputWin = new ConfirmDialogWindow(msg);
            var dialogResult = inputWin.ShowDialog();
            if (dialogResult == null)
            {
            }
            else if (!dialogResult.Value)
            {
                AddHook();
            }
            else if (dialogResult.Value == morePage)
            {
                ParentWindow.DialogResult = true;
            }
        }

        #endregion


        #region 导航到取单页面
        
        /// <summary>
        /// Opens the pick-up dialog owned by the parent's owner; on OK, the Select overload that
        /// runs is chosen by the declared type of the dialog's orderInfo.
        /// </summary>
        private void NavigateBackOrder()
        {
            var morePage = true;
            Windows_HangUp pageSeleOrder = new Windows_HangUp();
            pageSeleOrder.Owner = ParentWindow.Owner;
            var ret = pageSeleOrder.ShowDialog();
            if (ret == null)
            {
            }
            else if (!ret.Value)
            {
                AddHook();
            }
            else if (ret.Value == morePage)
            {
                Select(pageSeleOrder.orderInfo);
            }
        }

        #endregion


        #region 导航到添加商品

        private void NavigateAddGoods()
        {
        }

        #endregion


        private void myFrame_ContentRendered(object sender, EventArgs e)
        {
        }

        #region 支付
        
        public void Pay()
        {
        }

        #endregion

        #region 挂单回来后一 选取一条订单



        /// <summary>
        /// A picked goods record is added as a print line through the same path as a scan.
        /// </summary>
        public void Select(tbl_GoodsInfo orderInfo)
        {
            addOrderDetail(orderInfo);
        }

        /// <summary>
        /// Shows the order's id, time, clerk name and payment mode; null clears all four fields,
        /// and an order without an id shows an empty time.
        /// </summary>
        private void updateOrderInfoUI(tbl_OrderInfo orderInfo)
        {
            if (orderInfo == null)
            {
                ((SettleVM)this.DataContext).model.ORDER_ID = "";
                ((SettleVM)this.DataContext).model.ORDER_TIME = "";
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "";
                ((SettleVM)this.DataContext).model.CLERK_ID = "";
                return;
            }

            ((SettleVM)this.DataContext).model.ORDER_ID = orderInfo.orderId;
            if (string.IsNullOrEmpty(orderInfo.orderId))
            {
                ((SettleVM)this.DataContext).model.ORDER_TIME = "";
            }
            else
            {
                ((SettleVM)this.DataContext).model.ORDER_TIME = orderInfo.orderTime.ToString("yyyy年MM月dd HH:mm");
            }
            ((SettleVM)this.DataContext).model.CLERK_ID = mUserNm;
            // Payment codes 01, 02 and 03 map to fixed display labels; any other code, including
            // null, shows an empty mode.
            if (orderInfo.paymentMode == "01")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "现金";
            }
            else if (orderInfo.paymentMode == "02")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "支付宝";
            }
            else if (orderInfo.paymentMode == "03")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "微信";
            }
            else
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "";
            }
        }


        /// <summary>
        /// Same display rules as the tbl_OrderInfo overload, but the time comes from orderDateTime.
        /// </summary>
        private void updateOrderInfoUI(OrderInfo orderInfo)
        {
            if (orderInfo == null)
            {
                ((SettleVM)this.DataContext).model.ORDER_ID = "";
                ((SettleVM)this.DataContext).model.ORDER_TIME = "";
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "";
                ((SettleVM)this.DataContext).model.CLERK_ID = "";
                return;
            }

            ((SettleVM)this.DataContext).model.ORDER_ID = orderInfo.orderId;
            if (string.IsNullOrEmpty(orderInfo.orderId))
            {
                ((SettleVM)this.DataContext).model.ORDER_TIME = "";
            }
            else
            {
                ((SettleVM)this.DataContext).model.ORDER_TIME = orderInfo.orderDateTime.ToString("yyyy年MM月dd HH:mm");
            }
            ((SettleVM)this.DataContext).model.CLERK_ID = mUserNm;
            if (orderInfo.paymentMode == "01")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "现金";
            }
            else if (orderInfo.paymentMode == "02")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "支付宝";
            }
            else if (orderInfo.paymentMode == "03")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "微信";
            }
            else
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "";
            }
        }

        /// <summary>
        /// Shows the order header, starts a background fetch of its detail rows and replaces
        /// _orderInfo with a field-by-field copy stamped with the current fetch time.
        /// </summary>
        public void Select(tbl_OrderInfo orderInfo)
        {
            // 第一步 根据取得的条目查询相应的订单详细记录
            // 第二步 更新订单其他信息到页面上   
            updateOrderInfoUI(orderInfo);

            // Begin reaches InitFunc through Dispatcher.Invoke; when this method runs on the UI
            // thread, that call waits until this method returns, so the copy below is in place
            // before InitFunc's updateSummy writes to _orderInfo.
            Task task = new Task(() => Begin(orderInfo.orderId));
            task.Start();


            _orderInfo = new tbl_OrderInfo();
            _orderInfo.orderId = orderInfo.orderId;
            _orderInfo.shopId = orderInfo.shopId;
            _orderInfo.saleAmount = orderInfo.saleAmount;
            _orderInfo.orderStatus = orderInfo.orderStatus;
            _orderInfo.clerkId = orderInfo.clerkId;
            _orderInfo.orderPicName = orderInfo.orderPicName;
            _orderInfo.orderTime = orderInfo.orderTime;
            _orderInfo.insertDatetime = orderInfo.insertDatetime;
            _orderInfo.updateDatetime = orderInfo.updateDatetime;
            _orderInfo.delFlg = orderInfo.delFlg;
            _orderInfo.fetchTime = DateTime.Now;
        }

        /// <summary>
        /// Builds the copy from page state: shop and clerk come from the page, insert, update and
        /// fetch times are now, and delFlg is "0".
        /// </summary>
        public void Select(OrderInfo orderInfo)
        {
            // 第一步 根据取得的条目查询相应的订单详细记录
            // 第二步 更新订单其他信息到页面上   
            updateOrderInfoUI(orderInfo);

            Task task = new Task(() => Begin(orderInfo.orderId));
            task.Start();


            _orderInfo = new tbl_OrderInfo();
            _orderInfo.orderId = orderInfo.orderId;
            _orderInfo.shopId = mShopId;
            _orderInfo.saleAmount = orderInfo.saleAmount;
            _orderInfo.orderStatus = orderInfo.orderStatus;
            _orderInfo.clerkId = mUserId;
            _orderInfo.orderPicName = orderInfo.orderPicName;
            _orderInfo.orderTime = orderInfo.orderDateTime;
            _orderInfo.insertDatetime = DateTime.Now;
            _orderInfo.updateDatetime = _orderInfo.insertDatetime;
            _orderInfo.delFlg = "0";
            _orderInfo.fetchTime = _orderInfo.insertDatetime;
        }

        /// <summary>
        /// Runs on a background thread; a null result from the DAO leaves the page unchanged,
        /// otherwise the rows are passed to InitFunc on the UI thread and this thread waits for it.
        /// </summary>
        private void Begin(String orderId)
        {
            var orderDetailInfoList = caldeLixDao.GetOrderDetailInfoList(orderId);
            if (orderDetailInfoList != null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                                      new DelInitFunc(InitFunc),
                                                                      orderDetailInfoList);
            }
        }

        public delegate void DelInitFunc(List<tbl_OrderDetailInfo> list);

        /// <summary>
        /// Rebuilds the detail list from database rows and recomputes the totals from zero, so
        /// repeated fetches do not double-count.
        /// </summary>
        public void InitFunc(List<tbl_OrderDetailInfo> list)
        {
            // 清空之前的list 再添加新列表上去
            OrderDetailInfo.Clear();
            clearSummy();
            foreach (var orderDetailInfo in list)
            {
                var orderDetail = new OrderDetailInfo();
                orderDetail.goodsSellPrice = orderDetailInfo.goodsSellPrice;
                orderDetail.goodsQuantity = orderDetailInfo.goodsQuantity;
                orderDetail.orderDetailId = orderDetailInfo.orderDetailId;
                orderDetail.orderId = orderDetailInfo.orderId;
                orderDetail.goodsId = orderDetailInfo.goodsId;
                orderDetail.goodsBarCode = orderDetailInfo.goodsBarCode;
                orderDetail.goodsName = orderDetailInfo.goodsName;
                orderDetail.goodsUnit = orderDetailInfo.goodsUnit;
                orderDetail.goodsBid = orderDetailInfo.goodsBid;
                // Requires backQuantity to hold a value; reading Value on an empty nullable throws
                // InvalidOperationException and stops the rebuild midway.
                orderDetail.backQuantity = orderDetailInfo.backQuantity.Value;
                orderDetail.returnRefundFlg = orderDetailInfo.returnRefundFlg;
                orderDetail.delFlg = orderDetailInfo.delFlg;
                OrderDetailInfo.Add(orderDetail);

                // Totals grow row by row; price 2.5 and quantity 4 add 4 to COUNT and 10.0 to
                // COUNT_PRICE, and the order is persisted after each row.
                updateSummy(orderDetail.goodsSellPrice, orderDetail.goodsQuantity);
            }


            // 导航到添加商品页面
            NavigateAddGoods();
        }

        #endregion

        private void btnRefund_Click(object sender, RoutedEventArgs e)
        {
            OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;
        }

        /// <summary>
        /// flag is a signed quantity: positive adds, negative takes off (StepConfirm passes minus
        /// the quantity). The first remaining row's name and the new total are then saved to the
        /// current order.
        /// </summary>
        private void updateSummy(double price, double flag)
        {
            ((SettleVM)this.DataContext).model.COUNT += flag;
            ((SettleVM)this.DataContext).model.COUNT_PRICE += price * flag;
            string goodsName = "";
            foreach (var orderDetail in OrderDetailInfo)
            {
                goodsName = orderDetail.goodsName;
                break;
            }
            UpdateOrderInfo(goodsName, ((SettleVM)this.DataContext).model.COUNT_PRICE);
        }

        /// <summary>
        /// Only the view model totals are zeroed; the stored order is not updated here.
        /// </summary>
        private void clearSummy()
        {
            ((SettleVM)this.DataContext).model.COUNT = 0;
            ((SettleVM)this.DataContext).model.COUNT_PRICE = 0;
        }

        #region 点击+号

        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            plus();
        }

        /// <summary>
        /// Adds one label to the selected line and keeps mTicketCount in step; nothing happens
        /// without a selection.
        /// </summary>
        private void plus()
        {
            GoodsInfo orderDetailInfo = orderList.SelectedItem as GoodsInfo;
            if (orderDetailInfo != null)
            {
                orderDetailInfo.printCount += 1;
                mTicketCount++;
                updateTotal();
            }
        }

        #endregion

        #region 点击-号


        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            minus();
        }

        /// <summary>
        /// When a line would drop to zero it is removed instead; DoDelLineOpt then subtracts its
        /// remaining count, e.g. printCount 1 takes mTicketCount down by 1.
        /// </summary>
        private void minus()
        {
            GoodsInfo orderDetailInfo = orderList.SelectedItem as GoodsInfo;
            if (orderDetailInfo != null)
            {
                if (orderDetailInfo.printCount - 1 <= 0)
                {
                    DoDelLineOpt();
                    return;
                }
                orderDetailInfo.printCount -= 1;
                mTicketCount--;
                updateTotal();
            }
        }

        #endregion


        #region 3 自动到0 弹出提示框用来删除商品


        /// <summary>
        /// 自动到0的时候提醒要删除商品
        /// </summary>
        public void StepConfirm(OrderDetailInfo orderDetailInfo)
        {
            // On confirmation it queues the database change, removes the row and reverses its
            // totals by passing minus the quantity to updateSummy; refusing or closing the dialog
            // changes nothing.
            var morePage = true;
            string msg = "商品数量将减为0,\n确定删除吗？";
            ConfirmDialogWindow inputWin = new ConfirmDialogWindow(msg);
            var dialogResult = inputWin.ShowDialog();
            if (dialogResult == null || !dialogResult.Value)
            {
            }
            else if (dialogResult.Value == morePage)
            {
                // 执行步进器的删除商品操作
                UpdateOrderList_DetailInfo(orderDetailInfo.orderDetailId, orderDetailInfo.goodsQuantity, true);
                OrderDetailInfo.Remove(orderDetailInfo);
                updateSummy(orderDetailInfo.goodsSellPrice, -1 * orderDetailInfo.goodsQuantity);
            }
            else
            {
            }
        }

        #endregion


        #region 点击删除按钮弹出窗口提示 确认删除商品

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            GoodsInfo orderDetailInfo = orderList.SelectedItem as GoodsInfo;
        }

        #endregion


        #region 更新数据库中列表的先关信息
        /// <summary>
        /// 如果删除商品则 调用商品接口删除缘由商品 ，添加商品则 添加此商品
        /// </summary>
        /// <param name="orderDetailId"></param>
        private void UpdateOrderList_DetailInfo(string orderDetailId, double goodsQuantity, bool del)
        {
            // 异步任务
            Task task = new Task(() => Begin(orderDetailId, goodsQuantity, del));
            task.Start();
        }

        /// <summary>
        /// Background half of UpdateOrderList_DetailInfo; del chooses between deleting the row and
        /// changing its quantity in the DAO call.
        /// </summary>
        private void Begin(string orderDetailId, double goodsQuantity, bool del)
        {
            caldeLixDao.UpdateOrderDetailInfo(orderDetailId, goodsQuantity, del);
        }
        #endregion

        /// <summary>
        /// Drops the current order and blanks its display; because _orderInfo is typed
        /// tbl_OrderInfo, the tbl_OrderInfo overload of updateOrderInfoUI runs.
        /// </summary>
        private void ResetCurrentOrderInfo()
        {
            _orderInfo = null;
            OrderDetailInfo.Clear();
            clearSummy();
            updateOrderInfoUI(_orderInfo);
        }


        #region 搜索快捷键回调

        /// <summary>
        /// 快捷键功能处理
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">System.Windows.Forms.KeyEventArgs</param>
        void kh_OnKeyDownEvent(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            // The first test looks only at KeyCode, so A with any modifiers triggers it;
            // Ctrl+Alt+A therefore matches both the first and the last test.
            if (e.KeyCode == System.Windows.Forms.Keys.A)
            {
                
                this.ShowUIConfirm();
                Console.Out.WriteLine("1111111111111111111111111");
            }

            // KeyData tests need the exact key and modifier combination; Ctrl+Shift+H does not
            // match Ctrl+H.
            if (e.KeyData == (System.Windows.Forms.Keys.H | System.Windows.Forms.Keys.Control))
            {
                Console.Out.WriteLine("2");
            }

            if (e.KeyData == (System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control))
            {
                Console.Out.WriteLine("3");
            }

            if (e.KeyData == (System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt))
            {
                Console.Out.WriteLine("4");
            }
        }

        #endregion


        #region 点击左边空白连续发起的复制 剪切 查询指令

        /// <summary>
        /// Dispatcher.Invoke runs ShowUIConfirmFunc on the UI thread and blocks the calling thread
        /// until it finishes.
        /// </summary>
        private void ShowUIConfirm()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                                  new DelShowUIConfirm(ShowUIConfirmFunc));
        }

        public delegate void DelShowUIConfirm();

        public void ShowUIConfirmFunc()
        {
        }

        #endregion


        /// <summary>
        /// 打开条码搜索首页框
        /// </summary>
        public void ShowSearchDlg()
        {
            // Opens the goods search window owned by this page's window; on OK the chosen goods
            // goes through addOrderDetail, so a goods already listed gets one more label.
            var morePage = true;
            RemoveHook();
            SearchGoodsWindow pageSeleOrder = new SearchGoodsWindow();
            pageSeleOrder.Owner = Window.GetWindow(this);
            var ret = pageSeleOrder.ShowDialog();
            if (ret == null || !ret.Value)
            {
            }
            else if (ret.Value == morePage)
            {
                addOrderDetail(pageSeleOrder.goodsInfo);
            }
            else
            {
            }
        }

        private void ClickPrint(object sender, RoutedEventArgs e)
        {
            DoPrint();
        }

        /// <summary>
        /// Checks there is something to print and a template, expands the list into one entry per
        /// label, asks for a printer, builds one FixedPage per sheet with labels placed row by row,
        /// then writes the document asynchronously while a status dialog is shown.
        /// </summary>
        private void DoPrint()
        {
            if (GOODS_INFO_LIST.Count <= 0)
            {
                ParentWindow.ShowMessage("请先添加需要打印的商品。", 1);
                return;
            }
            if (mLabel == null)
            {
                ParentWindow.ShowMessage("请选择打印模板。", 1);
                return;
            }

            // The same template background is used for every label on every page.
            BitmapImage backImg = new BitmapImage();
            backImg.BeginInit();
            backImg.UriSource = mLabel.imSrc;
            backImg.EndInit();

            // Counts labels from printCount rather than mTicketCount; lines A with 2 and B with 1
            // give goodslist [A, A, B] and 3 labels.
            int currentTickers = 0;
            List<GoodsInfo> goodslist = new List<GoodsInfo>();
            foreach (var goodsInfo in GOODS_INFO_LIST)
            {
                currentTickers += goodsInfo.printCount;

                for (int i = 0; i < goodsInfo.printCount; i++)
                {
                    goodslist.Add(goodsInfo);
                }
            }
            // Ceiling division over cells per page; 15 labels on a 7x2 template give 1 full page
            // plus 1 partial, so 2 pages.
            int pageCount = currentTickers / (mLabel.row * mLabel.col);
            if (currentTickers % (mLabel.row * mLabel.col) > 0) pageCount++;

            PrintDialog pDialog1 = new PrintDialog();
            // Cancelling or closing the print dialog returns without printing anything.
            if (true == pDialog1.ShowDialog())
            {}
            else
            {
                return;
            }
            PrintQueue _printQueue = pDialog1.PrintQueue;
            // The writer and ticket both come from the chosen queue; the ticket starts from the
            // queue default and is then forced to portrait.
            XpsDocumentWriter _xpsWriter = PrintQueue.CreateXpsDocumentWriter(_printQueue);
            PrintTicket _printTicket = _printQueue.DefaultPrintTicket;

            //计算打印一个标签的物理尺寸，使用逻辑像素
            double labelWidth = mLabel.width / 25.4 * 96;
            double labelHeight = mLabel.height / 25.4 * 96;
            double labelLeftOffset = mLabel.margin.left / 25.4 * 96;
            double labelTopOffset = mLabel.margin.top / 25.4 * 96;
            int Horizonal = mLabel.col;
            int Vertical = mLabel.row;

            //设置打印页面的对纸方向
            _printTicket.PageOrientation = PageOrientation.Portrait;

            try
            {
                // Querying the capabilities acts as a probe; the media sizes are only written to
                // the console, and a failure is reported as missing print components.
                PrintCapabilities capabilities = _printQueue.GetPrintCapabilities();
                ReadOnlyCollection<PageMediaSize> mediaSizes = capabilities.PageMediaSizeCapability;
                foreach (var mediaSize in mediaSizes)
                {
                    Console.WriteLine(mediaSize.ToString());
                }
            }
            catch (Exception printEx)
            {
                ParentWindow.ShowMessage("打印失败,缺少打印组件。", 2);
                // The installer name is relative, so it is looked for in the working directory; a
                // failed launch is ignored and printing stops either way.
                String filepath = "XPSEP XP and Server 2003 32 bit.msi";
                if (System.IO.File.Exists(filepath))
                {
                    try
                    {
                        System.Diagnostics.Process.Start(filepath);
                    }
                    catch (Exception e)
                    {

                    }
                }
                return;
            }

            //申明打印文档
            FixedDocument _fixedDoc = new FixedDocument();
            bool mIsStop = false;
            // mIsStop is set when the label index passes the last label, ending the cell loops and
            // then the page loop.
            for (int pCount = 0; pCount < pageCount; pCount++)
            {
                if (mIsStop) break;
                // 第1页的矩阵对象
                FixedPage _fixedPage = new FixedPage();

                //创建一个全部绘制所需要的画布，画布的尺寸应该与真实的纸张大小匹配
                Canvas cn = new Canvas();
                //打印条码
                BarcodeWriter bw = new BarcodeWriter();
                var imgSource = new BitmapImage(new Uri(@"pack://application:,,,/images/print/label_no1_7x2_95mmx35mm.png"));

                for (int i = 0; i < Vertical; i++)
                {
                    if (mIsStop) break;
                    for (int j = 0; j < Horizonal; j++)
                    {
                        // Labels fill each page row by row; with 2 columns and 7 rows, page 1, row
                        // 0, column 1 is index 14 + 0 + 1 = 15.
                        var newIndex = (pCount * (mLabel.col * mLabel.row)) + (i * mLabel.col) + j;
                        if (newIndex >= currentTickers)
                        {
                            mIsStop = true;
                            break;
                        }
                        var goodsInfo = goodslist[newIndex];
                        Image img = new Image();
                        img.Source = backImg;
                        img.Width = labelWidth;
                        img.Height = labelHeight;
                        img.Stretch = Stretch.Fill;
                        Canvas.SetLeft(img, labelLeftOffset + j * (labelWidth));
                        Canvas.SetTop(img, labelTopOffset + i * (labelHeight));
                       img.Stretch = Stretch.Uniform;

                        // mLabel is shared with the preview and is loaded with each label's goods
                        // before its items are drawn, so after printing it holds the last printed
                        // goods until the preview reloads.
                        mLabel.loadGoodsInfo(goodsInfo);
                        // Each text item is handed to BarCode with the page canvas, the label cell
                        // size, the cell position (i, j) and the millimetre offsets.
                        BarCode.MeasureString(cn,
                                     labelWidth, labelHeight,
                                    mLabel, mLabel.goodsName,
                                    i, j,
                                    vOffset, hOffset);
                        // 标签价格
                        BarCode.MeasureString(cn,
                                     labelWidth, labelHeight,
                                      mLabel, mLabel.goodsSellPrice,
                                      i, j,
                                      vOffset, hOffset);

                        // 商品单位
                        BarCode.MeasureString(cn,
                                     labelWidth, labelHeight,
                                     mLabel, mLabel.goodsUnit,
                                     i, j,
                                     vOffset, hOffset);

                        // The barcode is drawn only when the goods supplies barcode content; an
                        // empty or null value leaves that cell without bars.
                        if (mLabel.goodsBarcode.context != ""
                            && mLabel.goodsBarcode.context != null
                            && mLabel.goodsBarcode.context.Length > 0)
                        {
                            BarCode.LoadBarcode(cn, labelWidth, labelHeight,
                                                mLabel, mLabel.goodsBarcode,
                                                i, j,
                                                vOffset, hOffset);
                        }
                    }
                }

                // One canvas per sheet is wrapped in a FixedPage, then a PageContent, and added to
                // the document in page order.
                _fixedPage.Children.Add(cn);
                    //添加第1个FixedPage对象（第1页矩阵）到PageContent对象中
                PageContent _pageContent = new PageContent();
                _pageContent.Child = _fixedPage;
                //将形成的PageContent作为整体打印的小纸张添加到要打印的文档中

                _fixedDoc.Pages.Add(_pageContent);
            }

            //打印完成的事情处理
            Dlg_Shelf_Label_Printing_Status ui = new Dlg_Shelf_Label_Printing_Status(_xpsWriter, pageCount);
            _xpsWriter.WritingProgressChanged += new WritingProgressChangedEventHandler(ui.OnWritingProgressChanged);
            _xpsWriter.WritingCompleted += new WritingCompletedEventHandler(ui.onWritingCompleted);
           

            //启动异步打印过程
            _xpsWriter.WriteAsync(_fixedDoc, _printTicket);
            ui.Owner = Window.GetWindow(this);
            ui.ShowDialog();
        }

        /// <summary>
        /// Shows the writer's progress number and percentage in a message box.
        /// </summary>
        public void OnWritingProgressChanged(object sender, WritingProgressChangedEventArgs e)
        {
            var ret = e.Number;
            MessageBox.Show(ret.ToString() + "-" + e.ProgressPercentage.ToString());
        }
        public void onWritingCompleted(object sender, WritingCompletedEventArgs e)
        {
            MessageBox.Show("打印完成");
        }
      

        /// <summary>
        /// 检测是否可以保存或添加商品
        /// </summary>
        /// <returns>是否可以保存或添加</returns>
        private bool CanSaveOrAdd()
        {
            return true;
        }


        #region 修改或者添加商品，弹出提醒窗口

        /// <summary>
        /// 修改或者添加商品
        /// </summary>
        /// <param name="isAddGoods">True:添加 False:修改</param>
        public void ChangeGoodsConfirm(bool isAddGoods)
        {
            // Chooses the prompt by mode; on confirmation it clears the F1 flag and calls
            // DoChangeOrAdd, and the server callbacks InsertFunc and RemoveGoodsFunc set F1 back
            // to true.
            var morePage = true;
            string msg;
            if (isAddGoods)
            {
                msg = "确定添加商品吗？\n" +
                      "可以随时修改或删除商品。";
            }
            else
            {
                msg = "确定修改商品吗？\n" +
                      "可以随时修改或删除商品。";
            }
            ConfirmDialogWindow inputWin = new ConfirmDialogWindow(msg);
            var dialogResult = inputWin.ShowDialog();
            if (dialogResult == null || !dialogResult.Value)
            {
            }
            else if (dialogResult.Value == morePage)
            {
                ((SettleVM)this.DataContext).model.F1 = false;
                DoChangeOrAdd();
            }
            else
            {
            }
        }

        private void DoChangeOrAdd()
        {
        }

        /// <summary>
        /// 修改商品
        /// </summary>
        /// <param name="goodsName">商品名称</param>
        /// <param name="price">商品价格</param>
        /// <param name="barcode">商品条码</param>
        /// <param name="bid">进价</param>
        internal static void UpdateGoods(GoodsInfo mCurGoodsInfo, string mShopId, string mUserId, string goodsName, string price, string barcode, string bid, InsertGoodsFunc insertFunc)
        {
            // Keeps the goods id, unit, class, division, bid date and PLU code from mCurGoodsInfo
            // and replaces name, barcode, sell price and bid; Double.Parse throws FormatException
            // on price or bid text that is not a number.
            var uploadGoodsInfoReq = new UploadGoodsInfoReq();

            GoodsInfo goodsInfo = new GoodsInfo();
            // oldGoodsBarCode is set to the barcode exactly as passed in, so both barcode fields
            // carry the same value.
            var oldBarcode = barcode;
            barcode = oldBarcode;
            var goodsId = mCurGoodsInfo.goodsId;
            var goodsSellPrice = Double.Parse(price);

            var goodsUnit = mCurGoodsInfo.goodsUnit;
            var goodsClass = mCurGoodsInfo.goodsClass;
            var goodsDivision = mCurGoodsInfo.goodsDivision;
            var goodsBid = Double.Parse(bid);
            var bidDate = mCurGoodsInfo.bidDate;
            var pluCode = mCurGoodsInfo.pluCode;

            goodsInfo.shopId = mShopId;
            goodsInfo.goodsId = goodsId;
            goodsInfo.goodsName = goodsName;
            goodsInfo.goodsBarCode = barcode;
            goodsInfo.oldGoodsBarCode = oldBarcode;
            goodsInfo.goodsSellPrice = goodsSellPrice;
            goodsInfo.goodsUnit = goodsUnit;
            goodsInfo.goodsClass = goodsClass;
            goodsInfo.goodsDivision = goodsDivision;
            goodsInfo.goodsBid = goodsBid;
            goodsInfo.bidDate = bidDate;
            goodsInfo.pluCode = pluCode;

            uploadGoodsInfoReq.goodsInfo = goodsInfo;
            uploadGoodsInfoReq.operatorId = mUserId;
            uploadGoodsInfoReq.hardWareNumber = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");
            uploadGoodsInfoReq.operationForm = "收银端WIN";

            // The caller's callback is passed straight through, so it runs on the UI thread with
            // the same result array as InsertFunc.
            insertGoodsService(uploadGoodsInfoReq, insertFunc);
        }

        /// <summary>
        /// 添加商品
        /// </summary>
        /// <param name="goodsName">商品名称</param>
        /// <param name="price">商品价格</param>
        /// <param name="barcode">商品条码</param>
        /// <param name="bid">进价</param>
        private void InsertGoods(string goodsName, string price, string barcode, string bid)
        {
            // New goods get unit 0, fixed class and division codes and today's date in yyyy-MM-dd
            // as bid date; the result comes back to InsertFunc.
            var uploadGoodsInfoReq = new UploadGoodsInfoReq();

            GoodsInfo goodsInfo = new GoodsInfo();
            var goodsSellPrice = Double.Parse(price);
            var goodsUnit = 0;
            var goodsClass = "000001";
            var goodsDivision = "000002";
            var goodsBid = Double.Parse(bid);
            var bidDate = DateTime.Now.ToString("yyyy-MM-dd");

            goodsInfo.shopId = mShopId;
            goodsInfo.goodsName = goodsName;
            goodsInfo.goodsBarCode = barcode;
            goodsInfo.goodsSellPrice = goodsSellPrice;
            goodsInfo.goodsUnit = goodsUnit;
            goodsInfo.goodsClass = goodsClass;
            goodsInfo.goodsDivision = goodsDivision;
            goodsInfo.goodsBid = goodsBid;
            goodsInfo.bidDate = bidDate;

            uploadGoodsInfoReq.goodsInfo = goodsInfo;
            uploadGoodsInfoReq.operatorId = mUserId;
            uploadGoodsInfoReq.hardWareNumber = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");
            uploadGoodsInfoReq.operationForm = "收银端WIN";

            insertGoodsService(uploadGoodsInfoReq, InsertFunc);
        }

        /// <summary>
        /// POSTs the request as JSON to the uploadGoodsInfo endpoint for the goods' shop; RestSharp
        /// runs the call asynchronously and the response lambda runs off the UI thread.
        /// </summary>
        internal static void insertGoodsService(UploadGoodsInfoReq uploadGoodsInfoReq, InsertGoodsFunc insertFunc)
        {
            GoodsInfo goodsInfo = uploadGoodsInfoReq.goodsInfo;

            var client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/uploadGoodsInfo/{shopId}", RestSharp.Method.POST);
            request.AddUrlSegment("shopId", goodsInfo.shopId);
            request.AddJsonBody(uploadGoodsInfoReq);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync<UploadGoodsInfoRes>(request,
                                                    response =>
                                                        {
                                                            var returnCode = -1;
                                                            var existCode = 0;
                                                            GoodsInfo goods = null;
                                                            var goodsInfoRes = response.Data;
                                                            // A non-200 status or a body that did not
                                                            // deserialise is reported as returnCode -1 and
                                                            // existCode 0, with no goods.
                                                            if (response.StatusCode != HttpStatusCode.OK
                                                                || goodsInfoRes == null)
                                                            {
                                                                returnCode = -1;
                                                                existCode = 0;
                                                            }
                                                            else
                                                            {
                                                                returnCode = goodsInfoRes.returnCode;
                                                                existCode = goodsInfoRes.existCode;
                                                                goods = goodsInfoRes.goodsInfo;
                                                            }

                                                            // Callbacks read this array by position: [0] return
                                                            // code, [1] exist code, [2] goods or null.
                                                            object[] obj = {returnCode, existCode, goods};
                                                            System.Windows.Application.Current.Dispatcher.Invoke(
                                                                DispatcherPriority.Normal,
                                                                insertFunc,
                                                                obj);
                                                        });
        }

        public delegate void InsertGoodsFunc(object[] obj);

        /// <summary>
        /// A network failure is checked before existCode, so a failed call reports a network error
        /// rather than "already exists" even though both carry existCode 0.
        /// </summary>
        public void InsertFunc(object[] obj)
        {
            var returnCode = obj[0].ToString();
            // Unboxing with (int) works because insertGoodsService always stores an int in this
            // slot; any other boxed type would throw.
            var existCode = (int) obj[1];
            if ("-1".Equals(returnCode))
            {
                ParentWindow.ShowMessage("网络异常，添加商品失败。", 2);
            }
            else
            {
                // existCode 0 returns early after re-enabling F1, so ClearInput does not run and
                // the current goods and mode stay as they were.
                if (existCode == 0)
                {
                    ParentWindow.ShowMessage("此条码商品已经存在。", 2);
                    ((SettleVM)this.DataContext).model.F1 = true;
                    return;
                }

                GoodsInfo goodsInfo = obj[2] as GoodsInfo;
                if (goodsInfo != null)
                {
                    // isAddGoods picks a local insert or a local update; a positive row count
                    // counts as success and triggers a background reload of the recent goods.
                    if (isAddGoods)
                    {
                        if (caldeLixDao.InsertGoodsInfo(goodsInfo) > 0)
                        {
                            ParentWindow.ShowMessage("添加商品成功", 0);
                            LoadRecentGoods();
                        }
                        else
                        {
                            ParentWindow.ShowMessage("网络异常，添加商品失败。", 2);
                        }
                    }
                    else // 修改商品
                    {
                        if (caldeLixDao.UpdateGoodsInfo(goodsInfo) > 0)
                        {
                            ParentWindow.ShowMessage("修改商品成功", 0);
                            LoadRecentGoods();
                        }
                        else
                        {
                            ParentWindow.ShowMessage("网络异常，修改商品失败。", 2);
                        }
                    }
                }
                else
                {
                    ParentWindow.ShowMessage("网络异常，添加商品失败。", 2);
                }
            }
            ((SettleVM)this.DataContext).model.F1 = true;

            ClearInput();
        }

        /// <summary>
        /// Sends a DELETE for the shop and goods id with operator and device details as parameters;
        /// success means status 200 with a body that deserialised, reported as [0, 1], otherwise
        /// [-1, 0].
        /// </summary>
        internal static void removeGoodsService(GoodsInfo goodsInfo, string userId, DelRemoveGoodsFunc removeFunc)
        {
            var client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/delGoodsInfo/{shopId}/{goodsId}", RestSharp.Method.DELETE);
            request.AddParameter("operationForm", "Windows");
            request.AddParameter("hardWareNumber", Utils.GetLocalVal("TABLET_SERIALN_NUMBER"));
            request.AddParameter("operator", userId);
            request.AddUrlSegment("shopId", goodsInfo.shopId);
            request.AddUrlSegment("goodsId", goodsInfo.goodsId);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync<UploadGoodsInfoRes>(request,
                                                    response =>
                                                        {
                                                            var returnCode = -1;
                                                            var existCode = 0;
                                                            if (response.StatusCode != HttpStatusCode.OK
                                                                || response.Data == null)
                                                            {
                                                                returnCode = -1;
                                                                existCode = 0;
                                                            }
                                                            else
                                                            {
                                                                returnCode = 0;
                                                                existCode = 1;
                                                            }

                                                            object[] obj = {returnCode, existCode};
                                                            System.Windows.Application.Current.Dispatcher.Invoke(
                                                                DispatcherPriority.Normal,
                                                                removeFunc,
                                                                obj);
                                                        });
        }

        public delegate void DelRemoveGoodsFunc(object[] obj);

        /// <summary>
        /// On success it deletes mCurGoodsInfo locally and clears it; in either case F1 is
        /// re-enabled, the inputs reset and the recent goods reloaded.
        /// </summary>
        public void RemoveGoodsFunc(object[] obj)
        {
            var returnCode = obj[0].ToString();
            var existCode = (int) obj[1];
            if ("-1".Equals(returnCode))
            {
                ParentWindow.ShowMessage("网络异常，删除商品失败。", 2);
            }
            else
            {
                ParentWindow.ShowMessage("删除商品成功。", 0);
                caldeLixDao.DelGoodsInfo(mCurGoodsInfo);
                mCurGoodsInfo = null;
            }
            ((SettleVM)this.DataContext).model.F1 = true;
            ClearInput();
            LoadRecentGoods();
        }

        #endregion


        private void ClickShelfLabel(object sender, RoutedEventArgs e)
        {
            DoShelfLabelSetting();
        }

        /// <summary>
        /// 打开货架标签设置
        /// </summary>
        private void DoShelfLabelSetting()
        {
            // On OK it stores the chosen template path in local settings, so the next load
            // restores it, then reloads the template with isChange true.
            var morePage = true;
            Dlg_Shelf_Label_Setting pageSeleOrder = new Dlg_Shelf_Label_Setting();
            pageSeleOrder.Owner = Window.GetWindow(this);
            var ret = pageSeleOrder.ShowDialog();
            if (ret == null || !ret.Value)
            {
            }
            else if (ret.Value == morePage)
            {
                labelNm = pageSeleOrder.labelNm;

                Utils.SetLocalVal("KEY_LABEL_TEMPLATE", labelNm);
                ChangeLabelTemplate(curSelectedItem(), true);
            }
            else
            {
            }
        }

        private void ClickSearch(object sender, RoutedEventArgs e)
        {
            DoSearch();
        }

        private void DoSearch()
        {
            ShowSearchDlg();
        }

        /// <summary>
        /// Returns the page to add mode with no current goods.
        /// </summary>
        private void ClearInput()
        {
            mCurGoodsInfo = null;
            isAddGoods = true;
        }

        private void ClickUp(object sender, RoutedEventArgs e)
        {
            DoUp();
        }

        /// <summary>
        /// With no selection the first row is selected; otherwise it moves up one row and stays put
        /// at row 0.
        /// </summary>
        private void DoUp()
        {
            if (GOODS_INFO_LIST.Count > 0)
            {
                if (orderList.SelectedIndex == -1)
                {
                    orderList.SelectedIndex = 0;
                    orderList.ScrollIntoView(orderList.SelectedItem);
                    return;
                }
                if (orderList.SelectedIndex - 1 > -1)
                {
                    orderList.SelectedIndex = orderList.SelectedIndex - 1;
                    orderList.ScrollIntoView(orderList.SelectedItem);
                }
            }
        }

        private void ClickDown(object sender, RoutedEventArgs e)
        {
            DoDown();
        }

        /// <summary>
        /// Mirrors DoUp, stopping at the last row: with 3 rows, index 2 stays at 2.
        /// </summary>
        private void DoDown()
        {
            if (GOODS_INFO_LIST.Count > 0)
            {
                if (orderList.SelectedIndex == -1)
                {
                    orderList.SelectedIndex = 0;
                    orderList.ScrollIntoView(orderList.SelectedItem);
                    return;
                }

                if (orderList.SelectedIndex + 1 < GOODS_INFO_LIST.Count)
                {
                    orderList.SelectedIndex = orderList.SelectedIndex + 1;
                    orderList.ScrollIntoView(orderList.SelectedItem);
                }
            }
        }

        private void ClickDelLine(object sender, RoutedEventArgs e)
        {
            DoDelLineOpt();
        }

        private void DoDelLine()
        {
            DoDelLineOpt();
        }

        /// <summary>
        /// Subtracts the line's labels before removing it, then keeps the selection near the
        /// removed row: with 3 rows, removing index 2 selects index 1, and removing the only row
        /// leaves nothing selected.
        /// </summary>
        private void DoDelLineOpt()
        {
            if (GOODS_INFO_LIST.Count > 0 && orderList.SelectedIndex != -1)
            {
                int selIndex = orderList.SelectedIndex;
                GoodsInfo p = orderList.SelectedItem as GoodsInfo;

                mTicketCount -= p.printCount;
                updateTotal();

                GOODS_INFO_LIST.Remove(p);
                // When rows remain after the removed index, the same index now points at the row
                // that moved up into its place.
                if (GOODS_INFO_LIST.Count > selIndex)
                {
                    orderList.SelectedIndex = selIndex;
                }
                else if (GOODS_INFO_LIST.Count == selIndex && GOODS_INFO_LIST.Count > 0)
                {
                    orderList.SelectedIndex = selIndex - 1;
                }
            }
        }

        private void ClickF9(object sender, RoutedEventArgs e)
        {
            DoSearchOpt();
        }

        private void DoSearchOpt()
        {
        }

        private void ClickF10(object sender, RoutedEventArgs e)
        {
            DoF10();
        }

        private void DoF10()
        {
            _Click_BtnGetList();
        }

        private void ClickF11(object sender, RoutedEventArgs e)
        {
            DoF11();
        }

        private void DoF11()
        {
            _Click_BtnHangUp();
        }

        private void ClickF12(object sender, RoutedEventArgs e)
        {
            DoF12();
        }

        private void DoF12()
        {
            _Click_BtnDelOrder();
        }

        #region 底部快捷键点击

        private void ClickEsc(object sender, RoutedEventArgs e)
        {
            DoEsc();
        }

        private void DoEsc()
        {
            _parentWin.DoEsc();
        }

        #endregion


        #region UI条码文本框回调

        /// <summary>
        /// Shortcut keys are handled first; after that only editing and navigation keys and numpad
        /// digits reach the barcode box, so top-row digits and letters are swallowed.
        /// </summary>
        private void BarcodePreviewKeyDownn(object sender, KeyEventArgs e)
        {
            if (DoUpDownPreKeyDown(sender, e))
            {
                e.Handled = true;
                return;
            }
            switch (e.Key)
            {
                case Key.Back:
                case Key.Tab:
                case Key.Enter:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Enter in the barcode box calls CanAdd; its result is not used here.
        /// </summary>
        private void BarcodeKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    CanAdd();
                    break;
                default:
                    break;
            }
        }

        #endregion


        #region UI商品名称文本框回调

        /// <summary>
        /// For top-row digits, a key after a pause longer than wait starts a new buffer and reaches
        /// the box, while a key inside a burst is swallowed and refreshes lastDateTime so the burst
        /// keeps being swallowed; the digit is appended to sb in both cases.
        /// </summary>
        private void GoodsPreviewKeyDownn(object sender, KeyEventArgs e)
        {
            if (DoUpDownPreKeyDown(sender, e))
            {
                e.Handled = true;
                return;
            }

            switch (e.Key)
            {
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds > wait)
                    {
                        sb.Clear();
                    }
                    else
                    {
                        // 发送过快事件则拦截  
                        e.Handled = true;
                        lastDateTime = System.DateTime.Now;
                    }

                    sb.Append(Utils.getInputCode(e.Key));
                    break;
            }
        }

        /// <summary>
        /// Runs after the preview handler for keys that were not swallowed; a digit arriving within
        /// wait restarts the buffer with just that digit and marks the key handled.
        /// </summary>
        private void GoodsNameKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    DoUp();
                    break;
                case Key.Down:
                    DoDown();
                    break;
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds < wait)
                    {
                        sb.Clear();
                        sb.Append(Utils.getInputCode(e.Key));
                        e.Handled = true;
                    }
                    break;
                case Key.Enter:
                    CanAdd();
                    break;
                default:
                    break;
            }
        }

        #endregion


        #region UI价格文本框回调

        /// <summary>
        /// Numpad digits, the decimal key and editing keys reach the price box; top-row digits are
        /// only recorded in sb and always swallowed, so typing 1 on the main row never shows in the
        /// price.
        /// </summary>
        private void PricePreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (DoUpDownPreKeyDown(sender, e))
            {
                e.Handled = true;
                return;
            }

            switch (e.Key)
            {
                case Key.Back:
                case Key.Tab:
                case Key.Enter:
                case Key.Escape:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                case Key.Decimal:
                    break;
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds > wait)
                    {
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(e.Key));
                    // 记录时间
                    lastDateTime = System.DateTime.Now;

                    e.Handled = true;
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Up and Down move the list selection; Enter and Right are accepted without further
        /// action.
        /// </summary>
        private void PriceKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    DoUp();
                    break;
                case Key.Down:
                    DoDown();
                    break;
                case Key.Enter:
                case Key.Right:
                    break;
                default:
                    break;
            }
        }

        #endregion


        /// <summary>
        /// Shared shortcut handling for the text boxes: F1 prints, F2 opens label settings, F3
        /// searches, Up and Down move the selection; true tells the caller to mark the key handled.
        /// </summary>
        private bool DoUpDownPreKeyDown(object sender, KeyEventArgs e)
        {
            var hadSolve = false;
            switch (e.Key)
            {
                case Key.F1:
                    DoPrint();
                    hadSolve = true;
                    break;
                case Key.F2:
                    DoShelfLabelSetting();
                    hadSolve = true;
                    break;
                case Key.F3:
                    DoSearch();
                    hadSolve = true;
                    break;
                case Key.Up:
                    DoUp();
                    hadSolve = true;
                    break;
                case Key.Down:
                    DoDown();
                    hadSolve = true;
                    break;
                default:
                    hadSolve = false;
                    break;
            }
            return hadSolve;
        }

        #region UI进价文本框回调

        private void BidPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The input method is switched off on every key so numeric entry is not taken over by
            // IME composition.
            InputMethod.Current.ImeState = InputMethodState.Off;
            if (DoUpDownPreKeyDown(sender, e))
            {
                e.Handled = true;
                return;
            }

            // Unlike the price box, Tab, Enter and Escape are swallowed here as well, so only
            // arrows, Backspace, numpad digits and the decimal key reach the bid box.
            switch (e.Key)
            {
                case Key.Back:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                case Key.Decimal:
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Up and Down move the list selection; Enter and Right are accepted without further
        /// action.
        /// </summary>
        private void BidKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    DoUp();
                    break;
                case Key.Down:
                    DoDown();
                    break;
                case Key.Enter:
                case Key.Right:
                    break;
                default:
                    break;
            }
        }

        #endregion


        /// <summary>
        /// 检测是否可以保存或添加商品
        /// </summary>
        /// <returns>是否可以保存或添加</returns>
        private bool CanAdd()
        {
            return true;
        }


        private void goods_TextChanged(object sender, TextChangedEventArgs e)
        {
        }


        /// <summary>
        /// Turns the input method off when the price box gains focus, matching the bid box's
        /// per-key rule.
        /// </summary>
        private void price_GotFocus(object sender, RoutedEventArgs e)
        {
            InputMethod.Current.ImeState = InputMethodState.Off;
        }

        #region 订单商品详细

        /// <summary>
        /// GETs goods detail by barcode for the page's shop and packs the result the same way as
        /// insertGoodsService, [code, exist code, goods], before invoking OrderGoodsDetailFunc on
        /// the UI thread.
        /// </summary>
        private void orderGoodsDetail(string goodsBarCode)
        {
            var client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/orderGoodsDetail/{shopId}", RestSharp.Method.GET);
            request.AddParameter("goodsBarCode", goodsBarCode);
            request.AddUrlSegment("shopId", mShopId);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync<UploadGoodsInfoRes>(request,
                                                response =>
                                                    {
                                                        var returnCode = -1;
                                                        var existCode = 0;
                                                        GoodsInfo goods = null;
                                                        var goodsInfoRes = response.Data;
                                                        if (response.StatusCode != HttpStatusCode.OK
                                                            || goodsInfoRes == null)
                                                        {
                                                            returnCode = -1;
                                                            existCode = 0;
                                                        }
                                                        else
                                                        {
                                                            returnCode = goodsInfoRes.returnCode;
                                                            existCode = goodsInfoRes.existCode;
                                                            goods = goodsInfoRes.goodsInfo;
                                                        }

                                                        object[] obj = {returnCode, existCode, goods};
                                                        System.Windows.Application.Current.Dispatcher.Invoke(
                                                            DispatcherPriority.Normal,
                                                            new DelOrderGoodsDetailFunc(OrderGoodsDetailFunc),
                                                            obj);
                                                    });
        }

        public delegate void DelOrderGoodsDetailFunc(object[] obj);

        public void OrderGoodsDetailFunc(object[] obj)
        {
        }

        #endregion

        /// <summary>
        /// Starts the reload on a thread-pool task so the DAO query does not block the UI thread.
        /// </summary>
        private void LoadRecentGoods()
        {
            // 异步任务
            Task task = new Task(() => LoadRecentGoodsTask());
            task.Start();
        }

        /// <summary>
        /// Queries the DAO on a background thread and wraps each row in a GoodsInfo; an exception
        /// sets the failure flag and passes on whatever was collected before it.
        /// </summary>
        private void LoadRecentGoodsTask()
        {
            bool goodFlag = true;

            List<GoodsInfo> goodsInfoList = new List<GoodsInfo>();
            try
            {
                var goodsInfos = caldeLixDao.GetGoodsListAll(mShopId, 1, "", 50, 1);
                if (goodsInfos != null)
                {
                    foreach (var goodsInfo in goodsInfos)
                    {
                        var goodsInfoTmp = new GoodsInfo(goodsInfo);
                        goodsInfoList.Add(goodsInfoTmp);
                    }
                }
            }
            catch (Exception printEx)
            {
                goodFlag = false;
            }

            // Results are handed to the UI thread through Dispatcher.Invoke, and this task waits
            // until LoadRecentGoodsTaskFunc finishes.
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                                  new DelLoadRecentGoodsTaskFunc(
                                                                      LoadRecentGoodsTaskFunc),
                                                                  goodFlag, goodsInfoList);
        }

        public delegate void DelLoadRecentGoodsTaskFunc(bool success, List<GoodsInfo> goodsList);

        /// <summary>
        /// On success GOODS_INFO_LIST is cleared before walking goodsList; on failure a refresh
        /// error is shown and the list is left as it was.
        /// </summary>
        public void LoadRecentGoodsTaskFunc(bool success, List<GoodsInfo> goodsList)
        {
            if (success)
            {
                GOODS_INFO_LIST.Clear();
                foreach (var goods in goodsList)
                {
                }
            }
            else
            {
                ParentWindow.ShowMessage("最近修改列表 刷新失败", 2);
            }
        }

        #region 选择列表的条目

        /// <summary>
        /// A null selection, as after a clear or a removal, is ignored; otherwise the preview is
        /// refreshed and the page switches to edit mode.
        /// </summary>
        private void orderList_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            GoodsInfo goodsInfo = (GoodsInfo)orderList.SelectedItem;
            if (null == goodsInfo)
            {
                return;
            }

            SelectItem(goodsInfo);
            isAddGoods = false;
        }

        #endregion


        /// <summary>
        /// Each offset button moves by 1 mm, updates its label, re-lays the preview without
        /// rereading the template and saves the value for the next load; vOffset 0 becomes -1 and
        /// shows "-1mm".
        /// </summary>
        private void ClickVMinus(object sender, RoutedEventArgs e)
        {
            vOffset--;
            VOffset.Text = vOffset.ToString() + "mm";
            ChangeLabelTemplate(curSelectedItem(), false);

            Utils.SetLocalVal("KEY_LABEL_V_OFFSET", vOffset.ToString());
        }

        /// <summary>
        /// Same steps as ClickVMinus in the other direction; the stored string is parsed back with
        /// int.Parse on the next load.
        /// </summary>
        private void ClickVmAdd(object sender, RoutedEventArgs e)
        {
            vOffset++;
            VOffset.Text = vOffset.ToString() + "mm";
            ChangeLabelTemplate(curSelectedItem(), false);

            Utils.SetLocalVal("KEY_LABEL_V_OFFSET", vOffset.ToString());
        }


        /// <summary>
        /// Horizontal counterpart of the vertical buttons, stored under KEY_LABEL_H_OFFSET.
        /// </summary>
        private void ClickHMinus(object sender, RoutedEventArgs e)
        {
            hOffset--;
            HOffset.Text = hOffset.ToString() + "mm";
            ChangeLabelTemplate(curSelectedItem(), false);

            Utils.SetLocalVal("KEY_LABEL_H_OFFSET", hOffset.ToString());
        }

        /// <summary>
        /// Raises hOffset by 1 mm, refreshes the preview and persists the value.
        /// </summary>
        private void ClickHAdd(object sender, RoutedEventArgs e)
        {
            hOffset++;
            HOffset.Text = hOffset.ToString() + "mm";
            ChangeLabelTemplate(curSelectedItem(), false);

            Utils.SetLocalVal("KEY_LABEL_H_OFFSET", hOffset.ToString());
        }

        private void ClickClearList(object sender, RoutedEventArgs e)
        {
            DoClearList();
        }

        /// <summary>
        /// Asks for confirmation in a dialog owned by this page's window, and only when the list
        /// has lines; on yes it empties the list and resets both counters, so updateTotal publishes
        /// zero labels and zero pages.
        /// </summary>
        private void DoClearList()
        {
            var morePage = true;
            if (GOODS_INFO_LIST.Count > 0)
            {
                string msg = "确定清除当前打印列表吗？";
                ConfirmDialogWindow inputWin = new ConfirmDialogWindow(msg);
                inputWin.Owner = Window.GetWindow(this);
                var dialogResult = inputWin.ShowDialog();
                if (dialogResult == null || !dialogResult.Value)
                {
                }
                else if (dialogResult.Value == morePage)
                {
                    GOODS_INFO_LIST.Clear();
                    mTicketCount = 0;
                    mPageCount = 0;
                    updateTotal();
                }
                else
                {
                }
            }
        }
    }
}
