/*
 * Wraps a ConfirmModel, created in the constructor, as a binding source.
 */
using CaldeLix.model;

namespace CaldeLix.modelv
{
    class ConfirmViewModel
    {
        public ConfirmModel model { get; set; }

        public ConfirmViewModel()
        {
            model = new ConfirmModel();
        }
    }
}
