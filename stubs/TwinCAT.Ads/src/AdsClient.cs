// Stand-in for TwinCAT.Ads.AdsClient (Beckhoff TwinCAT.Ads, not served). There is no ADS router:
// Connect always throws, and any read made without a connection fails with ClientPortNotOpen.
namespace TwinCAT.Ads
{
    using System;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    public class AdsClient : IDisposable
    {
        /// <summary>
        /// Timeout is only stored here and never applied, unlike TwinCAT.Ads, where it bounds each
        /// ADS request.
        /// </summary>
        public int Timeout { get; set; }

        public void Connect(string netId, int port)
        {
            Connect(new AmsAddress(netId, port));
        }

        public void Connect(AmsAddress address)
        {
            throw new InvalidOperationException("No TwinCAT ADS router is available to connect to " + address + ".");
        }

        public void Connect(AmsNetId netId, int port)
        {
            Connect(netId.ToString(), port);
        }

        /// <summary>Nothing is ever connected, so there is nothing to drop.</summary>
        public bool Disconnect() => false;

        public AdsErrorCode TryReadState(out StateInfo state)
        {
            state = default(StateInfo);
            return AdsErrorCode.ClientPortNotOpen;
        }

        public T ReadAny<T>(uint indexGroup, uint indexOffset) => throw NotConnected();

        public string ReadAnyString(uint indexGroup, uint indexOffset, int length, Encoding encoding) => throw NotConnected();

        public int Read(uint indexGroup, uint indexOffset, Memory<byte> readBuffer) => throw NotConnected();

        public Task<ResultValue<T>> ReadAnyAsync<T>(uint indexGroup, uint indexOffset, int[] args, CancellationToken cancel)
            => Task.FromResult(new ResultValue<T>(AdsErrorCode.ClientPortNotOpen, default(T)));

        public Task<ResultAnyValue> ReadAnyStringAsync(uint indexGroup, uint indexOffset, int length, Encoding encoding, CancellationToken cancel)
            => Task.FromResult(new ResultAnyValue(AdsErrorCode.ClientPortNotOpen, null));

        public Task<ResultRead> ReadAsync(uint indexGroup, uint indexOffset, Memory<byte> readBuffer, CancellationToken cancel)
            => Task.FromResult(new ResultRead(AdsErrorCode.ClientPortNotOpen, 0));

        public Task<ResultWrite> WriteAsync(uint indexGroup, uint indexOffset, ReadOnlyMemory<byte> writeBuffer, CancellationToken cancel)
            => Task.FromResult(new ResultWrite(AdsErrorCode.ClientPortNotOpen));

        public Task<ResultReadWrite> ReadWriteAsync(uint indexGroup, uint indexOffset, Memory<byte> readBuffer, ReadOnlyMemory<byte> writeBuffer, CancellationToken cancel)
            => Task.FromResult(new ResultReadWrite(AdsErrorCode.ClientPortNotOpen, 0));

        public void Dispose()
        {
        }

        private static Exception NotConnected() => new InvalidOperationException("The ADS client is not connected.");
    }
}
