// Stand-in for FTDI's managed D2XX driver wrapper (FTD2XX_NET), which no package registry serves.
// It holds only the members that ComUtilV3/ComV3 call. No FTDI device exists here: it reports
// no devices and fails to open one; every other call answers "device not opened".
namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS { FT_OK, FT_INVALID_HANDLE, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED }
        public enum FT_DATA_BITS : byte { FT_BITS_7 = 7, FT_BITS_8 = 8 }
        public enum FT_STOP_BITS : byte { FT_STOP_BITS_1 = 0, FT_STOP_BITS_2 = 2 }
        public enum FT_PARITY : byte { FT_PARITY_NONE, FT_PARITY_ODD, FT_PARITY_EVEN }
        public enum FT_FLOW_CONTROL : ushort { FT_FLOW_NONE = 0x0000 }

        public class FT_DEVICE_INFO_NODE
        {
            public string Description = "";
        }

        public bool IsOpen { get; private set; }

        public FT_STATUS GetNumberOfDevices(ref uint devcount) { devcount = 0; return FT_STATUS.FT_OK; }
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist) { return FT_STATUS.FT_OK; }
        public FT_STATUS OpenByDescription(string description) { return FT_STATUS.FT_DEVICE_NOT_FOUND; }
        public FT_STATUS Close() { IsOpen = false; return FT_STATUS.FT_OK; }
        public FT_STATUS SetBaudRate(uint baudRate) { return Status(); }
        public FT_STATUS SetTimeouts(uint readTimeout, uint writeTimeout) { return Status(); }
        public FT_STATUS SetDataCharacteristics(FT_DATA_BITS dataBits, FT_STOP_BITS stopBits, FT_PARITY parity) { return Status(); }
        public FT_STATUS SetFlowControl(FT_FLOW_CONTROL flowControl, byte xon, byte xoff) { return Status(); }
        public FT_STATUS SetDTR(bool enable) { return Status(); }
        public FT_STATUS SetRTS(bool enable) { return Status(); }
        public FT_STATUS GetRxBytesAvailable(ref uint rxQueue) { rxQueue = 0; return Status(); }
        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead) { numBytesRead = 0; return Status(); }
        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten) { numBytesWritten = 0; return Status(); }

        FT_STATUS Status() { return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED; }
    }
}
