/*
 * A plain List of TransferResultItem, used as the type of ITransferJob.TransferResultList.
 */
using System.Collections.Generic;

namespace FenveZa.Services.Transfer
{
    public class TransferResultItemList : List<TransferResultItem>
    {
    }
}
