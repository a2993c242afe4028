/*
 * Creates one InitShopModel and exposes two commands whose execute actions are that model's Copy
 * and InitShop methods.
 */
using CaldeLix.model;

namespace CaldeLix.modelv
{
    class InitShopViewModel
    {
        public DelegateCommand CopyCmd { get; set; }
        public InitShopModel model { get; set; }
        public DelegateCommand RequestInitShopCmd { get; set; }
        public InitShopViewModel()
        {
            model = new InitShopModel();
            CopyCmd = new DelegateCommand();
            // Runs after the model is built, so each command calls this same instance.
            CopyCmd.ExecuteCommand = model.Copy;
            RequestInitShopCmd = new DelegateCommand();
            RequestInitShopCmd.ExecuteCommand = model.InitShop;
        }
    }
}
