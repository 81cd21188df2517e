namespace FenveZa.Core.Data
{
    /// <summary>
    /// An item that saves itself under, and loads itself from, a path when its owner (the project,
    /// or a parameter file load) is saved or loaded.
    /// </summary>
    public interface ISerializableItem
    {
        void Serialise(SerializationInfo context, string path);

        void Deserialise(SerializationInfo context, string path);
    }
}
