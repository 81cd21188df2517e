using System.Collections.Generic;
using System.Linq;
using FenveZa.Parameters.ExtensionMethods;
using FenveZa.Parameters.Internal;

namespace FenveZa.Parameters.Serializer
{
    /// <summary>
    /// A core menu customisation database: a count byte, then a 2-byte offset per table. A table
    /// holds its type (1 byte, <see cref="CoreMenuCustomisationType"/>), the hardware id it is
    /// for (2 bytes), version (2), CRC (4) and an entry count (2), then 22-byte entries: menu,
    /// parameter, mode, region and voltage rating (1 byte each, 0xFF for any), a flags byte
    /// (bit 0 default, 1 minimum, 2 maximum, 3 value mask, 4 visibility given, 5 visible) and the
    /// default, minimum, maximum and mask (4 bytes each). Derivative tables always apply; the
    /// others apply when their id is the active id of their kind of hardware.
    /// </summary>
    internal class CoreMenuCustomisationTables
    {
        private const byte Any = 0xFF;
        private const int EntrySize = 22;

        private readonly byte[] _database;
        private readonly List<CoreMenuCustomisationTable> _tables = new List<CoreMenuCustomisationTable>();

        public CoreMenuCustomisationTables(byte[] database)
        {
            _database = database;
            int count = database[0];

            for (int i = 0; i < count; i++)
            {
                int offset = database.ReadUInt16(1 + (2 * i));
                var table = new CoreMenuCustomisationTable
                {
                    Type = (CoreMenuCustomisationType)database[offset++],
                    Id = database.ReadUInt16(ref offset),
                    Version = database.ReadUInt16(ref offset),
                    CRC = database.ReadUInt32(ref offset),
                    EntryCount = database.ReadUInt16(ref offset)
                };
                table.EntriesOffset = offset;
                _tables.Add(table);
            }
        }

        public int ActivePowerStageId { get; set; } = -1;

        public int ActiveControlBoardId { get; set; } = -1;

        public int ActiveInternalIoId { get; set; } = -1;

        public int ActiveFeedbackId { get; set; } = -1;

        /// <summary>
        /// The table of the given kind that applies, or null when there is none.
        /// </summary>
        public CoreMenuCustomisationTable Get(CoreMenuCustomisationType type)
        {
            return _tables.FirstOrDefault(t => t.Type == type && Applies(t));
        }

        /// <summary>
        /// The overrides every applying table gives the parameter in this mode, region and voltage
        /// rating; a later table overrides an earlier one.
        /// </summary>
        public CoreMenuCustomisationOverrides GetParameterCustomisations(int menu, int parameter, int mode, int region, int voltage)
        {
            var overrides = new CoreMenuCustomisationOverrides
            {
                Menu = menu,
                Parameter = parameter,
                Mode = mode,
                Region = region,
                Voltage = voltage
            };

            foreach (var table in _tables.Where(Applies))
            {
                for (int i = 0; i < table.EntryCount; i++)
                {
                    int offset = table.EntriesOffset + (i * EntrySize);

                    if (_database[offset] != menu || _database[offset + 1] != parameter
                        || !Matches(_database[offset + 2], mode) || !Matches(_database[offset + 3], region)
                        || !Matches(_database[offset + 4], voltage))
                    {
                        continue;
                    }

                    byte flags = _database[offset + 5];
                    offset += 6;

                    if ((flags & 0x01) != 0) overrides.Default = _database.ReadUInt32(offset);
                    if ((flags & 0x02) != 0) overrides.Minimum = _database.ReadUInt32(offset + 4);
                    if ((flags & 0x04) != 0) overrides.Maximum = _database.ReadUInt32(offset + 8);
                    if ((flags & 0x08) != 0) overrides.ValueMask = (int)_database.ReadUInt32(offset + 12);
                    if ((flags & 0x10) != 0) overrides.Visibility = (flags & 0x20) != 0;
                }
            }

            return overrides;
        }

        private static bool Matches(byte stored, int value)
        {
            return stored == Any || stored == value;
        }

        private bool Applies(CoreMenuCustomisationTable table)
        {
            switch (table.Type)
            {
                case CoreMenuCustomisationType.PowerStage:
                    return table.Id == ActivePowerStageId;
                case CoreMenuCustomisationType.ControlBoard:
                    return table.Id == ActiveControlBoardId;
                case CoreMenuCustomisationType.InternalIOOption:
                    return table.Id == ActiveInternalIoId;
                case CoreMenuCustomisationType.PositionFeedbackInterface:
                    return table.Id == ActiveFeedbackId;
                default:
                    return true;
            }
        }
    }

    /// <summary>
    /// One table of a core menu customisation database.
    /// </summary>
    internal class CoreMenuCustomisationTable
    {
        public CoreMenuCustomisationType Type { get; set; }

        public int Id { get; set; }

        public int Version { get; set; }

        public uint CRC { get; set; }

        public int EntryCount { get; set; }

        public int EntriesOffset { get; set; }
    }
}
