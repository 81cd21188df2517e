/*
 * A compound job whose Start runs the inherited sequential behaviour unchanged.
 */
namespace FenveZa.Services.Transfer.TransferManager
{
    public class CustomMenuUploadJob : CompoundJob
    {
        public override bool Start()
        {
            return base.Start();
        }
    }
}
