/*
 * Reads product master rows (tbl_GoodsInfo) and class rows (tbl_ClassInfo) through the
 * likedbEntities context. Each method opens its own context, builds a LINQ query and runs it
 * before the using block disposes the context. GetGoodsCount and the six-argument GetGoodsListAll
 * apply the same filters for each search type, so a caller can take the total from one and fetch
 * pages from the other. The five-argument overload forwards to the six-argument one with no
 * keyword. List methods return null, not an empty list, when no row matches, and page numbers
 * start at 1.
 */
using CaldeLix.utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeLix.dao
{
    /// <summary>
    /// POSのデータベースアクセスする基本クラス
    /// </summary>
    public partial class caldeLixDao
    {

        /// <summary>
        /// 検索条件による商品マスタ件数を取得する
        /// </summary>
        /// <param name="shopId">店舗ID</param>
        /// <param name="searchType">検索タイプ</param>
        /// <param name="classId">分類ID</param>
        /// <returns>件数</returns>
        public static int GetGoodsCount(string shopId, int searchType, string classId, string key)
        {
            // The context lives only inside this block, so Count must run before the block ends.
            using (var db = new likedbEntities())
            {
                IQueryable<tbl_GoodsInfo> data;
                // searchType is compared against AppConsts.SearchType values cast to int, and any
                // value not listed falls to the default branch.
                switch (searchType)
                {
                    // 4:未登録商品検索。
                    case (int)AppConsts.SearchType.ST_NotRegiste:
                        // Equals("") matches only an empty barcode, not a null one, and the goods
                        // unit must also be "0".
                        data = db.tbl_GoodsInfo.Where(c => c.goodsBarCode.Equals(""))
                                               .Where(c => c.goodsUnit.Equals("0"));
                        break;
                    // 2:PLU商品検索
                    case (int)AppConsts.SearchType.ST_Plu:
                        data   = db.tbl_GoodsInfo.Where(c => c.goodsUnit.Equals("1"));
                        // The keyword is applied only when it is exactly three characters long,
                        // and its digits are not checked here; a key of any other length leaves
                        // every unit "1" row in the count.
                        if (string.IsNullOrEmpty(key) == false && key.Length == 3)
                        {
                            data = data.Where(c => c.pluCode.Equals(key));
                        }
                        break;
                    // 3:在庫あり商品検索
                    case (int)AppConsts.SearchType.ST_isWarning:
                        // This is the only branch that filters by shopId; the other branches count
                        // goods from every shop.
                        data = db.tbl_GoodsInfo.Where(c => c.shopId.Equals(shopId))
                                               .Where(c => c.goodsWarningQuantity > 0);
                        break;
                    // 5:PLUではない商品検索
                    case (int)AppConsts.SearchType.ST_notPlu:
                        // The sort order has no effect on the count and only mirrors the list
                        // query.
                        data = db.tbl_GoodsInfo.Where(c => c.goodsBarCode != null)
                                               .Where(c => c.goodsBarCode.Length > 0)
                                               .OrderByDescending(c => c.updateDatetime);
                        break;
                    // 1:その他検索
                    default:
                        // Select(c => c) turns the table into an IQueryable, so the optional class
                        // and keyword filters below can be chained onto it.
                        data = db.tbl_GoodsInfo.Select(c => c);

                        // 分類IDあり
                        if (!string.IsNullOrEmpty(classId))
                        {
                            data = data.Where(c => c.goodsClass.Equals(classId));
                        }

                        // キーワードあり
                        if (!string.IsNullOrEmpty(key))
                        {
                            // ３桁数値の場合は、PLUコードとして判断する
                            if (key.Length == 3 && Utils.IsNumberOnly(key))
                            {
                                // A three-character key accepted by Utils.IsNumberOnly, such as
                                // "123", is matched exactly against pluCode.
                                data = data.Where(
                                   c => c.pluCode.Equals(key));
                            }
                            else if(Utils.IsNumberOnly(key))
                            {
                                // A numeric key of any other length, such as "4901", matches any
                                // barcode that contains it as a substring.
                                data = data.Where(
                                   c => c.goodsBarCode.Contains(key));
                            }
                            else
                            {
                                // Any key that Utils.IsNumberOnly rejects is treated as text and
                                // matched as a substring of goodsName.
                                data = data.Where(
                                  c => c.goodsName.Contains(key));
                            }
                        }
                        break;
                }            
                // The count runs as a single database query, and no rows are loaded into memory.
                return data.Count();
            }
        }

        /// <summary>
        /// 商品マスタ情報を取得する（条件なし全件）
        /// </summary>
        /// <param name="shopId">店舗ID</param>
        /// <param name="searchType">検索のタイプ</param>
        /// <param name="classId">分類ID</param>
        /// <param name="limit">ページあたりの件数</param>
        /// <param name="page">ページ数ごとのレコード</param>
        /// <returns>検索の商品リスト集</returns>
        /// <seealso cref="GetGoodsListAll"/>　
        public static List<tbl_GoodsInfo> GetGoodsListAll(string shopId, int searchType, string classId, int limit, int page)
        {
            // Passing "" makes every keyword test in the six-argument overload see an empty key,
            // so only the search type and class filters apply.
            return GetGoodsListAll(shopId, searchType, classId, limit, page, "");
        }

        /// <summary>
        /// 商品マスタ情報を取得する（条件なし全件）
        /// </summary>
        /// <param name="shopId">店舗ID</param>
        /// <param name="searchType">検索のタイプ</param>
        /// <param name="classId">分類ID</param>
        /// <param name="limit">ページあたりの件数</param>
        /// <param name="page">ページ数ごとのレコード</param>
        /// <returns>検索の商品リスト集</returns>
        /// <seealso cref="GetGoodsListAll"/>　
        public static List<tbl_GoodsInfo> GetGoodsListAll(
            string shopId,
            int searchType,
            string classId,
            int limit,
            int page,
            string key)
        {
            using (var db = new likedbEntities())
            {
                // The branches below mirror GetGoodsCount's filters and add a sort to each one.
                // Every branch orders the query, which Entity Framework needs before the Skip used
                // for paging.
                IQueryable<tbl_GoodsInfo> data;
                switch (searchType)
                {
                    // 4:未登録商品検索。
                    case (int)AppConsts.SearchType.ST_NotRegiste:
                        data = db.tbl_GoodsInfo.Where(c => c.goodsBarCode.Equals(""))
                                               .Where(c => c.goodsUnit.Equals("0"));

                        // Goods with the most recent priceEtcUpdateDatetime are listed first.
                        data = data.OrderByDescending(c => c.priceEtcUpdateDatetime);
                        break;
                    // 2:PLU商品検索
                    case (int)AppConsts.SearchType.ST_Plu:
                        data = db.tbl_GoodsInfo.Where(c => c.goodsUnit.Equals("1"));

                        // PLU goods are listed in ascending pluCode order, and the optional
                        // three-character key below narrows the result to one code.
                        data = data.OrderBy(c => c.pluCode);

                        if (!string.IsNullOrEmpty(key) && key.Length == 3)
                        {
                            data = data.Where(c => c.pluCode.Equals(key));
                        }
                        break;
                    // 3:在庫あり商品検索
                    case (int)AppConsts.SearchType.ST_isWarning:
                        data = db.tbl_GoodsInfo.Where(c => c.shopId.Equals(shopId))
                                               .Where(c => c.goodsWarningQuantity > 0);
                        // Rows are sorted by stock minus warning level, ascending. For example,
                        // quantity 3 with warning 5 gives -2 and is listed before quantity 10 with
                        // warning 5, which gives 5.
                        data = data.OrderBy(c => c.goodsQuantity - c.goodsWarningQuantity);
                        break;
                    // 5:PLUではない商品検索
                    case (int)AppConsts.SearchType.ST_notPlu:
                        data = db.tbl_GoodsInfo.Where(c => c.goodsBarCode != null)
                                               .Where(c => c.goodsBarCode.Length > 0)
                                               .OrderByDescending(c => c.priceEtcUpdateDatetime);
                        break;
                    // 1:その他検索
                    default:
                        // In the default search, goods are ordered by barcode before the class and
                        // keyword filters narrow them.
                        data = db.tbl_GoodsInfo.OrderBy(c => c.goodsBarCode);

                        // 分類IDあり
                        if (!string.IsNullOrEmpty(classId))
                        {
                            data = data.Where(c => c.goodsClass.Equals(classId));
                        }

                        // キーワードあり
                        if (!string.IsNullOrEmpty(key))
                        {
                            // ３桁数値の場合は、PLUコードとして判断する
                            if (key.Length == 3 && Utils.IsNumberOnly(key))
                            {
                                data = data.Where(
                                   c => c.pluCode.Equals(key));
                            }
                            else if (Utils.IsNumberOnly(key))
                            {
                                data = data.Where(
                                   c => c.goodsBarCode.Contains(key));
                            }
                            else
                            {
                                data = data.Where(
                                  c => c.goodsName.Contains(key));
                            }
                        }
                        break;
                }
                // A limit of 0 or less turns paging off and returns every matching row.
                if (limit > 0)
                {
                    // Pages start at 1. For example, limit 20 and page 3 skip 40 rows and take
                    // rows 41 to 60, while page 1 skips nothing.
                    data = data.Skip(limit * (page-1)).Take(limit);
                }
                // Any issues its own query before ToList, so a page that matches nothing falls
                // through to the null return.
                if (data.Any())
                {
                    return data.ToList();
                }
            }
            // Reached when nothing matched or the page lies past the last row, so callers must
            // check for null.
            return null;
        }


        /// <summary>
        /// レジ用：商品マスタ情報を取得する（13桁バーコード商品）
        /// </summary>
        /// <param name="shopId">店舗ID</param>
        /// <param name="limit">取得する件数</param>
        /// <returns>検索の商品リスト集</returns>
        /// <seealso cref="GetGoodsListAll"/>　
        public static List<tbl_GoodsInfo> GetGoodsListAllLand(string shopId, int limit)
        {
            using (var db = new likedbEntities())
            {
                // 13桁のバーコード商品
                var data = db.tbl_GoodsInfo
                            .Where(c => c.goodsBarCode.Length == 13)
                            .OrderBy(c => c.goodsBarCode)
                            .Take(limit);
                // Only goods whose barcode is exactly 13 characters long are taken, in barcode
                // order, up to limit rows. With no such goods the method returns null.
                if (data.Any())
                {
                    return data.ToList();
                }
            }
            return null;
        }

        /// <summary>
        /// バーコードリストによる商品マスタ情報を取得する
        /// </summary>
        /// <param name="barcodeList">バーコードリスト</param>
        /// <returns>検索の商品リスト集</returns>
        public static List<tbl_GoodsInfo> GetGoodsListAll(List<string> barcodeList)
        {
            using (var db = new likedbEntities())
            {
                // barcodeList.Contains is translated into an IN filter on goodsBarCode, so
                // repeated barcodes in the list do not repeat rows. Barcodes with no match are
                // simply absent, and rows flagged as deleted are left out.
                IQueryable<tbl_GoodsInfo> data = db.tbl_GoodsInfo
                    .Where(c => c.delFlg.Equals(AppConsts.DELFLG_FALSE))
                    .Where(c => barcodeList.Contains(c.goodsBarCode));
                // An empty barcodeList matches nothing, so it leads to the null return below.
                if (data.Any())
                {
                    return data.ToList();
                }
            }
            return null;
        }


        /// <summary>
        /// PLU商品マスタ情報を件数取得する（条件なし全件）
        /// </summary>
        /// <returns>PLU商品Listの件数</returns>
        public static int GetPluListCount(string shopId)
        {
            using (var db = new likedbEntities())
            {
                // Counts the shop's non-deleted unit "1" goods. Unlike the PLU branch of
                // GetGoodsCount, this count is limited to one shop and skips deleted rows. The
                // OrderBy does not change the count.
                var data = db.tbl_GoodsInfo.Where(c => c.delFlg.Equals(AppConsts.DELFLG_FALSE))
                                           .Where(c => c.shopId.Equals(shopId))
                                           .Where(c => c.goodsUnit.Equals("1"))
                                           .OrderBy(c => c.pluCode);
                return data.Count();
            }
        }

        /// <summary>
        /// PLU商品マスタ情報を取得する
        /// </summary>
        /// <param name="shopId">店舗ID</param>
        /// <param name="limit">ページあたりの件数</param>
        /// <param name="page">ページ数ごとのレコード</param>
        /// <returns>検索の商品リスト集</returns>
        /// <seealso cref="GetPluList"/>
        public static List<tbl_GoodsInfo> GetPluList(string shopId, int limit, int page)
        {
            using (var db = new likedbEntities())
            {
                // Uses the same filter as GetPluListCount, so that count gives the page total.
                // There is no limit guard here: limit 0 takes no rows and returns null, and page 2
                // with limit 10 skips the first 10 PLU codes.
                var data = db.tbl_GoodsInfo.Where(c => c.delFlg.Equals(AppConsts.DELFLG_FALSE))
                                           .Where(c => c.shopId.Equals(shopId))
                                           .Where(c => c.goodsUnit.Equals("1"))
                                           .OrderBy(c => c.pluCode)
                                           .Skip(limit * (page-1))
                                           .Take(limit);
                if (data.Any())
                {
                    return data.ToList();
                }
            }
            return null;
        }

        /// <summary>
        /// 分類マスタのデータ取得処理
        /// </summary>
        /// <returns>分類リストデータ</returns>
        public static List<tbl_ClassInfo> GetClassList()
        {
            using (var db = new likedbEntities())
            {
                // Every class not flagged as deleted is returned in classId order, or null when
                // there is none.
                var data = db.tbl_ClassInfo.Where(c => c.delFlg.Equals(AppConsts.DELFLG_FALSE))
                                                 .OrderBy(c => c.classId);
                if (data.Any())
                {
                    return data.ToList();
                }
            }
            return null;
            }
        }
}
