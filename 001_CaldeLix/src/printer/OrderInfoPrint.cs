/*
 * Gathers one order's cashier, time, number, line items, amounts and payment mode for printing a
 * receipt. The get methods return the matching properties unchanged and add no logic. Cash
 * received, change and the discount amount have no getter and are read only as properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CaldeLix.bean.db;
using CaldeLix.modelv;
using CaldeLix.utils;

namespace CaldeLix.printer
{
    public class OrderInfoPrint
    {
        public String Crashier  { get; set; }

        public String OrderCreateTime { get; set; }
        public String OrderNo { get; set; }
        public List<OrderDetailInfo> OrderItems { get; set; }
        public Double TotalPrice { get; set; }//实际金额 
        public Consts.SET_PAY_WAY PayMode { get; set; }
        public double cashReceipt { get; set; }
        public double oddChange { get; set; }        
        public double PreferentialPrice { get; set; }//优惠金额

        /// <summary>
        /// Returns the Crashier property unchanged.
        /// </summary>
        public String getCrashier()
        {
            return Crashier;
        }

        public String getOrderNo()
        {
            return OrderNo;
        }

        public List<OrderDetailInfo> getOrderItems()
        {
            return OrderItems;
        }

        public Double getTotalPrice()
        {
            return TotalPrice;
        }

        public Consts.SET_PAY_WAY getPayMode()
        {
            return PayMode;
        }

        public String getOrderCreateTime()
        {
            return OrderCreateTime;
        }

    }
}
