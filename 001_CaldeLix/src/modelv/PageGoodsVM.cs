/*
 * View model that creates its own PageGoodsM when constructed and exposes it through model.
 */
using CaldeLix.bean;
using CaldeLix.bean.db;
using RestSharp;
using System.Windows;

namespace CaldeLix.modelv
{
    public class PageGoodsVM
    {

        public PageGoodsM model { set; get; }

        public PageGoodsVM() {

            this.model = new PageGoodsM();
        }

    }
}
