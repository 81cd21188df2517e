using FenveZa.Parameters.ExtensionMethods;

namespace FenveZa.Parameters.Serializer
{
    /// <summary>
    /// The default differences block of a parameter database, read for one drive mode, region and
    /// voltage rating. The block starts with one 2-byte pointer per mode (the region table is
    /// indexed by region * modes + mode from the same start); each pointer, relative to the block,
    /// leads to a count of basic blocks followed by one start index per voltage rating plus one
    /// end index, then the 6-byte blocks themselves (a menu/parameter key with the menu in the
    /// high byte, and a 4-byte default). The mode table is searched first and then the region
    /// table, and a later match overwrites an earlier one.
    /// </summary>
    internal class DefaultDifferencesTable
    {
        private readonly byte[] _database;
        private readonly int _mode;
        private readonly int _numberOfModes;
        private readonly int _numberOfVoltageRatings;
        private readonly int _region;
        private readonly ushort _tableOffset;
        private readonly int _voltage;

        public DefaultDifferencesTable(byte[] database, ushort tableOffset, int numberOfModes, int numberOfVoltageRatings,
            int mode, int region, int voltage)
        {
            _database = database;
            _tableOffset = tableOffset;
            _numberOfModes = numberOfModes;
            _numberOfVoltageRatings = numberOfVoltageRatings;
            _mode = mode;
            _region = region;
            _voltage = voltage;
        }

        /// <summary>
        /// The raw default the table gives the parameter, or null when it gives none.
        /// </summary>
        public uint? GetDefaultDifference(int menu, int parameter)
        {
            int menuParamKey = (menu << 8) + parameter;
            uint? result = null;

            for (int step = 0; step < 2; step++)
            {
                ushort pointer = step == 0 ? _database.ReadUInt16(_tableOffset, _mode * 2)
                    : _database.ReadUInt16(_tableOffset, ((_region * _numberOfModes) + _mode) * 2);

                if (pointer == 0)
                {
                    continue;
                }

                for (int step2 = 0; step2 < 2; step2++)
                {
                    int numBlocks;
                    int blockBaseOffset = pointer + _numberOfVoltageRatings + 1;

                    if (step2 == 0)
                    {
                        numBlocks = _database.ReadByte(_tableOffset, pointer);
                    }
                    else
                    {
                        byte voltBlockStart = _database.ReadByte(_tableOffset, pointer + _voltage);
                        numBlocks = _database.ReadByte(_tableOffset, pointer + _voltage + 1) - voltBlockStart;
                        blockBaseOffset += voltBlockStart * 6;
                    }

                    for (int i = 0; i < numBlocks; i++)
                    {
                        if (menuParamKey == _database.ReadUInt16(_tableOffset, blockBaseOffset + (i * 6)))
                        {
                            result = _database.ReadUInt32(_tableOffset, blockBaseOffset + (i * 6) + 2);
                            break;
                        }
                    }
                }
            }

            return result;
        }
    }
}
