namespace RENLEZA.Aoi.Models.Ranges
{
    /// <summary>
    /// Sources a speed reference selector (Reference1Select to Reference4Select) can pick on the S100. The numbers are
    /// chosen (the tree gives none), in the order of the S100 speed reference source fields; 0 picks none of these.
    /// </summary>
    public enum SourceSelectorValuesSpeed
    {
        PresetReference1 = 1,
        PresetReference2 = 2,
        PresetReference3 = 3,
        PresetReference4 = 4,
        DigitalReference = 5,
        AnalogReferenceTerminal1 = 6,
        AnalogReferenceTerminal2 = 7,
        FrequencyInputReferenceTerminal2 = 8,
        PIDFeedbackSource = 9
    }
}
