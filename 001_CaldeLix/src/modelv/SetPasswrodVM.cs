/*
 * View model that creates a fresh SetPasswordM and exposes it as its model.
 */
using CaldeLix.model;

namespace CaldeLix.modelv
{
    class SetPasswrodVM
    {
        public SetPasswordM model { get; set; }
        public SetPasswrodVM()
        {
            model = new SetPasswordM();
        }
    }
}
