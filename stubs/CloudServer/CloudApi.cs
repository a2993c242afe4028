// Stand-in for the shop's cloud server: the /likeServer/... calls of the cashier, answered from the shop held in
// memory (seeded from seed.json) in the shapes the cashier's beans read. Sign-in codes are written to the console
// instead of an SMS; payments are a stand-in for the WeChat/Alipay gateways (an 18-digit payment code pays).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace CloudServer
{
    public partial class Server
    {
        private static readonly string[] GoodsStr = { "shopId", "goodsId", "goodsBarCode", "pluCode", "goodsName", "goodsShortName", "goodsFullName", "firstPinyin", "goodsPicture", "goodsBrand", "goodsSpecifications", "goodsManufacturer", "goodsClass", "goodsDivision", "goodsUnitStr", "bidDate", "priceEtcUpdateDatetime", "insertDatetime", "updateDatetime", "delFlg" };
        private static readonly string[] GoodsNum = { "goodsExpiryDate", "goodsUnit", "goodsSellPrice", "goodsVipSelPrice", "goodsBid", "goodsReferencePrice", "goodsQuantity", "commonProductFlg", "goodsWarningQuantity" };
        private static readonly string[] GoodsDates = { "bidDate", "priceEtcUpdateDatetime", "insertDatetime", "updateDatetime" };
        private static readonly string[] OrderStr = { "orderId", "shopId", "orderStatus", "paymentMode", "clerkId", "orderPic", "orderPicName", "orderTime", "hungUpTime", "fetchTime", "refundTime", "distroyTime", "insertDatetime", "updateDatetime", "delFlg", "isModified", "vipId" };
        private static readonly string[] OrderNum = { "saleAmount", "refundAmount", "printNumber", "discountedTotalPrice", "preferentialPrice", "oddChange", "cashReceipt" };
        private static readonly string[] DetailStr = { "orderDetailId", "orderId", "goodsId", "goodsBarCode", "goodsName", "goodsUnit", "orderStatus", "paymentMode", "returnRefundFlg", "insertDatetime", "updateDatetime", "delFlg", "isModified" };
        private static readonly string[] DetailNum = { "goodsBid", "goodsSellPrice", "goodsQuantity", "backQuantity", "discountPrice" };
        private static readonly string[] PoStr = { "shopId", "PurchaseOrderId", "supplier", "remark", "mailTo", "myMail", "firstGoodsName", "purchaseOrderState", "creator", "delFlg" };
        private static readonly string[] PoNum = { "goodsType", "purchaseOrderQuantity", "totalPurchasePrice" };
        private static readonly string[] PoDates = { "createDateTime", "submitDateTime", "insertDatetime", "updateDatetime" };
        private static readonly string[] PdStr = { "shopId", "PurchaseOrderId", "PurchaseOrderDetailId", "goodsId", "goodsBarCode", "goodsName", "delFlg" };
        private static readonly string[] PdNum = { "purchasePrice", "purchaseOrderQuantity" };
        private static readonly string[] SettlementFields = { "returnCode", "shopId", "settlementAmount", "clearingAmount", "settlAmountPer", "saleAmount", "saleAmountByCash", "saleAmountByAlipay", "saleAmountByWechatpay", "refundAmount", "estimatedPurchasePrice", "clearingPurchasePrice", "estimatedProfit", "clearingProfit", "profitRate", "clearingProfitRate", "estimatedProfitPer", "salesOrdersNum", "salesNum", "salesNumPer", "orderAverageNum", "orderAverageNumPer", "orderAverageAmount", "orderAverageAmountPer", "deductionAmount", "clearingAmountByCash", "clearingAmountByAlipay", "clearingAmountByWechatpay", "oddChangeTotal", "cashReceiptTotal" };

        private JsonObject shop;
        private Dictionary<string, List<JsonObject>> db;
        private readonly Dictionary<string, (string code, DateTime until)> codes = new Dictionary<string, (string, DateTime)>();
        private readonly Dictionary<string, string> trades = new Dictionary<string, string>();

        /// <summary>Every array of the seed becomes a table; each record is stamped with its change time (_syn, epoch s).</summary>
        private void Load(JsonObject seed)
        {
            var now = Now();
            shop = seed["shop"].DeepClone().AsObject();
            db = new Dictionary<string, List<JsonObject>>();
            foreach (var kv in seed)
            {
                if (kv.Value is JsonArray a)
                {
                    db[kv.Key] = a.Select(n => n.DeepClone().AsObject()).ToList();
                }
            }
            for (int i = 0; i < Table("goods").Count; i++)
            {
                var g = Project(Table("goods")[i], GoodsStr, GoodsNum);
                foreach (var k in GoodsDates)
                {
                    g[k] = (SecOf(Str(g, k)) is var s && s > 0 ? s : now).ToString();
                }
                Table("goods")[i] = g;
            }
            foreach (var r in db.Values.SelectMany(l => l))
            {
                r["_syn"] = now;
            }
            codes.Clear();
            trades.Clear();
        }

        private List<JsonObject> Table(string table) => db.TryGetValue(table, out var l) ? l : db[table] = new List<JsonObject>();

        private static JsonObject Out(JsonObject r)
        {
            var o = r.DeepClone().AsObject();
            o.Remove("_syn");
            return o;
        }

        private bool ShopOk(string shopId) => shopId != null && shopId == Str(shop, "shopId") && Str(shop, "delFlg") == "0";

        private static JsonObject Res(int code, string message) => new JsonObject { ["returnCode"] = code, ["message"] = message };

        private string NextId(string table, string key) =>
            (Table(table).Select(x => long.TryParse(Str(x, key), out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString("D6");

        private JsonNode Route(Call c)
        {
            switch (c.Segment(0))
            {
                case "cashier":
                    return c.Segment(1) == "initShop" ? InitShop(c.Segment(2), c) : c.Segment(1) == "downloadShopInfo" ? DownloadShopInfo(c.Segment(2), c) : null;
                case "user":
                    return c.Segment(1) == "sendVerificationCode" ? SendVerificationCode(c.Segment(2), c) : c.Segment(1) == "login" ? Login(c) : null;
                case "uploadShopInfo":
                    return UploadShopInfo(c.Segment(1), c);
                case "wxpayTradePay":
                    return TradePay(true, c.Segment(1), c);
                case "alipayTradePay":
                    return TradePay(false, c.Segment(1), c);
                case "getWxpayStatus":
                    return PayStatus(true, c.Segment(1), c.Segment(2));
                case "getAlipayStatus":
                    return PayStatus(false, c.Segment(1), c.Segment(2));
                case "statistics":
                    return c.Segment(1) == "getSettlementInfo" ? GetSettlementInfo(c.Segment(2), c) : null;
                case "purchase":
                    return c.Segment(1) == "doPurchaseOrder" ? DoPurchaseOrder(c.Segment(2), c)
                        : c.Segment(1) == "getPurchaseOrderInfoList" ? GetPurchaseOrderInfoList(c.Segment(2), c)
                        : c.Segment(1) == "getPurchaseOrderDetailInfoList" ? GetPurchaseOrderDetailInfoList(c.Segment(2), c) : null;
                case "orderGoodsDetail":
                    return OrderGoodsDetail(c.Segment(1), c);
                case "uploadGoodsInfo":
                    return UploadGoodsInfo(c.Segment(1), c);
                case "delGoodsInfo":
                    return DelGoodsInfo(c.Segment(1), c.Segment(2), c);
                case "vip":
                    return c.Segment(1) == "addVipInfo" ? AddVipInfo(c.Segment(2), c) : null;
            }
            return null;
        }

        // ---- binding, sign-in ----

        /// <summary>ResponseLogin: returnCode is a string.</summary>
        private JsonNode InitShop(string shopId, Call c)
        {
            if (!ShopOk(shopId))
            {
                return new JsonObject { ["returnCode"] = "-1", ["shopName"] = null, ["message"] = "店铺编号不存在" };
            }
            Console.WriteLine("[initShop] tablet " + c.Param("tabletSerialnNumber") + " bound to shop " + shopId);
            return new JsonObject { ["returnCode"] = "0", ["shopName"] = Str(shop, "shopName"), ["message"] = "" };
        }

        private JsonObject FindUser(string phone, string shopId) =>
            Table("users").FirstOrDefault(u => Str(u, "phoneForLogin") == phone && Str(u, "shopId") == shopId && Str(u, "delFlg") == "0");

        private JsonNode SendVerificationCode(string phone, Call c)
        {
            var shopId = c.Param("shopId");
            if (!ShopOk(shopId)) return Res(-1, "店铺编号不存在");
            if (phone == null || FindUser(phone, shopId) == null) return Res(-1, "该手机号不是本店用户");
            var code = Random.Shared.Next(0, 1000000).ToString("D6");
            codes[phone] = (code, DateTime.Now.AddMinutes(5));
            Console.WriteLine("[sms] " + phone + " 验证码 " + code + "（5分钟内有效）");
            return Res(0, "验证码已发送");
        }

        private JsonNode Login(Call c)
        {
            var phone = c.Param("phone");
            var shopId = c.Param("shopId");
            if (!ShopOk(shopId) || phone == null || FindUser(phone, shopId) == null) return Res(-1, "该手机号不是本店用户");
            if (!codes.TryGetValue(phone, out var e) || e.code != c.Param("verificationCode") || e.until < DateTime.Now)
            {
                return Res(-1, "验证码错误或已过期");
            }
            codes.Remove(phone);
            var r = Res(0, "");
            r["shopId"] = shopId;
            return r;
        }

        // ---- sync ----

        /// <summary>
        /// DownloadShopInfoResEx as page_sync's normal path reads it with SimpleJson. downloadSycTime is the server time in
        /// ms; with initShopFlg 0 only records changed since lastDownloadSynTime are sent. Goods and order times are
        /// epoch-second strings (Utils.JavaToUtc).
        /// </summary>
        private JsonNode DownloadShopInfo(string shopId, Call c)
        {
            var res = new JsonObject { ["returnCode"] = -1, ["message"] = "", ["downloadSycTime"] = 0, ["shopId"] = shopId ?? "", ["tabletSerialnNumber"] = c.Param("tabletSerialnNumber") ?? "" };
            if (!ShopOk(shopId))
            {
                res["message"] = "店铺编号不存在";
                return res;
            }
            long since = 0;
            if (c.Param("initShopFlg") != "1" && long.TryParse(c.Param("lastDownloadSynTime"), out var last)) since = last / 1000;
            JsonArray ChangedRows(string t) => new JsonArray(Table(t).Where(r => Num(r, "_syn") >= since).Select(r => (JsonNode)Out(r)).ToArray());
            res["returnCode"] = 0;
            res["downloadSycTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            res["roleInfoList"] = ChangedRows("roles");
            res["paymentModeInfoList"] = ChangedRows("paymentModes");
            res["orderStatusInfoList"] = ChangedRows("orderStatuses");
            res["personInfoList"] = ChangedRows("persons");
            res["userInfoList"] = ChangedRows("users");
            res["classInfoList"] = ChangedRows("classes");
            res["divisionInfoList"] = ChangedRows("divisions");
            res["goodsInfoList"] = ChangedRows("goods");
            res["shopInfo"] = Out(shop);
            res["orderInfoList"] = ChangedRows("orders");
            res["orderDetailInfoList"] = ChangedRows("orderDetails");
            res["permissionInfoList"] = ChangedRows("permissions");
            res["mluCdinflst"] = ChangedRows("multiCodes");
            res["virGoodslst"] = ChangedRows("virtualGoods");
            res["vipInflst"] = ChangedRows("vips");
            return res;
        }

        /// <summary>Body: UploadShopInfoReqEx. Orders and details are stored (replaced by id) for statistics and sync.</summary>
        private JsonNode UploadShopInfo(string shopId, Call c)
        {
            if (!ShopOk(shopId)) return Res(-1, "店铺编号不存在");
            if (c.Body == null) return Res(-4, "数据错误");
            int orderCount = Upsert("orders", c.Body["orderInfoList"] as JsonArray, "orderId", OrderStr, OrderNum, shopId);
            int detailCount = Upsert("orderDetails", c.Body["orderDetailInfoList"] as JsonArray, "orderDetailId", DetailStr, DetailNum, null);
            Console.WriteLine("[upload] shop " + shopId + " tablet " + Str(c.Body, "tabletSerialnNumber") + ": " + orderCount + " orders, " + detailCount + " details");
            var r = Res(0, "");
            r["shopId"] = shopId;
            r["orderCount"] = orderCount;
            r["orderDetailCount"] = detailCount;
            return r;
        }

        private int Upsert(string table, JsonArray items, string key, string[] strKeys, string[] numKeys, string shopId)
        {
            if (items == null) return 0;
            var list = Table(table);
            foreach (var item in items.OfType<JsonObject>())
            {
                var rec = Project(item, strKeys, numKeys);
                if (shopId != null) rec["shopId"] = shopId;
                rec["_syn"] = Now();
                list.RemoveAll(r => Str(r, key) == Str(rec, key));
                list.Add(rec);
            }
            return items.Count;
        }

        // ---- payments ----

        /// <summary>
        /// wxpayTradePay (totalFee in cents) and alipayTradePay (totalAmount in yuan). The request is accepted
        /// ("SUCCESS") when shop and order number are known; the trade is paid only for an 18-digit payment code and a
        /// positive amount, otherwise refused with a gateway code of App's error maps. A paid trade stays paid.
        /// </summary>
        private JsonNode TradePay(bool wx, string shopId, Call c)
        {
            var no = c.Param("out_trade_no", "outTradeNo");
            if (!ShopOk(shopId) || string.IsNullOrEmpty(no)) return JsonValue.Create("FAIL");
            var code = c.Param("authCode", "auth_code") ?? "";
            var amountText = (wx ? c.Param("totalFee", "total_fee") : c.Param("totalAmount", "total_amount")) ?? "";
            double.TryParse(amountText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var amount);
            if (wx) amount /= 100;
            var paid = wx ? "SUCCESS" : "10000";
            var key = (wx ? "wx|" : "ali|") + shopId + "|" + no;
            if (trades.TryGetValue(key, out var st) && st == paid) return JsonValue.Create("SUCCESS");
            // Here any 18-digit numeric code with a positive amount is recorded as paid, and
            // WeChat Pay or Alipay is never contacted. The real gateways check the code against
            // the buyer's account and can refuse a payment that passes these tests, or leave it
            // pending.
            trades[key] = !(code.Length == 18 && code.All(char.IsDigit)) ? (wx ? "AUTH_CODE_INVALID" : "40004_ACQ.PAYMENT_AUTH_CODE_INVALID")
                : !(amount > 0) ? (wx ? "PARAM_ERROR" : "40004_ACQ.INVALID_PARAMETER")
                : paid;
            Console.WriteLine("[" + (wx ? "wxpay" : "alipay") + "] shop " + shopId + " order " + no + " " + amount.ToString("0.00", CultureInfo.InvariantCulture) + " code " + code + ": " + trades[key]);
            return JsonValue.Create("SUCCESS");
        }

        /// <summary>GetWxpayStatusRes {wxpayStatus} / GetAlipayStatusRes {alipayStatus}.</summary>
        private JsonNode PayStatus(bool wx, string shopId, string no)
        {
            if (!trades.TryGetValue((wx ? "wx|" : "ali|") + shopId + "|" + no, out var st))
            {
                st = wx ? "FAIL" : "40004_ACQ.TRADE_NOT_EXIST";
            }
            return new JsonObject { [wx ? "wxpayStatus" : "alipayStatus"] = st };
        }

        // ---- statistics ----

        /// <summary>
        /// SettlementInfo (all numbers) over the uploaded paid/refunded orders whose orderTime lies in
        /// [startDatetime, endDatetime): page_count sends 00:00 of the day (or the 1st of the month) and 00:00 of the
        /// day (month) after. The *Per figures compare with the period of the same length just before. returnCode 1 = no sales.
        /// </summary>
        private JsonNode GetSettlementInfo(string shopId, Call c)
        {
            var f = new Dictionary<string, double> { ["returnCode"] = -1 };
            if (ShopOk(shopId) && Time(c.Param("startDatetime"), out var from) && Time(c.Param("endDatetime"), out var to) && from < to)
            {
                f = Figures(from, to);
                var prev = Figures(from - (to - from), from);
                double Change(string k) => prev[k] == 0 ? 0 : (f[k] - prev[k]) / prev[k];
                f["settlAmountPer"] = Change("settlementAmount");
                f["estimatedProfitPer"] = Change("estimatedProfit");
                f["salesNumPer"] = Change("salesNum");
                f["orderAverageNumPer"] = Change("orderAverageNum");
                f["orderAverageAmountPer"] = Change("orderAverageAmount");
                f["returnCode"] = f["salesOrdersNum"] > 0 ? 0 : 1;
                f["shopId"] = double.TryParse(shopId, out var sid) ? sid : 0;
            }
            var res = new JsonObject();
            foreach (var k in SettlementFields)
            {
                res[k] = Math.Round(f.GetValueOrDefault(k), k.EndsWith("Rate") || k.EndsWith("Per") ? 4 : 2);
            }
            return res;
        }

        private Dictionary<string, double> Figures(DateTime from, DateTime to)
        {
            var sold = Table("orders").Where(o => Str(o, "delFlg") != "1" && (Str(o, "orderStatus") == "01" || Str(o, "orderStatus") == "04"))
                .Where(o => Local(SecOf(Str(o, "orderTime"))) is var t && t >= from && t < to).ToList();
            var ids = new HashSet<string>(sold.Select(o => Str(o, "orderId")));
            var lines = Table("orderDetails").Where(d => ids.Contains(Str(d, "orderId")) && Str(d, "delFlg") != "1").ToList();
            IEnumerable<JsonObject> By(string mode) => sold.Where(o => Str(o, "paymentMode") == mode);
            double Paid(JsonObject o) => Num(o, "saleAmount") - Num(o, "preferentialPrice");
            double Div(double a, double b) => b == 0 ? 0 : a / b;
            var f = new Dictionary<string, double>();
            f["salesOrdersNum"] = sold.Count;
            f["saleAmount"] = sold.Sum(o => Num(o, "saleAmount"));
            f["saleAmountByCash"] = By("01").Sum(o => Num(o, "saleAmount"));
            f["saleAmountByAlipay"] = By("02").Sum(o => Num(o, "saleAmount"));
            f["saleAmountByWechatpay"] = By("03").Sum(o => Num(o, "saleAmount"));
            f["refundAmount"] = sold.Sum(o => Num(o, "refundAmount"));
            f["deductionAmount"] = sold.Sum(o => Num(o, "preferentialPrice"));
            f["clearingAmountByCash"] = By("01").Sum(Paid);
            f["clearingAmountByAlipay"] = By("02").Sum(Paid);
            f["clearingAmountByWechatpay"] = By("03").Sum(Paid);
            f["clearingAmount"] = sold.Sum(Paid) - f["refundAmount"];
            f["settlementAmount"] = f["saleAmount"] - f["refundAmount"];
            f["oddChangeTotal"] = sold.Sum(o => Num(o, "oddChange"));
            f["cashReceiptTotal"] = sold.Sum(o => Num(o, "cashReceipt"));
            f["estimatedPurchasePrice"] = lines.Sum(d => Num(d, "goodsBid") * Num(d, "goodsQuantity"));
            f["clearingPurchasePrice"] = lines.Sum(d => Num(d, "goodsBid") * (Num(d, "goodsQuantity") - Num(d, "backQuantity")));
            f["estimatedProfit"] = f["saleAmount"] - f["estimatedPurchasePrice"];
            f["clearingProfit"] = f["clearingAmount"] - f["clearingPurchasePrice"];
            f["profitRate"] = Div(f["estimatedProfit"], f["saleAmount"]);
            f["clearingProfitRate"] = Div(f["clearingProfit"], f["clearingAmount"]);
            f["salesNum"] = lines.Sum(d => Num(d, "goodsQuantity") - Num(d, "backQuantity"));
            f["orderAverageNum"] = Div(f["salesNum"], sold.Count);
            f["orderAverageAmount"] = Div(f["clearingAmount"], sold.Count);
            return f;
        }

        /// <summary>CountM's "yyyy-MM-dd HH:mm:ss" (local time); the end it sends is already exclusive.</summary>
        private static bool Time(string s, out DateTime t) =>
            DateTime.TryParseExact(s?.Trim(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out t);

        // ---- purchase orders ----

        /// <summary>Body: UploadPurchaseOrderReq; a resent id replaces the stored order. Reply: UploadPurchaseOrderRes.</summary>
        private JsonNode DoPurchaseOrder(string shopId, Call c)
        {
            var po = c.Body?["purchaseOrderInfo"] as JsonObject;
            var details = (c.Body?["purchaseOrderDetailInfoList"] as JsonArray)?.OfType<JsonObject>().ToList();
            var res = new JsonObject { ["returnCode"] = -1, ["returnSendMail"] = -1, ["purchaseOrderInfo"] = null };
            var id = Str(po, "PurchaseOrderId");
            if (!ShopOk(shopId) || string.IsNullOrEmpty(id) || details == null || details.Count == 0) return res;
            var rec = Project(po, PoStr, PoNum);
            rec["shopId"] = shopId;
            foreach (var k in PoDates) rec[k] = Iso(PoDate(po, k));
            Table("purchaseOrders").RemoveAll(r => Str(r, "PurchaseOrderId") == id);
            Table("purchaseOrders").Add(rec);
            Table("purchaseOrderDetails").RemoveAll(r => Str(r, "PurchaseOrderId") == id);
            foreach (var d in details)
            {
                var dr = Project(d, PdStr, PdNum);
                dr["shopId"] = shopId;
                dr["PurchaseOrderId"] = id;
                dr["insertDatetime"] = Iso(PoDate(d, "insertDatetime"));
                dr["updateDatetime"] = Iso(PoDate(d, "updateDatetime"));
                Table("purchaseOrderDetails").Add(dr);
            }
            var mail = Str(rec, "mailTo");
            if (!string.IsNullOrWhiteSpace(mail)) Console.WriteLine("[mail] 进货单 " + id + " (" + details.Count + " 项) 发送至 " + mail);
            res["returnCode"] = 0;
            res["returnSendMail"] = string.IsNullOrWhiteSpace(mail) ? 1 : 0;
            res["purchaseOrderInfo"] = Out(rec);
            return res;
        }

        /// <summary>The bean sends each time twice: the text view ("yyyy-MM-dd HH:mm:ss", local) and _name (ISO UTC).</summary>
        private static DateTime PoDate(JsonObject o, string key)
        {
            if (DateTime.TryParseExact(Str(o, key), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) && t.Year > 1900) return t;
            if (DateTime.TryParse(Str(o, "_" + key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out t) && t.Year > 1900) return t.Kind == DateTimeKind.Utc ? t.ToLocalTime() : t;
            return DateTime.Now;
        }

        private JsonNode GetPurchaseOrderInfoList(string shopId, Call c)
        {
            int.TryParse(c.Param("startIndex"), out var start);
            if (!int.TryParse(c.Param("dataSize"), out var size)) size = 12;
            var list = Table("purchaseOrders").Where(r => Str(r, "shopId") == shopId && Str(r, "delFlg") != "1")
                .OrderByDescending(r => Str(r, "createDateTime"), StringComparer.Ordinal).Skip(Math.Max(start, 0)).Take(size);
            return new JsonObject { ["returnCode"] = ShopOk(shopId) ? 0 : -1, ["purchaseOrderInfoList"] = new JsonArray(list.Select(r => (JsonNode)Out(r)).ToArray()) };
        }

        private JsonNode GetPurchaseOrderDetailInfoList(string shopId, Call c)
        {
            var id = c.Param("purchaseOrderId");
            var list = Table("purchaseOrderDetails").Where(r => Str(r, "shopId") == shopId && Str(r, "PurchaseOrderId") == id)
                .OrderBy(r => Str(r, "PurchaseOrderDetailId"), StringComparer.Ordinal).Select(r => (JsonNode)Out(r)).ToArray();
            var found = Table("purchaseOrders").Any(r => Str(r, "shopId") == shopId && Str(r, "PurchaseOrderId") == id);
            return new JsonObject { ["returnCode"] = found ? 0 : -1, ["purchaseOrderDetailInfoList"] = new JsonArray(list) };
        }

        // ---- goods ----

        private JsonObject Goods(string shopId, string barcode) =>
            Table("goods").FirstOrDefault(g => Str(g, "shopId") == shopId && Str(g, "goodsBarCode") == barcode && Str(g, "delFlg") == "0");

        /// <summary>Goods as these replies give them: times as date text (the cashier's Convert.ToDateTime reads them).</summary>
        private static JsonObject GoodsReply(JsonObject g)
        {
            var o = Out(g);
            foreach (var k in GoodsDates) o[k] = Text(SecOf(Str(g, k)));
            return o;
        }

        /// <summary>GoodsResultRes: existCode 0 = the shop has the goods; otherwise the product library may know the code.</summary>
        private JsonNode OrderGoodsDetail(string shopId, Call c)
        {
            var code = c.Param("goodsBarCode");
            var res = new JsonObject { ["returnCode"] = -1, ["existCode"] = 1, ["goodsInfo"] = null };
            if (!ShopOk(shopId) || string.IsNullOrEmpty(code)) return res;
            res["returnCode"] = 0;
            var g = Goods(shopId, code);
            var p = Table("products").FirstOrDefault(x => Str(x, "goodsBarCode") == code);
            if (g != null)
            {
                res["existCode"] = 0;
                res["goodsInfo"] = GoodsReply(g);
            }
            else if (p != null)
            {
                res["goodsInfo"] = Out(p);
            }
            return res;
        }

        /// <summary>
        /// Body: UploadGoodsInfoReq (PUT new, POST new or update by goodsId). A barcode the shop already uses for other
        /// goods gives existCode 0 and those goods; otherwise the saved goods with existCode 1.
        /// </summary>
        private JsonNode UploadGoodsInfo(string shopId, Call c)
        {
            var gi = c.Body?["goodsInfo"] as JsonObject;
            var res = new JsonObject { ["returnCode"] = -1, ["existCode"] = 1, ["goodsInfo"] = null };
            var code = Str(gi, "goodsBarCode");
            if (!ShopOk(shopId) || string.IsNullOrWhiteSpace(code) || string.IsNullOrWhiteSpace(Str(gi, "goodsName"))) return res;
            res["returnCode"] = 0;
            var id = Str(gi, "goodsId");
            var old = string.IsNullOrEmpty(id) ? null : Table("goods").FirstOrDefault(g => Str(g, "shopId") == shopId && Str(g, "goodsId") == id);
            var same = Goods(shopId, code);
            if (same != null && same != old)
            {
                res["existCode"] = 0;
                res["goodsInfo"] = GoodsReply(same);
                return res;
            }
            var now = Now();
            var rec = old != null ? old.DeepClone().AsObject() : Project(new JsonObject(), GoodsStr, GoodsNum);
            var src = Project(gi, GoodsStr, GoodsNum);
            foreach (var k in GoodsStr.Concat(GoodsNum).Where(k => gi[k] != null)) rec[k] = src[k]?.DeepClone();
            rec["shopId"] = shopId;
            rec["goodsId"] = old != null ? id : NextId("goods", "goodsId");
            rec["delFlg"] = "0";
            rec["bidDate"] = (SecOf(Str(rec, "bidDate")) is var bd && bd > 0 ? bd : now).ToString();
            rec["insertDatetime"] = old != null ? Str(old, "insertDatetime") : now.ToString();
            rec["updateDatetime"] = now.ToString();
            rec["priceEtcUpdateDatetime"] = old != null && Num(old, "goodsSellPrice") == Num(rec, "goodsSellPrice") ? Str(old, "priceEtcUpdateDatetime") : now.ToString();
            rec["_syn"] = now;
            if (old != null) Table("goods").Remove(old);
            Table("goods").Add(rec);
            Console.WriteLine("[goods] " + (old != null ? "updated " : "added ") + Str(rec, "goodsId") + " " + code + " by " + c.Param("operatorId") + " (" + c.Param("operationForm") + ")");
            res["goodsInfo"] = GoodsReply(rec);
            return res;
        }

        /// <summary>Marks the goods deleted (delFlg "1"), so the next sync removes it from the tablets.</summary>
        private JsonNode DelGoodsInfo(string shopId, string goodsId, Call c)
        {
            var g = Table("goods").FirstOrDefault(x => Str(x, "shopId") == shopId && Str(x, "goodsId") == goodsId && Str(x, "delFlg") == "0");
            if (!ShopOk(shopId) || g == null) return new JsonObject { ["returnCode"] = -1, ["existCode"] = 0, ["goodsInfo"] = null };
            var now = Now();
            g["delFlg"] = "1";
            g["updateDatetime"] = now.ToString();
            g["_syn"] = now;
            Console.WriteLine("[goods] deleted " + goodsId + " by " + c.Param("operator") + " (" + c.Param("operationForm") + ")");
            return new JsonObject { ["returnCode"] = 0, ["existCode"] = 1, ["goodsInfo"] = GoodsReply(g) };
        }

        // ---- members ----

        /// <summary>AddVipInfoRes.vipInfo is a tbl_VipInfo: times as ISO text.</summary>
        private static JsonObject VipReply(JsonObject v)
        {
            var o = Out(v);
            o["insertDatetime"] = Iso(Local((long)Num(v, "_syn")));
            o["updateDatetime"] = Iso(Local((long)Num(v, "_syn")));
            return o;
        }

        /// <summary>Body or form: AddVipInfoReq {shopId, phoneNumber, vipName}. Reply: AddVipInfoRes {returnCode, msg, vipInfo}.</summary>
        private JsonNode AddVipInfo(string shopId, Call c)
        {
            var phone = c.Param("phoneNumber")?.Trim();
            var res = new JsonObject { ["returnCode"] = -1, ["msg"] = "", ["vipInfo"] = null };
            if (!ShopOk(shopId))
            {
                res["msg"] = "店铺编号不存在";
                return res;
            }
            if (phone == null || phone.Length != 11 || !phone.All(char.IsDigit))
            {
                res["msg"] = "手机号码格式不正确";
                return res;
            }
            var v = Table("vips").FirstOrDefault(x => Str(x, "shopId") == shopId && Str(x, "phoneNumber") == phone && Str(x, "delFlg") == "0");
            if (v != null)
            {
                res["msg"] = "该手机号已是会员";
                res["vipInfo"] = VipReply(v);
                return res;
            }
            v = new JsonObject { ["shopId"] = shopId, ["vipId"] = NextId("vips", "vipId"), ["vipName"] = c.Param("vipName") ?? "", ["phoneNumber"] = phone, ["delFlg"] = "0", ["_syn"] = Now() };
            Table("vips").Add(v);
            res["returnCode"] = 0;
            res["msg"] = "会员登记成功";
            res["vipInfo"] = VipReply(v);
            return res;
        }
    }
}
