/*
 * A named list type for transfer result items that adds no members.
 */
using System.Collections.Generic;

namespace FenveZa.Transfers {
    public class TransferResultItemList : List<TransferResultItem> {
    }
}
