/*
 * Creates one SettingPluWeightM and exposes it as model for binding.
 */
namespace CaldeLix.modelv
{
    public class SettingPluWeightVM
    {
        public SettingPluWeightM model { get; set; }
        public SettingPluWeightVM()
        {
            model = new SettingPluWeightM();
        }
    }
}
