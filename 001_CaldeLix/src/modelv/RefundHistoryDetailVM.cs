/*
 * Gives a view a model property holding a newly created RefundHistoryDetailM.
 */
using CaldeLix.model;

namespace CaldeLix.modelv
{
    class RefundHistoryDetailVM
    {
        public RefundHistoryDetailM model { get; set; }

        public RefundHistoryDetailVM() { this.model = new RefundHistoryDetailM(); }
    }
}
