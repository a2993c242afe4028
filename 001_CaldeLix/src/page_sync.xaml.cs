/*
 * Runs the startup sequence shown under the login window. It checks the local SQLite schema, then
 * either binds or checks a password, checks for a newer release, downloads the shop's data, and
 * preloads cached lists before handing control back through pageFinishProc. Slow steps run on a
 * background Task or inside the REST, WebClient or LikeTask callbacks, and report back through
 * Application.Current.Dispatcher.Invoke using the delegates declared at the end, so the progress
 * bar and text are updated on the UI thread. Each step starts the next: Loaded starts the schema
 * check, its success calls StepLogin, a good login calls stepCheckNeedUpdate, and the version
 * callback picks a download path. The download's progress value of 90 starts the preload, and the
 * preload's value of 100 ends the page. Failures in the schema check or login return a retry page
 * id instead of going on.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CaldeLix.bean;
using CaldeLix.bean.db;
using CaldeLix.bean.response;
using CaldeLix.dao;
using CaldeLix.page.settle;
using CaldeLix.ui;
using CaldeLix.utils;
using RestSharp;
using RestSharp.Extensions;
using RestSharp.Serializers;
using System.ComponentModel;
using System.Data;
using UpdateInfo = CaldeLixRepair.UpdateInfo;
namespace CaldeLix
{
    /// <summary>
    ///  处理窗口下半部分页面效果的类
    /// </summary>
    public partial class Page_Sync : Page
    {
        /** 根据不同的页面参数，进行不同的页面的切回 */
        public Consts.Page_Finish_Proc pageFinishProc = null;

        /** 主窗口类 */

        private Window_Login _parentWin = null;

        /**手机号 */
        public string phoneNum;
        /**密码 */
        public string password = null;
        /** 前端窗口的类型 0 首次登录 1  */
        public int frontWin = 0;

        /// <summary>
        /// Filled from update.json in UpdateDownloadCompletedCallback and read there only to
        /// compare its ver with the running executable's edition; it stays null until that download
        /// succeeds and parses.
        /// </summary>
        private  UpdateInfo updateInfo = null;



        /// <summary>
        /// Owning login window, used for ShowMessage on failures and as Owner of the update dialog;
        /// it has to be set before the page loads, because the failure paths call it without a null
        /// check.
        /// </summary>
        public Window_Login ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        /// <summary>
        /// 初始化并记录所有的页面状态
        /// </summary>
        public Page_Sync()
        {

            this.InitializeComponent();
            // Every value passed to the bar below is a percentage between 3 and 100, so the range
            // is fixed at 100 here.
            this.sync_progress.Maximum = 100;

            // Work starts on Loaded rather than in the constructor, so the caller can set
            // phoneNum, password, frontWin, ParentWindow and pageFinishProc after constructing the
            // page and before it is shown.
            this.Loaded += Page_Sync_Loaded;
        }

        /// <summary>
        /// Loaded is raised again whenever the page is re-added to a visual tree, and each time the
        /// whole sequence restarts from the schema check.
        /// </summary>
        void Page_Sync_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            StepCheckDB();

        }

        private void StepLogin()
      { 
            // frontWin 0 stores the entered password as the local one (first binding); any other
            // value compares the entered password with the stored one.
            if (this.frontWin == 0)
            {
                DoSetPassWord();
             }
            else
            {
                DoLoginTask();
            }
        }

        private void StepCheckDB()
        {
            UpdateProgress(new string[] { "5", "本地数据校验。" });

            // The schema work runs on a thread-pool Task so the UI thread stays free to paint the
            // 5% set just above; CheckDBTask reaches the UI only through the dispatcher.
            Task task = new Task(() =>
            { 
                CheckDBTask();
            });

            task.Start();

        }

        private  void CheckDBTask()
        {
            try
            {
                updateDB();
            }
            catch (Exception ex)
            {
                // The message carries the exception text, and the retry id follows frontWin, so a
                // first binding returns to password setup and a normal login to the login page;
                // the return keeps StepLogin from running.
                Application.Current.Dispatcher.Invoke(
                  DispatcherPriority.Normal,
                  new Action(() =>
                  {
                      ParentWindow.ShowMessage("本地数据校验失败，请重试。[" + ex.Message + "]", 2);

                      if (pageFinishProc != null)
                          pageFinishProc(this.frontWin == 0 ? Consts.PAGE_ID.PID_SET_PASSWORD_RETRY : Consts.PAGE_ID.PID_PASSWORD_LOGIN_RETRY);
                  }));
                return;
            }

            // Reached only when updateDB completes without throwing; Invoke is synchronous, so
            // this task waits until CheckDBFunc, and with it StepLogin, has run on the UI thread.
            Application.Current.Dispatcher.Invoke(
              DispatcherPriority.Normal,
              new DelCheckDBFunc(CheckDBFunc));
        }

        public void CheckDBFunc()
        {
            StepLogin();
        }

        /// <summary>
        /// Brings likedb.db to the schema the rest of the code reads; each statement is repeatable
        /// (IF NOT EXISTS, or a column check before ALTER TABLE), so it can run on every start
        /// without changing an up-to-date database.
        /// </summary>
        public void updateDB()
        {
            try
            {
                // The relative data source resolves against the process working directory; the
                // using block disposes the connection even when a step throws.
                using (SQLiteConnection cn = new SQLiteConnection("Data Source=likedb.db;"))
                    {
                        cn.Open();

                        // The three update steps alter tables that this method does not create, so
                        // tbl_GoodsInfo, tbl_OrderInfo and tbl_OrderDetailInfo must already exist
                        // in the file.
                        updateTbl_GoodsInfo(cn);
                        updateTbl_OrderInfo(cn);
                        updateTbl_OrderDetailInfo(cn);
                        CreateDBPermissionManagerInfo(cn);
                        CreateDBVirtualGoodsInfo(cn);
                        CreateDBMultiCodeAssociationInfo(cn);
                        CreateVipInfo(cn);
                        CreateConfigInfo(cn);
                        // This must follow CreateDBVirtualGoodsInfo, because on a fresh database
                        // that call is what creates the table it inspects.
                        updateTbl_VirtualGoodsInfo(cn);
                        // Indexes come last because priceEtcUpdateDatetime may only just have been
                        // added by updateTbl_GoodsInfo; indexing it before that would fail on an
                        // older table.
                        CreateDBIndex(cn);

                        cn.Close();
                    }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CreateDBIndex(SQLiteConnection conn)
        {
            // Each index uses IF NOT EXISTS, so reruns leave existing ones as they are; the third
            // orders priceEtcUpdateDatetime descending.
            SQLiteCommand cmd = new SQLiteCommand(conn);
            cmd.CommandText = "create index if not exists barcode ON tbl_GoodsInfo (goodsBarCode)";
            cmd.ExecuteNonQuery();
            cmd = new SQLiteCommand(conn);
            cmd.CommandText = "create index if not exists goodclass ON tbl_GoodsInfo (goodsClass)";
            cmd.ExecuteNonQuery();
            cmd = new SQLiteCommand(conn);
            cmd.CommandText = "create index if not exists priceEtcUpdateDatetime ON tbl_GoodsInfo (priceEtcUpdateDatetime DESC)";
            cmd.ExecuteNonQuery();

        }

        private void CreateDBPermissionManagerInfo(SQLiteConnection conn)
        {
            SQLiteCommand cmd = new SQLiteCommand(conn);
            // Rows are keyed by shop and permission id together, so the same permission id can
            // appear once per shop; all columns but permissionName are required.
            cmd.CommandText = "CREATE TABLE IF NOT EXISTS [tbl_PermissionManagerInfo](" 
    + "[shopId] [varchar](6) NOT NULL,"
			+ "[permissionId] [varchar](3) NOT NULL,"
			+ "[permissionName] [varchar](255),"
			+ "[ownerFlag] [char](1) NOT NULL,"
			+ "[managerFlag] [char](1) NOT NULL,"
			+ "[clerkFlag] [char](1) NOT NULL,"
			+ "[insertDatetime] [datetime] NOT NULL,"
			+ "[updateDatetime] [datetime] NOT NULL,"
			+ "[delFlg] [char](1) NOT NULL,"
   		+ "	 PRIMARY KEY ('shopId','permissionId')" 
+ ");";

            cmd.ExecuteNonQuery();
        }
        private void CreateDBVirtualGoodsInfo(SQLiteConnection conn)
        {
            SQLiteCommand cmd = new SQLiteCommand(conn);
            // Keyed by shop and virtualGoodsId; virtualGoodsVipSelPrice is not in this statement
            // but is added by updateTbl_VirtualGoodsInfo, so fresh and older databases end up with
            // the same columns.
            cmd.CommandText = "CREATE TABLE IF NOT EXISTS [tbl_VirtualGoodsInfo](" 
    + "[shopId] [varchar](6) NOT NULL,"
			+ "[virtualGoodsId] [varchar](255) NOT NULL,"
			+ "[virtualGoodsName] [varchar](255) NOT NULL,"
			+ "[virtualGoodsBid] [float] NOT NULL,"
			+ "[virtualGoodsSellPrice] [float] NOT NULL,"
			+ "[insertDatetime] [datetime] NOT NULL,"
			+ "[updateDatetime] [datetime] NOT NULL,"
			+ "[delFlg] [char](1) NOT NULL,"
   		+ "	 PRIMARY KEY ('shopId','virtualGoodsId')" 
+ ");";

            cmd.ExecuteNonQuery();
        }

        private void CreateDBMultiCodeAssociationInfo(SQLiteConnection conn)
        {
            SQLiteCommand cmd = new SQLiteCommand(conn);
            // The three-part key lets one virtual goods id in a shop link to many goods ids, each
            // at most once.
            cmd.CommandText = "CREATE TABLE IF NOT EXISTS [tbl_MultiCodeAssociationInfo](" 
    + "[shopId] [varchar](6) NOT NULL,"
			+ "[virtualGoodsId] [varchar](255) NOT NULL,"
			+ "[goodsId] [varchar](255) NOT NULL,"
			
			+ "[goodsName] [varchar](255) NOT NULL,"
			+ "[goodsBarCode] [varchar](255) NOT NULL,"
			
			+ "[insertDatetime] [datetime] NOT NULL,"
			+ "[updateDatetime] [datetime] NOT NULL,"
			+ "[delFlg] [char](1) NOT NULL,"
   		+ "	 PRIMARY KEY ('shopId','virtualGoodsId','goodsId')" 
+ ");";

            cmd.ExecuteNonQuery();
        }

        private void CreateVipInfo(SQLiteConnection conn)
        {
            SQLiteCommand cmd = new SQLiteCommand(conn);
            // Keyed by shop and vipId; phoneNumber is required while vipName may be null.
            cmd.CommandText = "CREATE TABLE IF NOT EXISTS [tbl_VipInfo](" + "[shopId] [varchar](6) NOT NULL,"
			+ "[vipId] [varchar](255) NOT NULL,"
            + "[vipName] [varchar](255),"

            + "[phoneNumber] [varchar](255) NOT NULL,"


			+ "[insertDatetime] [datetime] NOT NULL,"
			+ "[updateDatetime] [datetime] NOT NULL,"
			+ "[delFlg] [char](1) NOT NULL,"
   		+ "	 PRIMARY KEY ('shopId','vipId')" 
+ ");";

            cmd.ExecuteNonQuery();
        }

        private void CreateConfigInfo(SQLiteConnection conn)
        {
            SQLiteCommand cmd = new SQLiteCommand(conn);
            // Key-value settings table: SET_KEY is the primary key, so each setting name has at
            // most one row, and SET_VAL may be null.
            cmd.CommandText = @"CREATE TABLE IF NOT EXISTS [tbl_Config](
  [SET_KEY] [varchar](255) NOT NULL,
  [SET_VAL] [varchar](255),
   PRIMARY KEY ('SET_KEY')
);";
            cmd.ExecuteNonQuery();
        }


        private void updateTbl_GoodsInfo(SQLiteConnection conn)
        {

            DataSet schema = new DataSet();


            string checkTable = "PRAGMA table_info(" + "tbl_GoodsInfo" + ")";

            SQLiteDataAdapter adapter = new SQLiteDataAdapter();
            adapter.SelectCommand = new SQLiteCommand();
            adapter.SelectCommand.CommandText = checkTable;
            adapter.SelectCommand.Connection = conn;
            SQLiteCommandBuilder scb = new SQLiteCommandBuilder(adapter);
            adapter.Fill(schema);

            DataTable tableSchema = schema.Tables[0];
            bool columnExist1 = false;
            bool columnExist2 = false;
            bool columnExist3 = false;
            bool columnExist4 = false;

            // One pass over the column names sets a flag for each wanted column; names are matched
            // with exact, case-sensitive Equals.
            for (int i = 0; i < tableSchema.Rows.Count; i++)
            {
                Console.Out.WriteLine(tableSchema.Rows[i]["name"].ToString());
                String key = tableSchema.Rows[i]["name"].ToString();
                if (key.Equals("goodsWarningQuantity"))
                {
                    columnExist1 = true;
                }
                if (key.Equals("goodsVipSelPrice"))
                {
                    columnExist2 = true;
                }

                if (key.Equals("goodsUnitStr"))
                {
                    columnExist3 = true;
                }

                if (key.Equals("priceEtcUpdateDatetime") )
                {
                    columnExist4 = true;
                }


            }

            // Each absent column is added separately; SQLite needs a non-null default to add a NOT
            // NULL column to a table with rows, which is why the float columns carry DEFAULT 0 and
            // existing rows receive 0.
            if (!columnExist1)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "ALTER TABLE tbl_GoodsInfo" + " ADD COLUMN goodsWarningQuantity float   NOT NULL   DEFAULT 0";
                cmd.ExecuteNonQuery();
            }
            if (!columnExist2)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "ALTER TABLE tbl_GoodsInfo" + " ADD COLUMN goodsVipSelPrice float   NOT NULL   DEFAULT 0";
                cmd.ExecuteNonQuery();
            }

            if (!columnExist3)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                // goodsUnitStr and priceEtcUpdateDatetime are nullable, so existing rows receive
                // NULL in them.
                cmd.CommandText = "ALTER TABLE tbl_GoodsInfo" + " ADD COLUMN goodsUnitStr [varchar](255) ";
                cmd.ExecuteNonQuery();
            }

            if (!columnExist4)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "ALTER TABLE tbl_GoodsInfo" + " ADD COLUMN priceEtcUpdateDatetime dateTime ";
                cmd.ExecuteNonQuery();
            }
        }

        private void updateTbl_OrderInfo(SQLiteConnection conn)
        {

            DataSet schema = new DataSet();


            // Same pattern for six order columns: four float amounts defaulting to 0, isModified
            // defaulting to '0', and a nullable vipId.
            string checkTable = "PRAGMA table_info(" + "tbl_OrderInfo" + ")";

            SQLiteDataAdapter adapter = new SQLiteDataAdapter();
            adapter.SelectCommand = new SQLiteCommand();
            adapter.SelectCommand.CommandText = checkTable;
            adapter.SelectCommand.Connection = conn;
            SQLiteCommandBuilder scb = new SQLiteCommandBuilder(adapter);
            adapter.Fill(schema);

            DataTable tableSchema = schema.Tables[0];
            bool columnExist1 = false;
            bool columnExist2 = false;
            bool columnExist3 = false;
            bool columnExist4 = false;
            bool columnExist5 = false;
            bool columnExist6 = false;
            for (int i = 0; i < tableSchema.Rows.Count; i++)
            {
                Console.Out.WriteLine(tableSchema.Rows[i]["name"].ToString());
                String key = tableSchema.Rows[i]["name"].ToString();
                if (key.Equals("discountedTotalPrice"))
                {
                    columnExist1 = true;
                }

                if (key.Equals("preferentialPrice"))
                {
                    columnExist2 = true;
                }

                if (key.Equals("oddChange"))
                {
                    columnExist3 = true;
                }

                if (key.Equals("cashReceipt"))
                {
                    columnExist4 = true;
                }
                if (key.Equals("isModified"))
                {
                    columnExist5 = true;
                }
                if (key.Equals("vipId"))
                {
                    columnExist6 = true;
                }


            }

            if (!columnExist1)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "ALTER TABLE tbl_OrderInfo" + " ADD COLUMN discountedTotalPrice float   NOT NULL   DEFAULT 0";
                cmd.ExecuteNonQuery();
            }

            if (!columnExist2)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "ALTER TABLE tbl_OrderInfo" + " ADD COLUMN preferentialPrice float   NOT NULL   DEFAULT 0";
                cmd.ExecuteNonQuery();
            }

            if (!columnExist3)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "ALTER TABLE tbl_OrderInfo" + " ADD COLUMN oddChange float   NOT NULL   DEFAULT 0";
                cmd.ExecuteNonQuery();
            }

            if (!columnExist4)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "ALTER TABLE tbl_OrderInfo" + " ADD COLUMN cashReceipt float   NOT NULL   DEFAULT 0";
                cmd.ExecuteNonQuery();
            }
            if (!columnExist5)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                // The character default '0' gives every existing order row the same isModified
                // value.
                cmd.CommandText = "ALTER TABLE tbl_OrderInfo" + " ADD COLUMN isModified char NOT NULL DEFAULT '0'";
                cmd.ExecuteNonQuery();
            }
            if (!columnExist6)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "ALTER TABLE tbl_OrderInfo" + " ADD COLUMN vipId [varchar](255)";
                cmd.ExecuteNonQuery();
            }
        }

        private void updateTbl_OrderDetailInfo(SQLiteConnection conn)
        {

            DataSet schema = new DataSet();


            // Same check for the order detail table: discountPrice defaults to 0 and isModified to
            // '0' on existing rows.
            string checkTable = "PRAGMA table_info(" + "tbl_OrderDetailInfo" + ")";

            SQLiteDataAdapter adapter = new SQLiteDataAdapter();
            adapter.SelectCommand = new SQLiteCommand();
            adapter.SelectCommand.CommandText = checkTable;
            adapter.SelectCommand.Connection = conn;
            SQLiteCommandBuilder scb = new SQLiteCommandBuilder(adapter);
            adapter.Fill(schema);

            DataTable tableSchema = schema.Tables[0];
            bool columnExist1 = false;
            bool columnExist2 = false;
             
            for (int i = 0; i < tableSchema.Rows.Count; i++)
            {
                Console.Out.WriteLine(tableSchema.Rows[i]["name"].ToString());
                String key = tableSchema.Rows[i]["name"].ToString();
                if (key.Equals("discountPrice"))
                {
                    columnExist1 = true;
                }

                if (key.Equals("isModified"))
                {
                    columnExist2 = true;
                }
             }

            if (!columnExist1)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "ALTER TABLE tbl_OrderDetailInfo" + " ADD COLUMN discountPrice float   NOT NULL   DEFAULT 0";
                cmd.ExecuteNonQuery();
            }

            if (!columnExist2)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = "ALTER TABLE tbl_OrderDetailInfo" + " ADD COLUMN isModified char NOT NULL DEFAULT '0'";
                cmd.ExecuteNonQuery();
            }
        }

        private void updateTbl_VirtualGoodsInfo(SQLiteConnection conn)
        {

            DataSet schema = new DataSet();


            // Only one column is checked here; on a database where CreateDBVirtualGoodsInfo has
            // just made the table, it is always absent and gets added right away.
            string checkTable = "PRAGMA table_info(" + "tbl_VirtualGoodsInfo" + ")";

            SQLiteDataAdapter adapter = new SQLiteDataAdapter();
            adapter.SelectCommand = new SQLiteCommand();
            adapter.SelectCommand.CommandText = checkTable;
            adapter.SelectCommand.Connection = conn;
            SQLiteCommandBuilder scb = new SQLiteCommandBuilder(adapter);
            adapter.Fill(schema);

            DataTable tableSchema = schema.Tables[0];
            bool columnExist = false;

            for (int i = 0; i < tableSchema.Rows.Count; i++)
            {
                Console.Out.WriteLine(tableSchema.Rows[i]["name"].ToString());
                String key = tableSchema.Rows[i]["name"].ToString();
                if (key.Equals("virtualGoodsVipSelPrice"))
                {
                    columnExist = true;
                }

            }

            if (!columnExist)
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = @"ALTER TABLE tbl_VirtualGoodsInfo ADD COLUMN virtualGoodsVipSelPrice float   NOT NULL   DEFAULT 0";
                cmd.ExecuteNonQuery();
            }

        }

        private void sync_progress_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void DoSetPassWord()
        {

            UpdateProgress(new string[] { "3", "登录绑定。" });

            // Binding runs on a Task because it writes to the database; its result comes back to
            // the UI thread in SetPasswordFunc.
            Task task = new Task(() =>
            {
                SavePasswordTask(phoneNum, password);
            });

            task.Start();
        }

        private void SavePasswordTask(String phoneNum, String password)
        {
            // msg is a one-element array handed to UpdatePasswordInfo; whatever its first slot
            // holds when the task ends is passed to SetPasswordFunc, null if nothing wrote to it.
            String[] msg = new String[1];
            int ret = 0;

            try
            {

                // These three values come from Utils' temporary store and are written to the
                // config table; CopyCfgToDb later finds SHOP_ID there and skips its copy from the
                // app configuration.
                String shopId = Utils.GetTmpVal("SHOP_ID");
                String serialNumber = Utils.GetTmpVal("TABLET_SERIALN_NUMBER");

                String phone = Utils.GetTmpVal("PHONE_NUM");

                // 本地存储服务器端密码
                caldeLixDao.UpdateCfgInfo("SHOP_ID", shopId);
                caldeLixDao.UpdateCfgInfo("TABLET_SERIALN_NUMBER", serialNumber);
                caldeLixDao.UpdateCfgInfo("PHONE_NUM", phone);
                caldeLixDao.UpdatePasswordInfo(phoneNum, password, msg);
            }
            catch (Exception ex)
            {
                // Any exception from the four dao calls gives -1; calls that had already succeeded
                // are not undone.
                ret = -1;
            }

            Application.Current.Dispatcher.Invoke(
            DispatcherPriority.Normal,
            new DelFunc(SetPasswordFunc), ret, msg[0]);

        }


        /** 首次绑定的主程序界面调用 */
        public void SetPasswordFunc(int ret, String msg)
        {
            if (ret == -1)
            {
                ParentWindow.ShowMessage("初始化密码失败，请重试。[" + msg + "]", 2);

                if (pageFinishProc != null)
                    pageFinishProc(Consts.PAGE_ID.PID_SET_PASSWORD_RETRY);
            }
            else
            {

                // On success the phone number is kept in the local store and the flow moves to the
                // version check, the same next step as a successful login.
                Utils.SetLocalVal("PHONE_NUM", phoneNum);
                this.stepCheckNeedUpdate();

            }

        }

        private void DoLoginTask()
        {

            UpdateProgress(new string[] { "3", "登录验证。" });

            // The password check touches the database, so it runs on a Task and returns its result
            // through LoginFunc.
            Task task = new Task(() =>
            {
                LoginTask(password, phoneNum);
            });

            task.Start();
        }

        private void LoginTask(String password, String phoneNum)
        {


            // Runs before the lookup so that, when the config table has no SHOP_ID yet, settings
            // from the app configuration are already in the database.
            CopyCfgToDb();
            
			// 取得本地登录界面的密码
            bool success = false;
            try
            {
                String passwordLocal = caldeLixDao.GetPasswordInfo(phoneNum);
                // A null entered password throws here and is caught, leaving success false; if the
                // dao returns null for the stored password, Equals also gives false.
                success = password.Equals(passwordLocal);
            }
            catch (Exception ex)
            {
                // Errors are only written through ShowDebug; the user then sees the same wrong
                // phone or password message as for a mismatch.
                Utils.ShowDebug(ex.Message);
            }

            Application.Current.Dispatcher.Invoke(
            DispatcherPriority.Normal,
            new DelLoginFunc(LoginFunc), success, phoneNum);

        }
        /// <summary>
        /// Copies a fixed list of settings from the app configuration into the config table, only
        /// when that table has no SHOP_ID; once SHOP_ID is present the whole copy is skipped, so
        /// later edits to the app configuration do not reach the table by this path.
        /// </summary>
        private void CopyCfgToDb()
		{
			String shopId = caldeLixDao.GetConfigInfo("SHOP_ID");
			if( String.IsNullOrEmpty(shopId))
			{
				caldeLixDao.UpdateCfgInfo("SHOP_ID", Utils.getAppCfg("SHOP_ID"));
				caldeLixDao.UpdateCfgInfo("TABLET_SERIALN_NUMBER", Utils.getAppCfg("TABLET_SERIALN_NUMBER"));
				caldeLixDao.UpdateCfgInfo("LAST_UPLOAD_SYN_TIME", Utils.getAppCfg("LAST_UPLOAD_SYN_TIME"));
				caldeLixDao.UpdateCfgInfo("LAST_DOWNLOAD_SYN_TIME", Utils.getAppCfg("LAST_DOWNLOAD_SYN_TIME"));
				caldeLixDao.UpdateCfgInfo("KEY_LABEL_TEMPLATE", Utils.getAppCfg("KEY_LABEL_TEMPLATE"));
				caldeLixDao.UpdateCfgInfo("PHONE_NUM", Utils.getAppCfg("PHONE_NUM"));
	            
	            // POS设定
				caldeLixDao.UpdateCfgInfo("KEY_ORDER_NO_DATE", Utils.getAppCfg("KEY_ORDER_NO_DATE"));
				caldeLixDao.UpdateCfgInfo("KEY_ORDER_NO_SEQ", Utils.getAppCfg("KEY_ORDER_NO_SEQ"));
				caldeLixDao.UpdateCfgInfo("KEY_LABEL_TEMPLATE", Utils.getAppCfg("KEY_LABEL_TEMPLATE"));
				caldeLixDao.UpdateCfgInfo("KEY_LABEL_V_OFFSET", Utils.getAppCfg("KEY_LABEL_V_OFFSET"));
				caldeLixDao.UpdateCfgInfo("KEY_LABEL_H_OFFSET", Utils.getAppCfg("KEY_LABEL_H_OFFSET"));
				caldeLixDao.UpdateCfgInfo(Utils.SET_KEY_WEIGHT_TYPE, Utils.getAppCfg(Utils.SET_KEY_WEIGHT_TYPE));
				caldeLixDao.UpdateCfgInfo(Utils.SET_KEY_WEIGHT_COM_PORT, Utils.getAppCfg(Utils.SET_KEY_WEIGHT_COM_PORT));
				caldeLixDao.UpdateCfgInfo(Utils.KEY_WEIGHT_IP_ADDRESS, Utils.getAppCfg(Utils.KEY_WEIGHT_IP_ADDRESS));
				caldeLixDao.UpdateCfgInfo(Utils.SET_KEY_CUR_ORDER_ID, Utils.getAppCfg(Utils.SET_KEY_CUR_ORDER_ID));
				caldeLixDao.UpdateCfgInfo(Utils.SET_KEY_TICKET_TYPE, Utils.getAppCfg(Utils.SET_KEY_TICKET_TYPE));
				caldeLixDao.UpdateCfgInfo(Utils.SET_KEY_TICKET_COM_PORT, Utils.getAppCfg(Utils.SET_KEY_TICKET_COM_PORT));
				caldeLixDao.UpdateCfgInfo(Utils.SET_KEY_TICKET_PRINTER_NAME, Utils.getAppCfg(Utils.SET_KEY_TICKET_PRINTER_NAME));
	           	caldeLixDao.UpdateCfgInfo(Utils.SET_KEY_TICKET_PARALLEL_PORT, Utils.getAppCfg(Utils.SET_KEY_TICKET_PARALLEL_PORT));
				caldeLixDao.UpdateCfgInfo(Utils.SET_KEY_GUEST_DISPLAY_COM_PORT, Utils.getAppCfg(Utils.SET_KEY_GUEST_DISPLAY_COM_PORT));
				
			}
		}
        public void LoginFunc(bool success, String phoneNum)
        {

            if (success)
            {
                // The phone number goes into both stores; the download methods read it from the
                // temporary store to look up the user after syncing.
                Utils.SetTmpVal("PHONE_NUM", phoneNum);

                Utils.SetLocalVal("PHONE_NUM", phoneNum);
                this.stepCheckNeedUpdate();


            }
            else
            {

                ParentWindow.ShowMessage("登录失败， 手机号或者密码错误。", 2);

                if (pageFinishProc != null)
                    pageFinishProc(Consts.PAGE_ID.PID_PASSWORD_LOGIN_RETRY);
            }

        }
        /**下载店铺资料 */
        private void downloadShop()
        {
            UpdateProgress(new string[] { "10", "准备开始同步。" });

            String shopId = Utils.GetLocalVal("SHOP_ID");
            String phone = Utils.GetTmpVal("PHONE_NUM");
            String serialNumber = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");
            String lastDownloadSynTime = Utils.GetLocalVal("LAST_DOWNLOAD_SYN_TIME");

            Utils.ShowDebug("shopId " + shopId);
            Utils.ShowDebug("phone " + phone);
            Utils.ShowDebug("tabletSerialnNumber " + serialNumber);
            Utils.ShowDebug("lastDownloadSynTime " + lastDownloadSynTime);

            // This path uses RestSharp's callback-based ExecuteAsync; downloadShopByFile sends the
            // same request and fetches it synchronously.
            var client = new RestClient(Consts.HOST);



            LikeRequest req = new LikeRequest("/likeServer/cashier/downloadShopInfo/{shopid}", Method.GET);

            // With no stored last download time the request sends initShopFlg=1 and no time;
            // otherwise it sends initShopFlg=0 plus the stored time, and the same test chooses the
            // flag given to SaveShopInfo below.
            if (String.IsNullOrEmpty(lastDownloadSynTime))
            {
                req.AddParameter("initShopFlg", "1");
            }
            else
            {
                req.AddParameter("initShopFlg", "0");
                req.AddParameter("lastDownloadSynTime", lastDownloadSynTime);
            }

            req.AddParameter("tabletSerialnNumber", serialNumber);
            // Fills the {shopid} placeholder in the resource path with the locally stored shop id.
            req.AddUrlSegment("shopid", shopId);
            req.AddHeader("Content-Type", "application/json; charset=utf-8");
            req.AddHeader("Accept", "application/json");

            UpdateProgress(new string[] { "10", "正在向服务器发起同步请求。" });

            // ExecuteAsync returns at once; all remaining work happens in this callback, which
            // updates the UI only through the dispatcher.
            client.ExecuteAsync<DownloadShopInfoRes>(req, (response) =>
            {
                // One array is reused for every progress call in this callback; that works because
                // Dispatcher.Invoke is synchronous, so SyncFunc has read the values before they
                // are overwritten.
                String[] updateArgs = new String[] { "40", "数据下载完毕，正准备更新。" };
                Application.Current.Dispatcher.Invoke(
         DispatcherPriority.Normal,
         new DeleSycFunc(SyncFunc), updateArgs);


                DownloadShopInfoRes resX = response.Data;
                bool syncFailed = false;

                try
                {

                    if (resX != null && resX.goodsInfoList != null)
                    {
                        int total = resX.goodsInfoList.Count();

                        if (total > 1000)
                        {
                            // The loop runs total/1000 times with integer division, and each pass
                            // inserts the first 1000 rows and then removes them, so the next slice
                            // is at the front again. For total 2500: i=0 shows 40 and "0/2500",
                            // i=1 shows 40+40000/2500=56 and "1000/2500", then 500 remain for the
                            // final insert.
                            for (int i = 0; i < total / 1000; i++)
                            {
                                updateArgs[0] = (40 + (40 * i * 1000) / total) + "";
                                updateArgs[1] = "正在更新本地数据。" + i * 1000 + "/" + total;

                                Application.Current.Dispatcher.Invoke(
              DispatcherPriority.Normal,
              new DeleSycFunc(SyncFunc), updateArgs);

                                caldeLixDao.BulkInsert(resX.goodsInfoList, i, 1000);

                                resX.goodsInfoList.RemoveRange(0, 1000);

                            }

                        }

                        // With 1000 rows or fewer the loop is skipped and all rows are inserted
                        // here at 80; with an exact multiple above 1000, such as 2000, nothing
                        // remains, this block is skipped and the last progress shown is 60.
                        if (resX.goodsInfoList.Count > 0)
                        {

                            updateArgs[0] = "80";
                            updateArgs[1] = "正在更新本地数据。" + total + "/" + total;
                            Application.Current.Dispatcher.Invoke(
             DispatcherPriority.Normal,
             new DeleSycFunc(SyncFunc), updateArgs);

                            caldeLixDao.BulkInsert(resX.goodsInfoList);
                        }

                    }

                    if (String.IsNullOrEmpty(lastDownloadSynTime))
                    {
                        caldeLixDao.SaveShopInfo(resX, true);
                    }
                    else
                    {
                        caldeLixDao.SaveShopInfo(resX, false);
                    }
                }
                catch (Exception ex)
                {
                    syncFailed = true;
                    Utils.ShowDebug(ex.Message);
                }

                // Progress 90 is sent whether or not the update failed, and SyncFunc treats 90 as
                // the cue to preload, so the flow reaches the main page even after a failed sync;
                // only the text differs.
                updateArgs[0] = "90";
                updateArgs[1] = syncFailed ? "数据更新失败。" : "数据更新成功。";

                //erase cached temporary table
                caldeLixDao.BulkDelGoodsInfo(shopId);

                // This runs after the sync whatever its outcome, using the phone from the
                // temporary store and the local shop id.
                tbl_UserInfo userInfo = caldeLixDao.GetUserInfo(phone, shopId);
                // 本地没有该用户时也重建权限（无角色即无权限），主窗口不会拿到空的或上一个用户的权限
                App.permissionManager = PERMISSION.Create(shopId, userInfo != null ? userInfo.userRole : null);
                // USER_ID and USER_NM are written only when the user is found; otherwise this code
                // leaves them unwritten.
                if (userInfo != null)
                {
                    tbl_PersonInfo personInfo = caldeLixDao.GetPersonInfo(userInfo.personId);
                    Utils.SetTmpVal("USER_ID", userInfo.userId);
                    Utils.SetTmpVal("USER_NM", personInfo.personName);
                }

                Application.Current.Dispatcher.Invoke(
         DispatcherPriority.Normal,
         new DeleSycFunc(SyncFunc), updateArgs);
              

            });

        }

        /** 下载到文件，然后去读文件*/
        private void downloadShopByFile() 
        {
            // Same request as downloadShop, but the body is fetched synchronously inside the
            // LikeTask work function, and every progress update goes through UpdateProgressSync to
            // reach the UI thread.
            this.UpdateProgressSync(new String[] { "10", "准备开始同步。" });

            new LikeTask(
                () =>
                {
                    try
                    {

                        String shopId = Utils.GetLocalVal("SHOP_ID");
                        String phone = Utils.GetTmpVal("PHONE_NUM");
                        String serialNumber = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");
                        String lastDownloadSynTime = Utils.GetLocalVal("LAST_DOWNLOAD_SYN_TIME");



                        var client = new RestClient(Consts.HOST);


                        LikeRequest req = new LikeRequest("/likeServer/cashier/downloadShopInfo/{shopid}", Method.GET);

                        if (String.IsNullOrEmpty(lastDownloadSynTime))
                        {
                            req.AddParameter("initShopFlg", "1");
                        }
                        else
                        {
                            req.AddParameter("initShopFlg", "0");
                            req.AddParameter("lastDownloadSynTime", lastDownloadSynTime);
                        }

                        req.AddParameter("tabletSerialnNumber", serialNumber);
                        req.AddUrlSegment("shopid", shopId);
                        req.AddHeader("Content-Type", "application/json; charset=utf-8");
                        req.AddHeader("Accept", "application/json");

                        byte[] response = client.DownloadData(req);
                        bool syncFailed = false;

              

                        try
                        {
                            // The body passes through a file in the working directory;
                            // File.ReadAllText reads it as UTF-8 unless a byte order mark says
                            // otherwise. If deserialising throws, the delete is skipped and the
                            // file stays until FileMode.Create overwrites it on the next run.
                            FileStream output = new FileStream("tmp_sync_file.dat", FileMode.Create, FileAccess.Write);
                            output.Write(response, 0, response.Length);
                            output.Close();
                            String strData = File.ReadAllText("tmp_sync_file.dat");

                            DownloadShopInfoResEx resX = (DownloadShopInfoResEx)RestSharp.SimpleJson.DeserializeObject(strData, typeof(DownloadShopInfoResEx));
                            File.Delete("tmp_sync_file.dat");
                            if (resX != null && resX.goodsInfoList != null)
                            {
                                int total = resX.goodsInfoList.Count();

                                if (total > 1000)
                                {
                                    // Same 1000-row chunking and progress formula as downloadShop,
                                    // with a new array for each call.
                                    for (int i = 0; i < total / 1000; i++)
                                    {
                                        String[] updateArgs = new String[] { (40 + (40 * i * 1000) / total) + "",
                                "正在更新本地数据。" + i * 1000 + "/" + total
                                };

                                        UpdateProgressSync(updateArgs);
                                        caldeLixDao.BulkInsert(resX.goodsInfoList, i, 1000);

                                        resX.goodsInfoList.RemoveRange(0, 1000);

                                    }

                                }

                                if (resX.goodsInfoList.Count > 0)
                                {

                                    UpdateProgressSync(new String[] { "80", 
                                "正在更新本地数据。" + total + "/" + total } );

                                    caldeLixDao.BulkInsert(resX.goodsInfoList);
                                }

                            }

                            // Unlike downloadShop, SaveShopInfo receives only the response here,
                            // without the first-load flag.
                            caldeLixDao.SaveShopInfo(resX);
                        }
                        catch (Exception ex)
                        {
                            syncFailed = true;
                            Utils.ShowDebug(ex.Message);
                        }
                        //erase cached temporary table
                        caldeLixDao.BulkDelGoodsInfo(shopId);

                        tbl_UserInfo userInfo = caldeLixDao.GetUserInfo(phone, shopId);
                        // 本地没有该用户时也重建权限（无角色即无权限），主窗口不会拿到空的或上一个用户的权限
                        App.permissionManager = PERMISSION.Create(shopId, userInfo != null ? userInfo.userRole : null);
                        if (userInfo != null)
                        {
                            tbl_PersonInfo personInfo = caldeLixDao.GetPersonInfo(userInfo.personId);
                            Utils.SetTmpVal("USER_ID", userInfo.userId);
                            Utils.SetTmpVal("USER_NM", personInfo.personName);
                        }

                        UpdateProgressSync(new String[] { "90", syncFailed ? "数据更新失败。" : "数据更新成功。"});


                    }
                    catch (Exception ex)
                    {
                        // This outer catch covers failures outside the inner try, such as the
                        // download itself; it still sends 90, so preloading starts on this path
                        // too.
                        Utils.ShowDebug(ex.Message);
                        UpdateProgressSync(new String[] { "90", "数据更新失败。" });
                    }
                    // The work function returns null and the completion callback does nothing; all
                    // results leave through side effects and progress calls.
                    return null; 

                },
                (ret) =>
                {
                    return;

                }

                ).RunObj();
        }

        private void UpdateProgressSync( String[] progressData)
        {
           // Invoke blocks the caller until SyncFunc has run, so progress steps appear in the
           // order they are sent.
           Application.Current.Dispatcher.Invoke(
                         DispatcherPriority.Normal,
                         new DeleSycFunc(SyncFunc), progressData);

        }

        private void UpdateProgress(String[] progressData)
        {

            // Int32.Parse throws on non-numeric text; every caller here passes a digit string.
            this.sync_progress.Value = Int32.Parse(progressData[0]);
            this.sync_progress_txt.Text = progressData[1];
        }

        /** 同步的主程序界面调用 */
        public void SyncFunc(String[] obj)
        {
            this.UpdateProgress(obj);

            // Only the exact string "90" starts the preload; the preload's own 90 goes through
            // LoadingFunc and the int overload, so it does not start a second one.
            if (obj[0].Equals("90"))
            {
                DoPreLoad();
            }
        }


        private void stepCheckNeedUpdate()
        {
            UpdateProgress(new string[] { "5", "正在检查新版本。" });

            // The download writes update.json to the working directory, and its completion event
            // drives the next step; this method returns right after starting it.
            WebClient client = new WebClient();

            Uri uri = Consts.uriUpdate;
            client.DownloadFileCompleted += UpdateDownloadCompletedCallback;
            client.DownloadFileAsync(uri, "update.json");

        }

        /// <summary>
        /// WebClient raises this event on the context that started the download, here the UI
        /// thread, which is why UpdateConfirm can open a modal dialog directly.
        /// </summary>
        private void UpdateDownloadCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {    
           try
             {
            // A cancelled or failed download skips the version check and goes straight to the
            // file-based shop download.
            if (!e.Cancelled && e.Error == null)
            {

                    String strData = System.IO.File.ReadAllText("update.json");
                    updateInfo = (UpdateInfo)RestSharp.SimpleJson.DeserializeObject(strData, typeof(UpdateInfo));


                // A newer remote edition asks the user; an equal or older one syncs. A null
                // updateInfo or any error in reading or comparing lands in the catch, which syncs
                // with downloadShop instead of downloadShopByFile.
                if (Utils.GetIntEdition("caldelix.exe") < Utils.GetIntEditionStr(updateInfo.ver))
                {
                    UpdateConfirm();

                }
                else
                {
                   this.downloadShopByFile();
                }


            }
            else
            {
              this.downloadShopByFile();

            }
       }
           catch (Exception ex1)
           {
               System.Console.Out.WriteLine(ex1.Message);
                this.downloadShop();
           }
        }

        /// <summary>
        /// ShowDialog blocks until the dialog closes. False syncs with downloadShop; true starts
        /// CaldeLixRepair and shuts the application down without syncing; if the result has no
        /// value, neither branch runs and the sequence stops here.
        /// </summary>
        private void UpdateConfirm()
        {
            bool updateNow = true;
            ConfirmDialogWindow updateDlg = new ConfirmDialogWindow("发现新版本，确定更新吗");
            updateDlg.Owner = ParentWindow;
            bool? blResultYesNo = updateDlg.ShowDialog();

            if (blResultYesNo.HasValue)
            {
                bool confirmed = blResultYesNo.GetValueOrDefault();
                if (!confirmed)
                {
                    // update later
                   this.downloadShop();
                }
                else
                    if (confirmed == updateNow)
                    {
                        // update ok
                        Process.Start("CaldeLixRepair");
                        Application.Current.Shutdown();
                    }
            }

        }



        private void DoPreLoad()
        {



            // The preload runs on a Task so its database calls and sleeps do not block the UI
            // thread.
            Task task = new Task(() =>
            {
                preLoad();
            });

            task.Start();
        }


        private void preLoad()
        {
            String shopId  = Utils.GetLocalVal("SHOP_ID");

            // Fills App's static fields with the shop's class list and the full person and user
            // lists before the page reports 100.
            App.gClassInfoList = caldeLixDao.GetClassInfoList(shopId);

            App.gTbl_PersonInfo = caldeLixDao.GetPersonInfoList(); 
            App.gTbl_UserInfo = caldeLixDao.GetUserInfoList(); 


            Application.Current.Dispatcher.Invoke(
           DispatcherPriority.Normal,
           new DeleLoadingFunc(LoadingFunc), 90, "正在载入程序...");

            // Each 100 ms pause separates the dispatched steps 90, 94, 96, 98 and 100, so each
            // value shows before the next; the dao calls between them run on this task.
            Thread.Sleep(100);
            Application.Current.Dispatcher.Invoke(
           DispatcherPriority.Normal,
           new DeleLoadingFunc(LoadingFunc), 94, "正在载入程序...");
            Thread.Sleep(100);
            caldeLixDao.CountOrderDetail();

            Application.Current.Dispatcher.Invoke(
           DispatcherPriority.Normal,
           new DeleLoadingFunc(LoadingFunc), 96, "正在载入程序...");
            Thread.Sleep(100);
            caldeLixDao.CountGoodsInfo();

            Application.Current.Dispatcher.Invoke(
           DispatcherPriority.Normal,
           new DeleLoadingFunc(LoadingFunc), 98, "正在载入程序...");
            Thread.Sleep(100);
            Boolean exist =  caldeLixDao.ScanBarcode("1234567890123", "000001") != null;

            // Sending 100 makes LoadingFunc call pageFinishProc with PID_SYNC, which leaves this
            // page; nothing follows it in the sequence.
            Application.Current.Dispatcher.Invoke(
           DispatcherPriority.Normal,
           new DeleLoadingFunc(LoadingFunc), 100, "正在载入程序...");
        }


        private void UpdateProgress(int step, String msg)
        {
            this.sync_progress.Value = step;
            this.sync_progress_txt.Text = msg;
        }

        public void LoadingFunc(int step,  String msg)
        {
            this.UpdateProgress(step, msg);

            // Only step 100 leaves the page; every lower step just moves the bar and text.
            if (step == 100)
            {
                // redirect to main pagewindow
                if (pageFinishProc != null)
                    pageFinishProc(Consts.PAGE_ID.PID_SYNC);
            }
        }

        /// <summary>
        /// Each delegate matches the signature of one UI-thread callback so it can be passed to
        /// Dispatcher.Invoke with its arguments; the number and types of those arguments must
        /// match, or Invoke throws at run time.
        /// </summary>
        public delegate void DelCheckDBFunc();
        public delegate void DelFunc(int ret, String msg);
        public delegate void DelLoginFunc(bool success, String phoneNum);
        public delegate void DeleLoadingFunc(int step, String msg);
        public delegate void DeleSycFunc(String[] obj);
    }
}
